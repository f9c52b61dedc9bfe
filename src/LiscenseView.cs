/*
 * A license panel whose two buttons each play a click sound, write the user's choice into the
 * "login-check" toggle and then hide the panel. The license text's position is saved when the
 * panel is enabled and put back when it is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LiscenseView : MonoBehaviour
{
	private Vector3 vec3;
	private GameObject txt = null;

    void Start()
	{ 
        GameObject objNo = gameObject.transform.Find ("loginnoChk").gameObject;
		UnityEngine.UI.Button btnNo = objNo.GetComponent<UnityEngine.UI.Button> ();
		btnNo.onClick.AddListener (() => {
			Global.pSoundManager.PlaySound("Sound/btn-click");
			SetLiscense(false);
		} );

		GameObject objYes = gameObject.transform.Find ("loginyesChk").gameObject;
		UnityEngine.UI.Button btnYes = objYes.GetComponent<UnityEngine.UI.Button> ();
		btnYes.onClick.AddListener (() => {
			Global.pSoundManager.PlaySound("Sound/btn-click");
			SetLiscense(true);
		} );
	}


	void OnEnable()
	{
		// The position is captured on every enable, so OnDisable returns the text to wherever it
		// was when the panel opened, however it moved while shown.
		txt = gameObject.transform.Find("Panel/liscenseText").gameObject;
		vec3 = txt.transform.localPosition;
	}


	void OnDisable()
	{
		txt.transform.localPosition = vec3;
	}

    public void SetLiscense(bool bStatus)
    {
        // If the toggle object or its Toggle component is missing, the choice is dropped, but the
        // panel still hides.
        GameObject obj = GameObject.Find("login-check");
        if (obj != null)
		{
			UnityEngine.UI.Toggle tc = obj.GetComponent<UnityEngine.UI.Toggle>();
			if (tc != null)
			{
				tc.isOn = bStatus;
			}
        }
        gameObject.SetActive(false);
    }

}
