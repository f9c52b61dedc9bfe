/*
 * Picks which pick animation to start, based on a type code given to the constructor. Type 0 plays
 * the full up or down animation, type 3 loads the same prefab but presets its state, and types 1
 * and 2 create nothing.
 */
using UnityEngine;

public class TrunPick{
	private const int TYPE_UP_DOWN_PICK = 0;
	private const int TYPE_TURN_HEAD = 1;
	private const int TYPE_CIMELIA_CARD = 2;
	private const int TYPE_NONE = 3;

	private int m_iType;

	/// <summary>
	/// Codes outside 0 to 3 match no case, so both Create methods then do nothing.
	/// </summary>
	public TrunPick(int iType){
		m_iType = iType;
	}

	public void CreateUpPick(GameObject pObj){
		switch(m_iType){
		case TYPE_UP_DOWN_PICK:
			CreateUpPickOfUpDownPick(pObj);
			break;
		case TYPE_TURN_HEAD:
			break;
		case TYPE_CIMELIA_CARD:
			break;
		case TYPE_NONE:
			CreateUpPickOfNone(pObj);
			break;
		}
	}
	
	public void CreateDownPick(GameObject pObj){
		switch(m_iType){
		case TYPE_UP_DOWN_PICK:
			CreateDownPickOfUpDownPick(pObj);
			break;
		case TYPE_TURN_HEAD:
			break;
		case TYPE_CIMELIA_CARD:
			break;
		case TYPE_NONE:
			CreateDownPickOfNone(pObj);
			break;
		}
	}

	void CreateUpPickOfUpDownPick(GameObject pObj){
		GameObject upPickAnime = Global.LoadView ("Anime/upPickAnimePre");
		upPickAnime.SetActive (true);
		upPickAnime.GetComponent<UpPickAnime> ().StartGame (pObj);
	}

	void CreateDownPickOfUpDownPick(GameObject pObj){
		GameObject upPickAnime = Global.LoadView ("Anime/downPickAnimePre");
		upPickAnime.SetActive (true);
		// Passes Global.pDeskTopView rather than pObj as the desktop to animate.
		upPickAnime.GetComponent<DownPickAnime> ().StartEndGame (Global.pDeskTopView);
	}

	void CreateUpPickOfNone(GameObject pObj){
		GameObject upPickAnime = Global.LoadView ("Anime/upPickAnimePre");
		upPickAnime.SetActive (true);
		upPickAnime.GetComponent<UpPickAnime> ().SetSatus(8);
		upPickAnime.GetComponent<UpPickAnime> ().StartGame (pObj);
	}
	
	void CreateDownPickOfNone(GameObject pObj){
		GameObject upPickAnime = Global.LoadView ("Anime/downPickAnimePre");
		upPickAnime.SetActive (true);
		// 12 is DownPickAnime's STATUS_DONE, which StartEndGame keeps. Update therefore runs Done
		// on the first frame, restoring the desktop without playing anything.
		upPickAnime.GetComponent<DownPickAnime> ().SetSatus(12);
		upPickAnime.GetComponent<DownPickAnime> ().StartEndGame (Global.pDeskTopView);
	}
}
