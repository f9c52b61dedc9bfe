/*
 * Drives the inviter-binding panel, which has two groups chosen by GlobalVariable.bInviter: true
 * shows oldplayerdata, false shows newplayerdata with its input field. Start looks up every child,
 * fills the texts from GlobalVariable and wires the close, share and confirm buttons. The two
 * share buttons load the same ActivityInvite view from the activeshare_ab bundle and differ only
 * in the first flag passed to Activityshare.init. Confirm sends the typed inviter id and closes
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BindView : MonoBehaviour
{
	public InputField ptxt;
	private GameObject pObjok;
	private GameObject pObjshardfriend;
	private GameObject pObjshardfriends;
	private GameObject pObjnewplayerinfo;
	private GameObject pObjoldplayerinfo;
	private GameObject pObjoldplayerinfo1;
	private GameObject pObjnewplayerdata;
	private GameObject pObjoldplayerdata;
	private GameObject pObjClose;

	/// <summary>
	/// Each Find here expects its child to exist; if one is missing, reading .gameObject on the
	/// null result throws and Start stops.
	/// </summary>
	void Start()
	{
		pObjoldplayerdata = gameObject.transform.Find("oldplayerdata").gameObject;

		pObjnewplayerdata = gameObject.transform.Find("newplayerdata").gameObject;

		pObjClose = gameObject.transform.Find("close").gameObject;

		pObjok = pObjnewplayerdata.transform.Find("ok").gameObject;

		pObjshardfriend = pObjoldplayerdata.transform.Find("friend").gameObject;

		pObjshardfriends = pObjoldplayerdata.transform.Find("friends").gameObject;
		
		pObjnewplayerinfo = pObjnewplayerdata.transform.Find("Text").gameObject;

		pObjoldplayerinfo = pObjoldplayerdata.transform.Find("Text").gameObject;

		pObjoldplayerinfo1 = pObjoldplayerdata.transform.Find("Text2").gameObject;
		
		// ptxt is public but is always reassigned here to the input under newplayerdata, so any
		// Inspector value is replaced.
		ptxt = pObjnewplayerdata.transform.Find("input").gameObject.GetComponent<InputField>();

		// The two texts are set together only when both strings are non-empty; otherwise both keep
		// the prefab's text.
		if(GlobalVariable.OldPlayerInfo != string.Empty && GlobalVariable.NewPlayerInfo != string.Empty) {
			pObjoldplayerinfo.GetComponent<Text>().text = GlobalVariable.OldPlayerInfo;
			pObjnewplayerinfo.GetComponent<Text>().text = GlobalVariable.NewPlayerInfo;
		}


		Button pCloseBtn = pObjClose.GetComponent<Button>();
		pCloseBtn.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			Destroy(gameObject);
		});

		pObjoldplayerinfo1.GetComponent<Text>().text = "【 " + GlobalVariable.m_iWeixinNumber + "】";

		Button pFriendBtn = pObjshardfriend.GetComponent<Button>();
		pFriendBtn.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			// The delegate runs once the bundle asset is loaded; it instantiates the view and
			// attaches Activityshare, and does nothing when given null.
			AssetBundles.IsShowfuliDelegate del = delegate(GameObject obj)
			{
				if (obj != null)
				{
					GameObject pView = GameObject.Instantiate(obj);
					Activityshare script = pView.AddComponent<Activityshare>();
					script.init(false,false);
				}
			};

			Camera.main.GetComponent<Global>().LoadViewInCoroutine("activeshare_ab", "ActivityInvite", del);
		});
		Button pFriendsBtn = pObjshardfriends.GetComponent<Button>();
		pFriendsBtn.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			AssetBundles.IsShowfuliDelegate del = delegate(GameObject obj)
			{
				if (obj != null)
				{
					GameObject pView = GameObject.Instantiate(obj);
					Activityshare script = pView.AddComponent<Activityshare>();
					script.init(true,false);
				}
			};	

			Camera.main.GetComponent<Global>().LoadViewInCoroutine("activeshare_ab", "ActivityInvite", del);
		});
		Button pOkBtn = pObjok.GetComponent<Button>();
		pOkBtn.onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			// The field text is parsed as an integer id and sent to the server, and the panel
			// closes right away without waiting for a reply.
			Global.pGlobal.getNetOpt().OptGameRoomBindInviter(int.Parse(ptxt.text));
			Destroy(gameObject);
		});

		// After Start, exactly one of the two player groups is active.
		if (GlobalVariable.bInviter)
		{
			pObjoldplayerdata.SetActive(true);
			pObjnewplayerdata.SetActive(false);
		}
		else
		{
			pObjoldplayerdata.SetActive(false);
			pObjnewplayerdata.SetActive(true);
		}
	}
}
