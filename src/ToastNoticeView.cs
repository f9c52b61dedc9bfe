/*
 * Toast that hides itself once its display time has passed since it was last enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Name: ToastNoticeView
/// Des:提示信息
/// </summary>
public class ToastNoticeView : MonoBehaviour
{
    /// <summary>
    /// DateTime ticks per second, each tick being 100 ns. m_TimeSF is in seconds, so the default
    /// 0.3 gives 3,000,000 ticks.
    /// </summary>
    const long m_Time = 10000000;
    long m_startTime;
    float m_TimeSF = 0.3f;
    void Update ()
    {
        if (DateTime.Now.Ticks - m_startTime >= m_TimeSF * m_Time)
        {
            this.gameObject.SetActive(false);
        }
	}

    void OnEnable()
    {
        init();
    }

    void OnDisable()
    {
        
    }

    void init()
    {
        m_startTime = DateTime.Now.Ticks;
    }

    /// <summary>
    /// 设置显示文字和显示时间
    /// </summary>
    /// <param name="v_text"></param>
    /// <param name="v_time"></param>
    public void setData(string v_text, float v_time)
    {
        GameObject text = gameObject.transform.Find("Image/Text").gameObject;
        text.GetComponent<Text>().text = v_text;
        // The new time also applies to the current showing, because the start time is set only in
        // OnEnable.
        m_TimeSF = v_time;
    }
}
