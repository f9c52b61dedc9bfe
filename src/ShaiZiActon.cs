/*
 * Chooses and starts the opening pick animation for the current room type and play type. Most
 * cases activate a pick panel on the desk object and send it a start message, or load a view that
 * runs its own animation, and then return at once. The remaining cases fall through to the shared
 * ending, which shows CardDeal, unblocks clicks and reports AnimationFinish(1) to Global itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShaiZiActon : MonoBehaviour {
	private float delay = 0.08f;
	
	private float time = 0.08f;

	private const int c_iMaxNum = 20; 
	public int m_index = 1;
	private bool isAciotn = false;
	string m_name; 
	int m_count; 
	GameObject m_obj;

	int maxNum = 10;

	private GameObject m_pDesktopObj;

	DesktopView m_pDesktopView;

	public void setDesktop(DesktopView pDesktopView)
	{
		m_pDesktopView = pDesktopView;
	}

	public void startAction(object obj)
	{
		// The argument must be a GameObject, or the cast throws InvalidCastException.
		m_pDesktopObj = (GameObject)obj;
		jumpOutAnime (); 
	}

	private void jumpOutAnime()
	{
		//跳出
		switch((GameType)(GlobalVariable.s_iCreateRoomType))
		{
		case GameType.kJXNCGame:
			{
				switch (GlobalVariable.s_iGamePlayType) {
				case 0:
					//原上漂
					{
						GameObject obj = m_pDesktopObj.transform.Find("up_pick").gameObject;
						obj.SetActive(true);
						// SendMessage runs the named method on the desk object's components; this
						// path returns without reaching the shared ending below.
						m_pDesktopObj.SendMessage("StartGame");
					}
					return;
				case 1:
					//混天霸王调
					{
						GameObject obj = m_pDesktopObj.transform.Find("up_pick").gameObject;
						obj.SetActive(true);
						m_pDesktopObj.SendMessage("StartGameNCHTYX");
					}
					return;
				case 2:
					//天元神鬼
					{
						GameObject obj = m_pDesktopObj.transform.Find("up_pickTYSG").gameObject;
						obj.SetActive(true);
						m_pDesktopObj.SendMessage("StartGameTYSG");
					}
					return;
				}}break;
		case GameType.kJXGZGame:
			{
				GameObject obj = m_pDesktopObj.transform.Find("up_pick").gameObject;
				obj.SetActive(true);
				m_pDesktopObj.SendMessage("StartGame");
			}
			return;
		case GameType.kJAGame:
		case GameType.kSCBJGame:
		case GameType.kSCCGGame:
			{
				switch (GlobalVariable.s_iGamePlayType) {
				case 6:
					{
						GameObject obj = m_pDesktopObj.transform.Find("up_pick").gameObject;
						obj.SetActive(true);
						m_pDesktopObj.SendMessage("StartGame");
					}return;
				case 7:
				case 8:
					{
						GameObject pObj= Global.LoadView ("Anime/OnlyUp_pick");
						pObj.SetActive(true);
						// setDesktop must have been called first, since m_pDesktopView supplies
						// the desk passed in here.
						pObj.GetComponent<OnlyUpPickAnimation>().StartAnimation(m_pDesktopView.getUpPickDesk());
					}
					return;
				}
			}break;
		case GameType.kXGGame:
			{
				GameObject obj = m_pDesktopObj.transform.Find("up_pick").gameObject;
				obj.SetActive(true);
				m_pDesktopObj.SendMessage("StartGame");
			}return;
		case GameType.kGDGame:
		{
            if (GlobalVariable.s_iCreateRoomPlayType == 2)
            {
                GameObject pObj = Global.LoadView("Anime/ghostAnime");
                pObj.SetActive(true);
                pObj.GetComponent<GhostAnime>().StartGame(m_pDesktopObj);
                return;
            }
            else if (GlobalVariable.s_iCreateRoomPlayType == 1)
            {
                GameObject pPick = m_pDesktopObj.transform.Find("gui/pick").gameObject;
                pPick.SetActive(true);
                pPick.transform.GetComponent<CanvasGroup>().alpha = 1;
                // Play type 1 only shows the second pick card on gui/pick and then falls through
                // to the shared ending; any other play type goes straight there.
                pPick.GetComponent<Image>().sprite = MjManager.m_PickCard2.pImage;
            }
		}
		break;
        }

		//钥匙动画
		GameObject pUpPickDesk = m_pDesktopObj.transform.Find("CardDeal").gameObject;
		pUpPickDesk.GetComponent<CanvasGroup>().alpha=1;
		Global.SetSystemEvent(true);//开始打牌再开启监听事件
		Global.pGlobal.AnimationFinish(1);
	}
}
