using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Base for a three-step pick animation. Start caches two card objects and four panels from
/// down_Panel/0 to down_Panel/3. RunAnimation sets the step counter to 0. Each AnimationFinish call
/// advances the counter, and when the step numbered 2 finishes it fires the virtual
/// AnimationFinishEvent and returns the counter to -1. Subclasses hook that event.
/// </summary>
public class PickAnimation : MonoBehaviour
{
    protected GameObject m_pPickCard1;
    protected GameObject m_pPickCard2;
    protected PickDataInfo[] pPickData = new PickDataInfo[4];

	// Use this for initialization
	void Start () {

        m_pPickCard1 = gameObject.transform.Find("down_mj_left").gameObject;
        m_pPickCard2 = gameObject.transform.Find("down_mj_right").gameObject;

        for (int i = 0; i < 4;i++ )
        {
            string sChildIndex = "down_Panel/" + i.ToString();
            pPickData[i].pObj = gameObject.transform.Find(sChildIndex).gameObject;
            CanvasGroup pCanvasGroup = pPickData[i].pObj.GetComponent<CanvasGroup>();
            pPickData[i].pPick1 = gameObject.transform.Find(sChildIndex + "/up_up_left").gameObject.GetComponent<UnityEngine.UI.Image>();
        }
	}
    /// <summary>
    /// -1 means idle, and 0 to 2 are the steps. Calling AnimationFinish while idle moves it to 0.
    /// Example: RunAnimation, then three AnimationFinish calls go 0, 1, 2, then the event fires and
    /// the counter is back at -1.
    /// </summary>
    protected int iCurAnimationCount = -1;
    public void RunAnimation()
    {
        iCurAnimationCount = 0;
    }
	
	// Update is called once per frame
	void Update () {
    }
    private void changeAnimation()
    {
        switch (iCurAnimationCount)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }
    public virtual void AnimationFinishEvent()
    {

    }
    public void AnimationFinish()
    {
        if (iCurAnimationCount == 2)
        {
            AnimationFinishEvent();
            iCurAnimationCount = -1;
        }
        else
        {
            iCurAnimationCount++;
        }
    }

}
