/*
 * Rotates a center object to match the seat layout and blinks one of four child arrows to show a
 * seat. SetDirection undoes its previous rotation before it applies a new one. SetTarDirection
 * picks the arrow to blink and starts the clock, and update must then be called repeatedly to
 * toggle that arrow every half second.
 */
using UnityEngine;

public class CardDirection
{
    public GameObject m_right;
    public GameObject m_top;
    public GameObject m_left;
    public GameObject m_bottom;
    GameObject m_centerObj;
    /// <summary>
    /// Z rotation that returns the object to its starting angle. Each case stores the amount that
    /// completes a full turn, e.g. -90 is paired with -270 so the two sum to -360.
    /// </summary>
    float m_fRecovery;
    public CardDirection(GameObject sender)
    {
        m_centerObj = sender;
        m_left = m_centerObj.transform.Find("left").gameObject;
        m_right = m_centerObj.transform.Find("right").gameObject;
        m_top = m_centerObj.transform.Find("top").gameObject;
        m_bottom = m_centerObj.transform.Find("bottom").gameObject;

        m_right.SetActive(false);
        m_top.SetActive(false);
        m_left.SetActive(false);
        m_bottom.SetActive(false);
    }

    public void SetDirection(int iPlayer)
    {
        // The previous turn is undone first so calls do not pile up; without this step, two calls
        // for seat 0 would leave the object at -180.
        if (m_fRecovery != 0)
        {
            m_centerObj.transform.Rotate(new Vector3(0, 0, m_fRecovery));
            m_fRecovery = 0;
        }
        switch (iPlayer)
        {
            case 0:
                m_centerObj.transform.Rotate(new Vector3(0, 0, -90));
                m_fRecovery = -270;
                break;
            case 3:
                m_centerObj.transform.Rotate(new Vector3(0, 0, -180));
                m_fRecovery = -180;
                break;
            case 2:
                m_centerObj.transform.Rotate(new Vector3(0, 0, -270));
                m_fRecovery = -90;
                break;
            case 1:
                //SET进来就是正的这里就不用设置了
                break;
        }
    }

    /// <summary>
    /// 闪动
    /// </summary>
    /// <param name="iPlayer"></param>
    GameObject m_pCurPtr;
    /// <summary>
    /// Tick stamp of the last toggle. A tick is 100 ns, so the 5000000 threshold in update is 0.5
    /// s.
    /// </summary>
    long iLastTimer;
    public void SetTarDirection(int iPlayer)
    {
       m_right.SetActive(false);
       m_top.SetActive(false);
       m_left.SetActive(false);
       m_bottom.SetActive(false);
       if(m_pCurPtr!=null)
       {
           if(m_pCurPtr.activeSelf)
           {
              m_pCurPtr.SetActive(true);
           }
           m_pCurPtr=null;
       }
       // Seat index maps to arrow as 0 right, 1 bottom, 2 left and 3 top. Any other value leaves
       // all four hidden and m_pCurPtr null, so update does nothing.
       switch(iPlayer)
       {
            case 0:
                m_right.SetActive(true);
                m_pCurPtr=m_right;
                break;
            case 3:
                m_top.SetActive(true);
                m_pCurPtr=m_top;
                break;
            case 2:    
                 m_left.SetActive(true);
                 m_pCurPtr=m_left;
                 break;
            case 1:
                m_bottom.SetActive(true);
                m_pCurPtr=m_bottom;
                break;
       }
        iLastTimer=System.DateTime.Now.Ticks;
    }
    public void update()
    {
        if(m_pCurPtr==null)
        {
            return;
        }
        if(iLastTimer!=0)
        {
            if(System.DateTime.Now.Ticks-iLastTimer >=5000000)
            {
                bool ret = !m_pCurPtr.activeSelf;
                m_pCurPtr.SetActive(ret);
                iLastTimer=System.DateTime.Now.Ticks;
            }
        }
    }

}
