/*
 * A popup ad that shows a downloaded image and offers two share buttons, built on DynPopLayer's
 * Start and Update hooks. Init reuses the cached ad image and share image when their MD5 matches
 * the expected value, and otherwise downloads them to persistentDataPath. The download callbacks
 * only set flags. Logic polls those flags each frame to display the image, run a pending share, or
 * close the popup if the image has not arrived in time. A state value of 2 marks a file as ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections;


public class DynPopAd : DynPopLayer
{

    string m_sFilePath = string.Empty;
    string m_sFilePathShare = string.Empty;

    HttpManager pDownloadBgImage;
    HttpManager pDownloadShareImage;
    GameObject pShare;
    GameObject pShareFriends;
    int m_iDownloadBg = 0;
    int m_iDownloadShare = 0;
    bool m_bShareImage = false;
    long iDownloadTime = 0;
    bool m_bIsStartCoroutine = false;

    /// <summary>
    /// HttpManager calls this when the background download ends; sJson is not read. It marks the
    /// image ready and asks Logic to start ShowBgImage.
    /// </summary>
    public void DownloadBgImage(string sJson)
    {
        m_iDownloadBg = 2;
        m_bIsStartCoroutine = true;
    }

    /// <summary>
    /// Waits for the end of the frame, then swaps the button images and loads the cached ad file
    /// into m_pImage at its native size.
    /// </summary>
    IEnumerator ShowBgImage(string filepath)
    {
        yield return new WaitForEndOfFrame();

        ImageUtils.ChangeImageFromFile(pObjClose, "button/Close");
        ImageUtils.ChangeImageFromFile(pShare, "button/wechatLoginIcon");
        ImageUtils.ChangeImageFromFile(pShareFriends, "button/friend");

        Texture2D pTexture = ImageUtils.LoadFromFile(m_sFilePath);
        Sprite pSprite = Sprite.Create(pTexture, new Rect(0, 0, pTexture.width, pTexture.height), new Vector2(0.5f, 0.5f));

        m_pImage.sprite = pSprite;
        m_pImage.SetNativeSize();
    }

    public void DownloadShareImage(string sJson)
    {
        m_iDownloadShare = 2;
    }

    protected override void Init()
    {
        m_sFilePath = Application.persistentDataPath + "/DynPopAd.png";
        m_sFilePathShare = Application.persistentDataPath + "/DynPopAdShare.jpg";

        pShare = gameObject.transform.Find("Image/shareFriend").gameObject;
        Button pShareButton = pShare.AddComponent<Button>();
        pShareButton.onClick.AddListener(() =>
        {
            Share();
        });

        pShareFriends = gameObject.transform.Find("Image/shareFriends").gameObject;
        Button pShareFriendsButton = pShareFriends.AddComponent<Button>();
        pShareFriendsButton.onClick.AddListener(() =>
        {
            ShareFriens();
        });
        
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在加载图片");
        Global.pLoadingView.GetComponent<LoadingTrun>().setType(1);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(13);

        // A cached image is used only if its hash equals the MD5 from the login ad data. On a
        // match it is shown right away and the loading view is hidden, so no download starts for
        // it.
        if (System.IO.File.Exists(m_sFilePath))
        {
            string sMD5_One = GlobalVariable.s_pLoginAd.s_MD5_One;
            string sCaclMD5_One = ImageUtils.GetMD5HashFromFile(m_sFilePath);
            if (sMD5_One.CompareTo(sCaclMD5_One) == 0)
            {
                m_iDownloadBg = 2;
                ImageUtils.ChangeImageFromFile(pObjClose, "button/Close");
                ImageUtils.ChangeImageFromFile(pShare, "button/wechatLoginIcon");
                ImageUtils.ChangeImageFromFile(pShareFriends, "button/friend");
                Global.pLoadingView.SetActive(false);
				Texture2D pTexture = ImageUtils.LoadFromFile( m_sFilePath);
                Sprite pSprite = Sprite.Create( pTexture, new Rect( 0, 0, pTexture.width, pTexture.height), new Vector2(0.5f, 0.5f));

                m_pImage.sprite = pSprite;
                m_pImage.SetNativeSize();
            }
        }

        // The share image is checked against the welfare ad's MD5. A match only marks it ready,
        // because the file is used only by the share call in Logic.
        if (System.IO.File.Exists(m_sFilePathShare))
        {
            string sMD5_Two = GlobalVariable.s_pWelfareAd.s_MD5_Two;
            string sCaclMD5_Two = ImageUtils.GetMD5HashFromFile(m_sFilePathShare);
            if (sMD5_Two.CompareTo(sCaclMD5_Two) == 0)
            {
                m_iDownloadShare = 2;
            }
        }

        if (m_iDownloadBg != 2)
        {
            pDownloadBgImage = new HttpManager();
            pDownloadBgImage.Set(new HttpManager.HttpHandler(DownloadBgImage));
            pDownloadBgImage.CreateDownloadHttpResponse(GlobalVariable.s_pLoginAd.s_ImageUrl, m_sFilePath);
        }

        if (m_iDownloadShare != 2)
        {
            pDownloadShareImage = new HttpManager();
            pDownloadShareImage.Set(new HttpManager.HttpHandler(DownloadShareImage));
            pDownloadShareImage.CreateDownloadHttpResponse(GlobalVariable.s_pWelfareAd.s_ShareImageUrl, m_sFilePathShare);
        }
        // Start time in ticks, used by the timeout check in Logic.
        iDownloadTime = System.DateTime.Now.Ticks;
    }

    /// <summary>
    /// Only sets a request flag. Logic performs the share once the share image is ready, so a click
    /// made before the download finishes is held rather than lost.
    /// </summary>
    protected void Share()
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在进行分享中");
        Global.pLoadingView.GetComponent<LoadingTrun>().setType(1);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(3.0f);
        m_bShareImage = true;
    }


    void ShareFriens()
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        Global.pShareContext.shareFromWebServerById(ShareTools.ShareIndex_LoginAdFriends, string.Empty);        
    }

    /// <summary>
    /// Clicking the ad image opens the login ad's share image URL through Application.OpenURL.
    /// </summary>
    protected override void OnClick()
    {
        Global.pSoundManager.PlaySound("Sound/btn-click");
        Application.OpenURL(GlobalVariable.s_pLoginAd.s_ShareImageUrl);
    }

    protected override void Logic()
    {
        // The image is displayed only when the share image is ready and the background callback
        // has asked for it. The flag is cleared so the coroutine starts only once.
        if (m_iDownloadShare == 2 && m_bIsStartCoroutine == true)
        {
            Global.pLoadingView.SetActive(false);
            StartCoroutine(ShowBgImage(m_sFilePath));
            m_bIsStartCoroutine = false;

        }

        if (m_iDownloadShare == 2 && m_bShareImage == true)
        {
            m_bShareImage = false;
            Global.pShareContext.shareImage(m_sFilePathShare, false);
        }


        if (m_iDownloadBg != 2)
        {
            // A tick is 100 ns, so 60,000,000 ticks is 6 seconds. If the background is still not
            // ready by then, the loading view is hidden and the popup is destroyed.
            if (System.DateTime.Now.Ticks - iDownloadTime > 60000000)
            {
                Global.pLoadingView.SetActive(false);
                Destroy(gameObject);
            }
        }
    }
}
