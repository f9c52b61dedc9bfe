/*
 * A message detail popup: show puts the given string into its content text, and the close button
 * plays a click and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgDetailsView : MonoBehaviour {

	// Use this for initialization
	void Start () {

        GameObject btnClose = gameObject.transform.Find("btnClose").gameObject;
        Button btnCloseScript = btnClose.GetComponent<Button>();

        btnCloseScript.onClick.AddListener(() =>
        {
            Global.pSoundManager.PlaySound("Sound/btn-click");
            Destroy(gameObject);
        });
      
    }
	
	public void show(string data)
    {
        gameObject.transform.Find("Panel/content").gameObject.GetComponent<Text>().text = data;
    }
}
