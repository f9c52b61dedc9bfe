/*
 * Hides its own GameObject once m_TimeSF seconds have passed since it was last enabled; m_Time is
 * one second in DateTime ticks.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour {

	const long m_Time=1000*10000;
	long m_startTime;
	public float m_TimeSF=33f;
	void Update()
	{
		if(System.DateTime.Now.Ticks-m_startTime>=m_TimeSF*m_Time)
		{
			gameObject.SetActive(false);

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
		m_startTime=System.DateTime.Now.Ticks;
	}
	public void setTime(float fTime)
	{
		m_TimeSF=fTime;
	}
}
