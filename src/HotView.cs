/*
 * Sets up a promotional panel: loads its background sprite from Resources, wires the close button
 * and, when present, a don't-show-again toggle and a clickable banner that opens a URL.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class HotView : MonoBehaviour 
{
    void Start()
    {
        Sprite pBgSprite = Resources.Load<Sprite>("mainroomImage/bg2");
        if (pBgSprite)
        {
            Image image = gameObject.GetComponent<Image>();
            image.sprite = pBgSprite;
        }
        else
        {
            Debug.LogError("mainroomImage/bg2 Sprite not found", this);
        }
        GameObject pObj = gameObject.transform.Find("btnClose").gameObject;
        pObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });

        // The toggle and banner are optional children and are null-checked; the close button is
        // not.
        Transform toggleTransform = gameObject.transform.Find("tgeNotShowAgain");
        if (toggleTransform != null)
        {
            GameObject pToggle = toggleTransform.gameObject;
            pToggle.GetComponent<Toggle>().onValueChanged.AddListener((value) =>
            {
                // Every change is stored persistently under NotShowActivityView, both on and off.
                GlobalVariable.SetPersistentBool("NotShowActivityView", value);
            });
        }

        Transform pImageObj = gameObject.transform.Find("hotbg");

        if(pImageObj != null)
        {
            GameObject hotbg = pImageObj.gameObject;
		    hotbg.GetComponent<Button>().onClick.AddListener(() =>
		    {
				// The URL is read from the url child's Text at click time, so a change made to
				// that text after Start is used.
				string sUrl = gameObject.transform.Find("url").GetComponent<Text>().text;
				Application.OpenURL(sUrl);
			});
        }  
 
	}
	

}
