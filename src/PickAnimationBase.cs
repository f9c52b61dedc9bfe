/*
 * Caches, in Start, the two lower tiles and four rows of images and texts under down_Panel/0 to
 * down_Panel/3, and keeps a step counter that RunAnimation sets to 0 and AnimationFinish advances.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PickAnimationBase : MonoBehaviour {

	public GameObject m_pObj;
	public CanvasGroup m_pAlpha ;
	protected GameObject m_pPickCard1;//下面的麻将
	protected GameObject m_pPickCard2;//下面的麻将

	/// <summary>
	/// One entry per row; the loop in Start fills all four.
	/// </summary>
	protected PickAnimaDataInfo[] pPickData = new PickAnimaDataInfo[4];
	protected int iCurAnimationCount = -1;

	// Use this for initialization
	void Start () {
		m_pPickCard1 = transform.Find("down_mj_left").gameObject;
		m_pPickCard2 = transform.Find("down_mj_right").gameObject;
		m_pObj=transform.Find("down_Panel").gameObject;
		m_pAlpha = m_pObj.GetComponent<CanvasGroup>() ;
		for(int i=0;i<4;i++)
		{
			string url="down_Panel/"+i.ToString();
			pPickData[i].pPick1 = transform.Find(url+"/up_up_left").gameObject.GetComponent<Image>();
			pPickData[i].pPick2 = transform.Find(url+"/up_up_rigth").gameObject.GetComponent<Image>();
			pPickData[i].pText1 = transform.Find(url+"/bawang").gameObject.GetComponent<Text>();
			pPickData[i].pText2 = transform.Find(url+"/chongguan").gameObject.GetComponent<Text>();
			pPickData[i].pPick1Count = transform.Find(url+"/up_up_left_text").gameObject.GetComponent<Text>();
			pPickData[i].pPick2Count = transform.Find(url+"/up_up_right_text").gameObject.GetComponent<Text>();
		}
	}

	public void RunAnimation()
	{
		iCurAnimationCount = 0;
	}

	// Update is called once per frame
	void Update () {
	
	}

	private void changeAnimation()
	{
		switch(iCurAnimationCount)
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		}
	}

	/// <summary>
	/// Counting from RunAnimation, calls move the counter from 0 to 1 and from 1 to 2, and the
	/// third call, at 2, fires AnimationFinishEvent and sets it back to -1; a call at -1 just moves
	/// it to 0.
	/// </summary>
	public void AnimationFinish()
	{
		if(iCurAnimationCount == 2)
		{
			AnimationFinishEvent();
			iCurAnimationCount = -1;
		}
		else
		{
			iCurAnimationCount++;
		}
	}

	public virtual void AnimationFinishEvent()
	{
	}
}
