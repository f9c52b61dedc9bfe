/*
 * Wraps WeChat sharing through an MsWeChat instance. setMsWeChat stores it, sets the screenshot
 * path and registers shareHandler as the result callback, so it must be called before any share.
 * CaptureShare renders the camera tagged MainCamera in a coroutine, writes a JPG and raises
 * isShareImage; the next Update then sends that file to a chat session. Web and text shares record
 * a share index, which shareHandler checks on success to report rewards before clearing it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using com.solrevan;


public class ShareTools : MonoBehaviour
{
    public string m_strFileName = string.Empty;

   
    /// <summary>
    /// These indexes identify the screen that started a share; shareHandler acts only on
    /// RequestFriends, SingResultShare and AllResultShare.
    /// </summary>
    public static int ShareIndex_ResultViewFriend = 0;

    public static int ShareIndex_MainRoomFriend = 3;

    public static int ShareIndex_MainRoomFriends = 4;

    public static int ShareIndex_WaitViewFriend = 1;

    public static int ShareIndex_LotteryFriends = 2;

    public static int ShareIndex_RequestFriends = 5;

    public static int shareIndex_ARequestFriend = 6;

    public static int shareIndex_ARequestFriends = 7;

    public static int ShareIndex_TaskFriends = 8;

    public static int ShareIndex_LoginAdFriends = 9;

    public static int ShareIndex_InviteFriend = 10;

    public static int ShareIndex_InviteFriends = 11;

    public static int ShareIndex_SingResultShare = 12;

    public static int ShareIndex_AllResultShare = 13;

    /// <summary>
    /// -1 means no share is pending; shareHandler resets to it after every callback.
    /// </summary>
    private int m_iShareIndex = -1;

    private IWeixinData m_pIWeixinData;

    private com.solrevan.MsWeChat m_pMsWeChat;

    //constant values from WeChatSDK
    private const int WXSceneSession = 0; //好友
	private const int WXSceneTimeline = 1; //朋友圈
	private const int WXSceneFavorite = 2; //微信自带收藏

    private bool isShareImage = false;
   

	public void setShareIndex(int iShareIndex)
    {
        m_iShareIndex = iShareIndex;
    }

    public void setMsWeChat(com.solrevan.MsWeChat pMsWeChat)
    {
        m_pMsWeChat = pMsWeChat;

        m_strFileName = Application.persistentDataPath + "/Shot4Share.jpg";
        m_pMsWeChat.shareHandler = new com.solrevan.MsWeChat.EventHandler(shareHandler);
    }

    public void setWx(IWeixinData pIWeixinData)
    {
        m_pIWeixinData = pIWeixinData;
    }
    public IWeixinData getWx()
    {
        return m_pIWeixinData;
    }


    public void CaptureShare()
    {
		StartCoroutine (UploadJPG("MainCamera"));	
    }
	/// <summary>
	/// The loading overlay hides itself after 3 seconds through AutoHide, and the image always goes
	/// to the session scene.
	/// </summary>
	private void CaptureImage()
    {
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在进行分享中");
        Global.pLoadingView.GetComponent<LoadingTrun>().setType(1);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(3.0f);

        m_pMsWeChat.ShareImage(WXSceneSession, m_strFileName);
       
    }


    /// <summary>
    /// Shares a given file to the timeline when isPYQ is set, otherwise to a session.
    /// </summary>
    public void CaptureImage(string sFileName, bool isPYQ = false)
    {
        m_pMsWeChat.ShareImage(isPYQ ? WXSceneTimeline : WXSceneSession, sFileName);
    }

    IEnumerator UploadPNG()
    {
		yield return new WaitForEndOfFrame();  
		
		Rect mRect = new Rect(0, 0, Screen.width, Screen.height);
		Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);

		mTexture.ReadPixels(mRect, 0, 0);
		mTexture.Apply();

		//convert to byte
		byte[] bytes = mTexture.EncodeToJPG();
		//save file
		File.WriteAllBytes( m_strFileName, bytes );

		isShareImage = true;
			
    }


	IEnumerator UploadJPG(string cameraName)
	{

        // cameraName is used as a tag, not an object name.
        Camera mCamera = GameObject.FindWithTag(cameraName).GetComponent<Camera>();
		RenderTexture mRt=new RenderTexture(Screen.width,Screen.height,24);
		mCamera.targetTexture=mRt;
		mCamera.Render();
        yield return new WaitForEndOfFrame();
        // Setting the render texture active makes ReadPixels read the camera's render instead of
        // the screen.
        RenderTexture.active = mRt;

		Rect mRect = new Rect(0, 0, Screen.width, Screen.height);
		Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
		mTexture.ReadPixels(mRect, 0, 0);
		mTexture.Apply();

		// The camera target and active render texture are reset before the render texture is
		// destroyed.
		mCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy (mRt);

		yield return new WaitForEndOfFrame();
		//convert to byte
		byte[] bytes = mTexture.EncodeToJPG();
		Destroy (mTexture);
		// This is the same path setMsWeChat stores in m_strFileName, which CaptureImage shares.
		string mFileName = Application.persistentDataPath + "/Shot4Share.jpg";
		//save file
		File.WriteAllBytes (mFileName, bytes);

		isShareImage = true;
	}

    void Update()
    {
        if (isShareImage)
        {
            // The flag is cleared before sharing so each capture is shared once, on the main
            // thread.
            isShareImage = false;
            CaptureImage();
            Global.pLoadingView.SetActive(false);
        }
   } 


    //		微信分享
    public void shareWebLink(int iIndex,int iType, string strUrlApp, string strUrlIcon, string strTitle, string strText)
    {
		setShareIndex(iIndex);
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在进行分享中");
        Global.pLoadingView.GetComponent<LoadingTrun>().setType(1);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(3.0f);
        // iType is passed straight to ShareWeb.
        m_pMsWeChat.ShareWeb(iType, strUrlApp, strTitle, strText, strUrlIcon);
    }


    public void shareText(int iIndex, int iType, string strTitle, string strText)
    {
        setShareIndex(iIndex);
        Global.pLoadingView.SetActive(true);
        Global.pLoadingView.GetComponent<LoadingTrun>().setText("正在进行分享中");
        Global.pLoadingView.GetComponent<LoadingTrun>().setType(1);
        Global.pLoadingView.GetComponent<AutoHide>().setTime(3.0f);
        m_pMsWeChat.ShareText(iType, strTitle, strText);
    }

    public void shareHandler(int status)
    {
		// Status 1 triggers the reward reports; status 2 does nothing; every status clears the
		// index and hides the loading view.
		if (status == 1)
        {

			if (m_iShareIndex == ShareIndex_RequestFriends)
            {
				Global.ShowErrorInfo("分享成功，恭喜您获得一颗钻石！");
				Global.pGlobal.getNetOpt().SharedToFriendTask();
            }
            if (m_iShareIndex == ShareIndex_SingResultShare)
            {
                Global.pGlobal.getNetOpt().ResultShareSuccess(1);

            }
            if (m_iShareIndex == ShareIndex_AllResultShare)
            {
                Global.pGlobal.getNetOpt().ResultShareSuccess(2);
            }

		} else if (status == 2)
        {
		}

	
		m_iShareIndex = -1;
        Global.pLoadingView.SetActive(false);

    }

}
