/*
 * On Start, makes the child button btnClose deactivate this GameObject rather than destroy it, so
 * it can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CloseFunc : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GameObject pBtnClose = gameObject.transform.Find ("btnClose").gameObject;
		
		pBtnClose.GetComponent<Button> ().onClick.AddListener (() => {
			gameObject.SetActive(false);
			
		});
	}
}
