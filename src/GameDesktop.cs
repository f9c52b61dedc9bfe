/*
 * Cleans up the table object in its enable and disable events. OnEnable destroys everything under
 * the props child. OnDisable clears the player manager's tips, destroys any OnlyDeskbao_pick clone
 * and the copy handed over by setUpPick, re-enables system events, and hides Global.pJiesanRoom
 * and Global.pNoticeView.
 */
using UnityEngine;
public class GameDesktop : MonoBehaviour {

    private GameObject m_pUpPick;

    private PlayerMgr m_pPlayerMgr;
    void OnEnable()
    {

        if (transform.Find("props") != null)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and every child is reached.
            for (int idx = 0; idx < transform.Find("props").childCount; idx++)
            {
                UnityEngine.GameObject.Destroy(transform.Find("props").GetChild(idx).gameObject );
            }
        }

    }
    public void setPlayerMgr(PlayerMgr pPlayerMgr)
    {
        m_pPlayerMgr = pPlayerMgr;
    }
    public void setUpPick( GameObject pUpPick )
    {
        m_pUpPick = pUpPick;
    }

    void OnDisable()
    {

        if (m_pPlayerMgr != null)
        {
            m_pPlayerMgr.ClearCardOptTip();
        }
        GameObject pOnlyDeskUp_pick = GameObject.Find("OnlyDeskbao_pick(Clone)");

        if (pOnlyDeskUp_pick != null)
        {
            UnityEngine.GameObject.Destroy(pOnlyDeskUp_pick);
        }

        if (m_pUpPick != null)
        {
            UnityEngine.GameObject.Destroy(m_pUpPick);

            m_pUpPick = null;
        }
        Global.SetSystemEvent(true);

        if (Global.pJiesanRoom != null)
        {

            Global.pJiesanRoom .SetActive(false);
        }

        if (Global.pNoticeView != null)
        {

            Global.pNoticeView.SetActive(false);
        }
    }
}
