/*
 * Sets up a playback panel whose child buttons cycle a speed value, swap between two alternating
 * buttons that set or zero a timestamp, and leave playback through a caller-supplied callback.
 * Init must run first, since it finds the panel and attaches every listener. The getters and
 * setter then share the speed and timestamp with other code.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SpriteGlow;

public class PlaybackControl : MonoBehaviour
{
    public delegate void RestoryBak();
    GameObject m_pPlayerBg;
    long m_iLastTimerPlayback;
    /// <summary>
    /// Starts at 10000000, which matches the "X1" label that Init writes.
    /// </summary>
    long m_iPlaySpeed = 10000000;

    public PlaybackControl.RestoryBak m_pRestoryBak;

    public void setLastTimerPlayback(long iLastTimerPlayback) { m_iLastTimerPlayback = iLastTimerPlayback; }
    public long getLastTimerPlayback() { return m_iLastTimerPlayback; }
    public long getPlaySpeed() { return m_iPlaySpeed; }

    public void Init(PlaybackControl.RestoryBak pRestoryBak)
    {
        m_pRestoryBak = pRestoryBak;
        m_pPlayerBg = this.gameObject.transform.Find("PlayerBg").gameObject;
        // The buttons are taken by child index, so the child order 0 to 3 (speed, the two
        // alternating buttons, exit) must stay fixed.
        GameObject player = m_pPlayerBg.transform.GetChild(0).gameObject;
        m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X1";

        Button pButton = player.transform.GetChild(0).gameObject.GetComponent<Button>();
        pButton.onClick.AddListener(
        delegate ()
        {
            // Each click steps through a three-value cycle: 10000000 goes to 7000000 ("X2"),
            // 7000000 goes to 4000000 and is then set to 3000000 ("X4"), and 3000000 goes to 0,
            // which wraps back to 10000000 ("X1").
            m_iPlaySpeed -= 3000000;
            m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X2";
            if(m_iPlaySpeed == 4000000)
            {
                m_iPlaySpeed = 3000000;
                m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X4";
            }          
            else if(m_iPlaySpeed <= 0)
            {
                m_iPlaySpeed = 10000000;
                m_pPlayerBg.transform.Find("speed").GetComponent<Text>().text = "X1";
            }
        });

        Button pButton1 = player.transform.GetChild(1).gameObject.GetComponent<Button>();
        Button pButton2 = player.transform.GetChild(2).gameObject.GetComponent<Button>();
        pButton1.onClick.AddListener(
        delegate ()
        {
            m_iLastTimerPlayback = 1;
            // Stores the click time in DateTime ticks, which count 100-nanosecond intervals.
            m_iLastTimerPlayback = System.DateTime.Now.Ticks;
            pButton2.gameObject.SetActive(true);
            pButton1.gameObject.SetActive(false);
        });

        pButton2.onClick.AddListener(
        delegate ()
        {
            m_iLastTimerPlayback = 0;
            pButton1.gameObject.SetActive(true);
            pButton2.gameObject.SetActive(false);
        });

        Button pButton3 = player.transform.GetChild(3).gameObject.GetComponent<Button>();
        pButton3.onClick.AddListener(
        delegate ()
        {
            // The callback is checked for null and runs before Global.ClearPlayback.
            if(m_pRestoryBak!=null)
                m_pRestoryBak ();
            Global.ClearPlayback();
        });

        // The panel is hidden once wiring is done, so something else has to show it.
        m_pPlayerBg.SetActive(false);
    }

    private void Update()
    {
    }
}
