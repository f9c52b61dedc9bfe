/*
 * Shows the heartbeat send count, the unanswered count and the last measured round-trip and unpack
 * times, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestNetwork : MonoBehaviour
{
	Text m_pText;
    
    

	void Start ()
	{
		GameObject pTextObj = gameObject.transform.Find("0").gameObject;
		m_pText = pTextObj.GetComponent<Text>();
	}
	
	void Update ()
	{
		m_pText.text = "发送:"+Global.m_iSendCount.ToString()+"延迟:"+Global.m_iTickCount.ToString() + " 延迟时间:" + GlobalVariable.m_fTimer.ToString("f2") + "ms"+GlobalVariable.m_sTimer;
	}
}
