/*
 * Share chooser with two buttons, shareFriend and shareFriends, whose behaviour depends on the id
 * passed to setShareId. Id 0 asks the share context to share by the main-room friend or friends
 * index. Id 1 loads the ActivityInvite prefab and drives an Activityshare on it in invite mode.
 * The layer destroys itself after either button, whatever the id.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class ShareLayer : BaseObj
{
    GameObject m_pShareFriend;
    GameObject m_pShareFriends;
    /// <summary>
    /// Set through setShareId before a click. Ids other than 0 and 1 only close the layer.
    /// </summary>
    int m_iId;
	// Use this for initialization
	void Start ()
    {
        SetClose();
        m_pShareFriend = gameObject.transform.Find("shareFriend").gameObject;
        m_pShareFriends = gameObject.transform.Find("shareFriends").gameObject;
        m_pShareFriend.GetComponent<Button>().onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            GameObject MainCamera = GameObject.FindWithTag("MainCamera");
            ShareTools pShareTools = MainCamera.GetComponent<ShareTools>();
            switch(m_iId)
            {
                case 0:
                    {
                        Global.pShareContext.shareFromWebServerById(ShareTools.ShareIndex_MainRoomFriend);
                    }
                    break;
                case 1:
                    {
                        Camera.main.GetComponent<Global>().LoadViewInCoroutine("activeshare_ab", "ActivityInvite", obj =>
                        {
                            if(obj != null)
                            {
                                GameObject pView = Instantiate(obj);
                                Activityshare ActivityshareObj = pView.AddComponent<Activityshare>();
                                // init takes (IsFriend, IsShare). shareFriend passes false and
                                // shareFriends passes true for IsFriend, and IsShare false selects
                                // the invite QR code and slogans.
                                ActivityshareObj.init(false, false);
                            }
                        });
                    }
                    break;
            }
            Destroy(this.gameObject);
        });

        m_pShareFriends.GetComponent<Button>().onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            switch(m_iId)
            {
                case 0:
                    {
                        Global.pShareContext.shareFromWebServerById(ShareTools.ShareIndex_MainRoomFriends);
                    }
                    break;
                case 1:
                    {
                        Camera.main.GetComponent<Global>().LoadViewInCoroutine("activeshare_ab", "ActivityInvite", obj =>
                        {
                            if (obj != null)
                            {
                                GameObject pView = Instantiate(obj);
                                Activityshare ActivityshareObj = pView.AddComponent<Activityshare>();
                                ActivityshareObj.init(true, false);
                            }
                        });
                    }
                    break;
            }
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Also writes the id into the main camera's ShareTools as the current share index.
    /// Activityshare.WXShare overrides it only in share mode, not in the invite mode used here.
    /// </summary>
    public void setShareId(int iId)
    {
        m_iId = iId;
        GameObject MainCamera = GameObject.FindWithTag("MainCamera");
        ShareTools pShareTools = MainCamera.GetComponent<ShareTools>();
        pShareTools.setShareIndex(m_iId);
    }
}
