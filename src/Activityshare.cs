/// <summary>
/// Name: Activityshare
/// Des:显示二维码界面
/// </summary>

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using System.IO;

public class Activityshare : MonoBehaviour
{
    /// <summary>
    /// DownImg calls this only when its request fails, and always passes null.
    /// </summary>
    public delegate void ObjDelegate(System.Object obj);
    Canvas m_Canvas;
    Image m_InfoBg;
    Image m_Icon;
    Image m_QRcode;
    Text m_PlayerID;
    Camera m_Screenshotcamera;   
    /// <summary>
    /// m_bIsShare selects the share or the invite QR address, the cache file name and the slogan
    /// prefix, and decides whether WXShare sets the friends share index. m_bIsFriend is passed on
    /// to shareImage.
    /// </summary>
    bool m_bIsShare;
    bool m_bIsFriend;
    Text m_pShareData;
    Text m_pInviteData;
    Image m_pSlogan;
    /// <summary>
    /// The player number is appended to these base addresses.
    /// </summary>
    protected string QRURLShare = "http://share.example/scWechat/load/getQrcode?playerNum=";
    protected string QRURLInvite = "http://share.example/scWechat/load/getQrcodeShare?playerNum=";

    /// <summary>
    /// 设置二维码
    /// </summary>
    public void SetQRCode()
    {
        // The loading view is shown with type 1 and an AutoHide time of 3 before any request
        // starts.
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在进行分享中");
        Global.pLoadingView.GetComponent<LoadingTrun>().setType(1);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(3);
        // Lookup has two steps. First the per-player cached JPG under persistentDataPath is read,
        // e.g. QRCodeShare12345.jpg for player 12345 in share mode. Only if that read fails does
        // DownImg call back with null. The callback then fetches the QR code from the server, and
        // that download is written back to the same cache file. On a cache hit the callback never
        // runs, and DownImg goes straight to the screenshot.
        string url = null;
        if (m_bIsShare)
        {
            url = "file:///" + Application.persistentDataPath + "/QRCodeShare" + GlobalVariable.m_iWeixinNumber.ToString() + ".jpg";
        }
        else
        {
            url = "file:///" + Application.persistentDataPath + "/QRCodeInvite" + GlobalVariable.m_iWeixinNumber.ToString() + ".jpg";
        }
        StartCoroutine(DownImg(url, false, (obj) =>
        {
            if (m_bIsShare)
            {
                url = QRURLShare + GlobalVariable.m_iWeixinNumber;
            }
            else
            {
                url = QRURLInvite + GlobalVariable.m_iWeixinNumber;
            }
            StartCoroutine(DownImg(url, true, (obj1) =>
            {
                if (obj != null)
                {
                    Sprite sp = obj as Sprite;
                    m_QRcode.sprite = sp;
                }
            }));
        }));
        
        
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="IsFriend">朋友还是朋友圈</param>
    /// <param name="IsShare">是分享还是邀请</param>
    public void init(bool IsFriend,bool IsShare)
    {
        
        m_bIsShare = IsShare;
        m_bIsFriend = IsFriend;

        // init must run before SetQRCode and the coroutines, because they use these cached
        // references. The node names must match the loaded prefab.
        m_Canvas=transform.GetComponent<Canvas>();
        m_InfoBg=transform.Find("bg").GetComponent<Image>();
        m_QRcode = m_InfoBg.transform.Find("QRcode").GetComponent<Image>();
        m_Icon=m_InfoBg.transform.Find("headicon").GetComponent<Image>();
        m_PlayerID=m_InfoBg.transform.Find("id").GetComponent<Text>();
        m_pShareData = transform.Find("sharedata").GetComponent<Text>();
        m_pInviteData = transform.Find("invitedata").GetComponent<Text>();
        m_pSlogan = m_InfoBg.transform.Find("slogan").GetComponent<Image>();

        // The head icon and name are copied from the main room view only when it has them.
        if (Global.pMainRoomView.GetComponent<MainRoom>().pObjInfoimage != null)
        {
            m_Icon.sprite= Global.pMainRoomView.GetComponent<MainRoom>().pObjInfoimage.sprite;
        }
        if (Global.pMainRoomView.GetComponent<MainRoom>().pObjNameText != null)
        {
            m_PlayerID.text = Global.pMainRoomView.GetComponent<MainRoom>().pObjNameText.text;
        }
        //拿到随机文字
        if (IsShare)
        {
            // The sharedata and invitedata texts hold the number of slogan sprites. Random.Range
            // with int bounds excludes the upper bound, so a text of "4" gives one of s1 to s4.
            // int.Parse throws if the text is not numeric.
            string PicName= "s"+ Random.Range(1, int.Parse(m_pShareData.text) + 1);
            StartCoroutine(LoadAndSet(PicName, m_pSlogan));
        }
        else
        {
            string PicName = "i" + Random.Range(1, int.Parse(m_pInviteData.text) + 1);
            StartCoroutine(LoadAndSet(PicName, m_pSlogan));
        }
        // The screenshot camera loads asynchronously. Only once it exists does the canvas render
        // through it, the card become visible with alpha 1, and SetQRCode start. This order
        // matters because Screenshot renders with that camera.
        Camera.main.GetComponent<Global>().LoadViewInCoroutine("activeshare_ab", "Screenshotcamera", obj =>
        {
            if (obj != null)
            {
                m_Screenshotcamera=Instantiate(obj).GetComponent<Camera>();
                m_Canvas.worldCamera = m_Screenshotcamera;
                m_InfoBg.GetComponent<CanvasGroup>().alpha = 1.0f;
                SetQRCode();
            }
        });
    }
    
    IEnumerator LoadAndSet(string Picname,Image ima)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync("activeshare_ab",Picname,typeof(Sprite));
        // If no load operation is returned, the slogan keeps its current sprite.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);
        ima.overrideSprite = request.GetAsset<Sprite>();
    }

    IEnumerator DownImg(string path,bool IsUrl, ObjDelegate func)
    {
        WWW www = new WWW(path);
        yield return www;
        // On a cache miss (IsUrl false) the coroutine stops after the callback. A failed server
        // download (IsUrl true) still falls through to the screenshot with whatever sprite the QR
        // image already holds.
        if (www.error != null)
        {
            Debug.Log(www.error.ToString());
            func(null);
            if(!IsUrl)
            {
                yield break;
            }
        }
        else
        {
            yield return 1;
            Texture2D t = www.texture;
            // Only server downloads are re-encoded to JPG and written to the cache, so the next
            // share can read them from disk.
            if(IsUrl)
            {
                if (m_bIsShare)
                {
                    byte[] pByte = t.EncodeToJPG();
			        File.WriteAllBytes (Application.persistentDataPath + "/QRCodeShare" + GlobalVariable.m_iWeixinNumber.ToString() + ".jpg", pByte);
                }
                else
                {
                    byte[] pByte = t.EncodeToJPG();
                    File.WriteAllBytes(Application.persistentDataPath + "/QRCodeInvite" + GlobalVariable.m_iWeixinNumber.ToString() + ".jpg", pByte);
                }
            }
            
            yield return 1;
            // The sprite covers the whole texture with a centred pivot.
            Sprite spr = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            
            yield return 1;
            m_QRcode.sprite = spr;
        }
        
        //截屏
        StartCoroutine(Screenshot());
    }

    
    IEnumerator Screenshot()
    {
        // The canvas camera renders into a screen-sized target. The coroutine waits until the end
        // of the frame, then reads pixels from the active render texture.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        m_Screenshotcamera.targetTexture = rt;
        m_Screenshotcamera.Render();
        yield return new WaitForEndOfFrame();
        RenderTexture.active = rt;
        // Card size in screen pixels: sizeDelta scaled by the canvas's one scale, e.g. 1080 wide
        // on a 1920 reference (scale 0.5625) with a 1000-wide card gives 562.5, truncated to 562.
        float width = m_Canvas.scaleFactor * m_InfoBg.GetComponent<RectTransform>().sizeDelta.x;
        float height = m_Canvas.scaleFactor * m_InfoBg.GetComponent<RectTransform>().sizeDelta.y;
        Rect mRect = new Rect(0, 0, width,height);
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        // Only a card-sized region, starting at (0,0) of the render texture, is copied, not the
        // whole screen.
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        // The camera target and the active texture are cleared before rt is destroyed, so nothing
        // still points at the destroyed texture.
        m_Screenshotcamera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        yield return new WaitForEndOfFrame();

        byte[] bytes = mTexture.EncodeToJPG();
        GameObject.Destroy(mTexture);
        // A fixed file name, overwritten on every share.
        string mFileName = Application.persistentDataPath + "/Shot4Share.jpg";
        System.IO.File.WriteAllBytes(mFileName, bytes);
        WXShare(mFileName);
    }

    void WXShare(string filename)
    {
        // Share mode sets the index to ShareIndex_RequestFriends first. Invite mode keeps the
        // index already set elsewhere, for example by ShareLayer.setShareId.
        if (m_bIsShare)
        {
            GameObject MainCamera = GameObject.FindWithTag("MainCamera");
            ShareTools pShareTools = MainCamera.GetComponent<ShareTools>();
            
            pShareTools.setShareIndex(ShareTools.ShareIndex_RequestFriends);
        }
        Global.pShareContext.shareImage(filename,m_bIsFriend);
        // After the file goes to the share context, both the screenshot camera and this view are
        // destroyed, so each view serves one share only.
        Destroy(m_Screenshotcamera.gameObject);
        Destroy(this.gameObject);
    }

}
