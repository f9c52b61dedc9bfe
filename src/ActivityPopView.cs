/*
 * Popup that shows a given text and destroys itself when its Close button is pressed, after
 * playing the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

/// <summary>
/// Name: ActivityPopView
/// Des:活动弹出窗口
/// </summary>
public class ActivityPopView : MonoBehaviour {
    Vector3 vec3;
    GameObject txt;
	// Use this for initialization
	void Start () {
        GameObject pbtn = gameObject.transform.Find("Close").gameObject;
        Button obtn = pbtn.GetComponent<Button>();
        obtn.onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
          
            Destroy(this.gameObject);
        });
	}

    /// <summary>
    /// 设置文字
    /// </summary>
    /// <param name="sText"></param>
    public void SetText(string sText)
    {
        // The text node is looked up on every call, so SetText does not depend on Start having run
        // first.
        txt = gameObject.transform.Find("content_bg/content_text").gameObject;
        txt.GetComponent<Text>().text = sText;
    }
}
