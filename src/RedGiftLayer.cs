/*
 * Holds a share button that opens the ShareView and a showRedGift method that makes the Gift child
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedGiftLayer : BaseObj
{
	GameObject m_pShareFriend;

	void Start()
	{
		init();
		SetClose();
	}
	void init()
	{
		m_pShareFriend = gameObject.transform.Find("btnShare").gameObject;

		m_pShareFriend.GetComponent<Button>().onClick.AddListener(() =>
		{
			Global.pSoundManager.PlaySound("Sound/btn-click");
			GameObject pShareView = Global.LoadView("ShareView");
			pShareView.SetActive(true);
		});
	}
	public void showRedGift()
	{
		gameObject.transform.Find("Gift").gameObject.SetActive(true);
	}
}
