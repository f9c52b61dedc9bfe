/*
 * Runs a six-digit room-number keypad. Start wires the ten digit buttons plus "S", "C" and "Close"
 * to OnClick, which routes by the button's object name. iIndex is the next slot among the six
 * texts NumText0 to NumText5 and is shared by InputNum, DeleteNum and ClearNum. Once six digits
 * are entered, InputNum joins the digits, shows the loading view and requests the room through the
 * network object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JoinRoom : MonoBehaviour {

    int iIndex;

	// Use this for initialization
	void Start () {

        List<string> nameList = new List<string>();
        nameList.Add("1");
        nameList.Add("2");
        nameList.Add("3");
        nameList.Add("4");
        nameList.Add("5");
        nameList.Add("6");
        nameList.Add("7");
        nameList.Add("8");
        nameList.Add("9");
        nameList.Add("0");
        nameList.Add("S");
        nameList.Add("C");
        nameList.Add("Close");

        foreach (string s in nameList)
        {
            GameObject pObj = transform.Find(s).gameObject;
            Button pBtn		= pObj.GetComponent<Button>();
            // pObj is declared inside the loop body, so each listener captures its own button.
            pBtn.onClick.AddListener(() =>
            {
                Global.pSoundManager.PlaySound("Sound/btn-click");
                OnClick(pObj);
            });
        }
        iIndex = 0;
        ClearNum();
	}

    void OnEnable() 
    {
        // Clearing on every enable means a reopened keypad starts empty at slot 0.
        ClearNum();
    }

    public void InputNum(string sNumber)
    {
		// After six digits iIndex is 6; if no child named NumText6 exists, nothing is written,
		// iIndex stays 6 and the join below runs again with the same six digits.
		if (iIndex > 6) {
			iIndex = 6;
		}

        string sName = "NumText" + iIndex;
        Transform pNumTrans = transform.Find(sName);
        if (pNumTrans != null)
        {
            GameObject pObj = pNumTrans.gameObject;
            Text pText = pObj.GetComponent<Text>();
            pText.text = sNumber;
            ++iIndex;
        }
        
        if (iIndex > 5)
        {
            string sRoomNumber = string.Empty;
            for (int i = 0; i < 6; ++i)
            {
                // This looks the texts up in the whole scene by name, not under this transform as
                // the other methods do.
                GameObject pText = GameObject.Find("NumText"+i.ToString()).gameObject;
                Text pNumText = pText.GetComponent<Text>();
                sRoomNumber += pNumText.text;
            }
			Global.pLoadingView.SetActive (true);
			Global.pLoadingView.GetComponent<LoadingTrun> ().setText ("正在加入房间");
			// Six digits always fit in an int; a leading zero is dropped, so "012345" becomes
			// 12345.
			Global.pGlobal.getNetOpt().JoinRoomAddr(int.Parse(sRoomNumber));
        }
    }

    public void ClearNum()
    {
        for (int i = 0; i < 6; ++i)
        {
            GameObject pText = transform.Find("NumText" + i.ToString()).gameObject;
            Text pNumText = pText.GetComponent<Text>();
            pNumText.text = string.Empty;
        }
        iIndex = 0;
    }

    public void DeleteNum()
    {
        // With iIndex at 3 the text in NumText2 is cleared and 2 becomes the next slot; at 0 it
        // stays 0 and NumText0 is cleared again.
        --iIndex;

        if (iIndex < 0)
        {
            iIndex = 0;
        }

        GameObject obj = transform.Find("NumText" + iIndex.ToString()).gameObject;
        Text pNumText = obj.GetComponent<Text>();
        pNumText.text = string.Empty;
    }

    void OnClick(GameObject sender)
    {
        // Names not listed here fall through without any action.
        switch (sender.name)
        {
            case "C":
                ClearNum();
                break;
            case "S":
                DeleteNum();
                break;
            case "1":
            case "2":
            case "3":
            case "4":
            case "5":
            case "6":
            case "7":
            case "8":
            case "9":
            case "0":
                InputNum(sender.name);
                break;
            case "Close":
                CloseWindow();
                break;
        }
    }

    public void CloseWindow()
    {
        ClearNum();
        // This hides the global join-room view rather than this object directly.
        Global.pJoinRoomView.SetActive(false);
    }
}
