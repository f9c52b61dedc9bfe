using UnityEngine;

public class Speed : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Linear tween: start b plus change c scaled by t/d. Example: t=1, b=0, c=10, d=4 gives 2.5.
	/// </summary>
	float LinearMove (float t, float b, float c, float d){
		return c * t / d + b;
	}
}
