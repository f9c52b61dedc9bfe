/*
 * On each update call, copies the four players' names and avatar sprites from IWeixinData into UI
 * objects. A slot is marked done once its data arrives, and bInitFinish is set once all four slots
 * are done.
 */
using UnityEngine;

public class HeadIcon {
    public GameObject m_pObj;
    public PlayerData[] m_pPlayerData = new PlayerData[4];
    public IWeixinData m_pIWeixinData;
    /// <summary>
    /// Starts true, so update does nothing until a caller sets it to false.
    /// </summary>
    public bool bInitFinish = true;
    public class PlayerData
    {
        public GameObject pHeadIcon;
        public GameObject pPlayerName;
        public int iPlayerId;
        public bool bInit;
    }

    public virtual void update()
    {
        if (m_pObj == null)
        {
            return;
        }
        if(!m_pObj.activeSelf)
        {
            return;
        }
        
        if(bInitFinish)
        {
            return;
        }

        for(int i=0;i<4;i++)
        {
            if(m_pPlayerData[i].bInit)
            {
                continue;
            }
            // A slot stays pending while its data is null or unfinished, so the next call retries
            // it.
            int iPlayer = PlayerDirection.ConverPlayer(m_pPlayerData[i].iPlayerId);
            WeixinData wd=m_pIWeixinData.GetData(iPlayer);
            if(wd!=null&&wd.bIsFinish)
            {
                m_pPlayerData[i].pPlayerName.GetComponent<UnityEngine.UI.Text>().text = wd.sName;
                if (wd.icon != null)
                {
                    m_pPlayerData[i].pHeadIcon.GetComponent<UnityEngine.UI.Image>().sprite = wd.icon;
                    m_pPlayerData[i].bInit = true;
                }
                else if(wd.bIconIsNull)
                {
                    // A finished record flagged bIconIsNull has no icon to wait for, so the slot
                    // completes with the name only.
                    m_pPlayerData[i].bInit = true;
                }
            }
        }
        // Any pending slot keeps bInitFinish false, so polling continues.
        for (int i = 0; i < 4; i++)
        {
            if (!m_pPlayerData[i].bInit)
            {
                return;
            }
        }
        bInitFinish = true;
    }
}
