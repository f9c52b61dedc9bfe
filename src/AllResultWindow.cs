/*
 * Shows the end-of-match window. Awake caches the panel, its two buttons and four player slots by
 * child path, and RefreshUI fills them from a PageShareData plus per-player data taken from the
 * ShareTools on the main camera. The share button sets the share index and turns the panel's
 * on-screen bounds into a pixel rect. A coroutine then reads those pixels at end of frame, saves
 * them as a JPG and hands the file to Global.pShareContext while the window destroys itself. The
 * cancel button only destroys the window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AllResultWindow : MonoBehaviour {

    private Canvas m_Canvas;
    private Image m_InfoBg;
    private Button m_SingleBtn;
    private Button m_CancelBtn;
    private Image m_Slogan;
    private Image m_QRcode;

    private class Player
    {
        public Image icon;
        public Text name;
        public Text score;
    };
    /// <summary>
    /// Four slot records built in Init from the children player0 to player3 under InfoImg; slot 0
    /// is kept for the player whose converted index is 0.
    /// </summary>
    private Player[] player = new Player[4];

    private Rect rect = new Rect();
    /// <summary>
    /// Next free slot for the other players; starting at 1 leaves slot 0 for that player.
    /// </summary>
    private int CurPlayer = 1;
    void Init()
    {
        m_Canvas = transform.GetComponent<Canvas>();
        m_InfoBg = transform.Find("InfoImg").GetComponent<Image>();
        m_SingleBtn = transform.Find("SingleBtn").GetComponent<Button>();
        m_CancelBtn = transform.Find("CancelBtn").GetComponent<Button>();
        m_Slogan = m_InfoBg.transform.Find("ImageSlogan").GetComponent<Image>();
        m_QRcode = m_InfoBg.transform.Find("QRcode").GetComponent<Image>();
        for (int i = 0; i < 4; i++ )
        {
            player[i] = new Player();
            player[i].icon = m_InfoBg.transform.Find("player" + i.ToString() + "/Icon").GetComponent<Image>();
            player[i].name = m_InfoBg.transform.Find("player" + i.ToString() + "/Id").GetComponent<Text>();
            player[i].score = m_InfoBg.transform.Find("player" + i.ToString() + "/score").GetComponent<Text>();
        }

		// Falls back to the main camera so the screen-space conversion in Screenshot has a camera
		// to use.
		if (m_Canvas.worldCamera == null)
		{
			m_Canvas.worldCamera = Camera.main;
		}
        m_SingleBtn.onClick.AddListener(delegate()
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            OnSingleBtnClick();
        });
        m_CancelBtn.onClick.AddListener(delegate()
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Destroy(this.gameObject);
        });
        
    }

    public void RefreshUI(PageShareData data)
    {
        if(data.BgImage != null)
        {
            m_InfoBg.sprite = data.BgImage;
        }
        if(data.SloganImage != null)
        {
            m_Slogan.sprite = data.SloganImage;
        }
        if(data.QRCode != null)
        {
            m_QRcode.sprite = data.QRCode;
        }

        GameObject pMainCamera = GameObject.FindWithTag("MainCamera");
        ShareTools pShareTools = pMainCamera.GetComponent<ShareTools>();
        IWeixinData pWeixinData = pShareTools.getWx();
        for (int i = 0; i < 4; i++)
        {
            // Seats are converted before the lookup, but the score below still comes from
            // data.scores[i] by the unconverted index.
            int iOffsetIndex = PlayerDirection.ConverPlayer(i);

            WeixinData pWeixinPlayerData = pWeixinData.GetData(iOffsetIndex);
			if (pWeixinPlayerData == null)
			{
				// Skipping here does not advance CurPlayer, so the players after it move up a
				// slot.
				continue;
			}
            if (iOffsetIndex == 0)
            {
				if (pWeixinPlayerData.icon != null)
                {
					player[0].icon.sprite = pWeixinPlayerData.icon;
                }
				if (!string.IsNullOrEmpty(pWeixinPlayerData.sName))
                {
					player[0].name.text = pWeixinPlayerData.sName;
                }
                 player[0].score.text= data.scores[i].ToString() + "分";
            }
            else
            {
                if (pWeixinPlayerData.icon != null)
                {
					player[CurPlayer].icon.sprite = pWeixinPlayerData.icon;
                }
				if (!string.IsNullOrEmpty(pWeixinPlayerData.sName))
                {
					player[CurPlayer].name.text = pWeixinPlayerData.sName;
                }
                 player[CurPlayer].score.text= data.scores[i].ToString() + "分";
                 CurPlayer++;
            }
        }
        
    }

    void Screenshot(Transform tf)
    {
        RectTransform rectrans = tf as RectTransform;
        Camera cam = m_Canvas.worldCamera;
        if (cam == null)
        {
            cam = Camera.main;
        }
        Vector2 pos = RectTransformUtility.WorldToScreenPoint(cam, tf.position);

        // Panel size in reference pixels is scaled to screen pixels by the canvas's one scale, e.g.
        // a 600 width scaled 1.5 (a 1280 reference at 1920 screen width) gives 900.
        float fW = m_Canvas.scaleFactor * rectrans.sizeDelta.x;
        float fH = m_Canvas.scaleFactor * rectrans.sizeDelta.y;

        // The rect is centred on the panel's position, so it matches the panel only when the pivot
        // is centred; e.g. position (960,540) with a 900 by 600 size gives a rect starting at
        // (510,240).
        rect = new Rect(pos.x - fW / 2, pos.y - fH / 2, fW, fH);

        StartCoroutine(CreateTexture(rect));
    }

    IEnumerator CreateTexture(Rect rect)
    {
        // Waits one frame and then to the end of the next, so the frame is fully drawn before
        // ReadPixels copies the rect into the texture at (0,0).
        yield return 1;
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        //变成Jpg二进制
        byte[] bytes =tex.EncodeToJPG();
        Destroy(tex);
        // Time.time makes the name differ between captures, e.g. 12.5 seconds gives 12.5.jpg.
        string filename = Application.persistentDataPath + "/" + Time.time + ".jpg";
        System.IO.File.WriteAllBytes(filename, bytes);

        WXShare(filename);
    }

    void WXShare(string filename)
    {
        // Destroy is deferred to the end of the frame, so the share call below still runs.
        Destroy(this.gameObject);
        Global.pShareContext.shareImage(filename, true);
    }
    void OnSingleBtnClick()
    {

        GameObject pMainCamera = GameObject.FindWithTag("MainCamera");
        ShareTools pShareTools = pMainCamera.GetComponent<ShareTools>();
        pShareTools.setShareIndex(ShareTools.ShareIndex_AllResultShare);
        Screenshot(m_InfoBg.transform);
    }
    void Awake()
    {
        Init();
    }
}
