/*
 * Form that collects name, cardID, mobel and address and rejects the submit if any field is empty.
 * Otherwise it builds a comma-joined string of the four fields' Base64-encoded UTF-8 bytes, which
 * is only logged.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;
///
///微信维权内容 
///
public class ExPlayerReadInfo : BaseObj
{
    /// <summary>
    /// InitStart sets up BaseObj's base and close handling and binds btnOk to toSubmit. It must be
    /// called before the OK button does anything.
    /// </summary>
    public void InitStart () 
    {
        InitBase(gameObject);
        SetClose();
        m_pUIFunc.AddBtnCallBack("btnOk", toSubmit);
	}

    void toSubmit()
    {
        string name = gameObject.transform.Find("name/0").GetComponent<InputField>().text;
        string cardID = gameObject.transform.Find("cardID/0").GetComponent<InputField>().text;
        string mobel = gameObject.transform.Find("mobel/0").GetComponent<InputField>().text;
        string address = gameObject.transform.Find("address/0").GetComponent<InputField>().text;
        if(name == string.Empty||
            cardID == string.Empty ||
            mobel == string.Empty ||
            address == string.Empty)
        {
            Global.ShowErrorInfo("选项不能为空");
            return;
        }
        // Base64 output never contains commas, so the joined string splits back into exactly four
        // fields.
        string EncodeBase64Name = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(name));
        string EncodeBase64cardID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(cardID));
        string EncodeBase64mobel = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(mobel));
        string EncodeBase64address = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(address));
        string url = EncodeBase64Name + "," + EncodeBase64cardID + "," + EncodeBase64mobel + "," + EncodeBase64address;
        Debug.Log(url);
    }

}
