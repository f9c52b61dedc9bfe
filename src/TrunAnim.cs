/*
 * Rotates this object in steps of m_fSpeed degrees, 6 by default, about every 0.0375 s while it is
 * enabled, and clears the rotation on both enable and disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrunAnim : MonoBehaviour  {
	private const float delaty = 0.3f;
	private int angle = 0;
	private bool animationLoad = false;
	private float m_fSpeed = 6;

	private float time = delaty;

	// Use this for initialization
	void OnEnable () 
	{
		startAnimationUpdate();
	}
	
	void OnDisable()
	{
		stopAnimationUpdate();
	}
	
	// Update is called once per frame
	void Update () 
	{
		AnimationUpdate();
	}
	
	private void AnimationUpdate()
	{
		if(animationLoad == true)
		{
			time -= Time.deltaTime*8;
			if(time <= 0)
			{
				angle ++;
				// With 6-degree steps, angle 60 already makes a full turn, so wrapping at 360
				// repeats the same angles: 360 - 6 * 60 = 0.
				if(angle >= 360)
					angle = 0;
				
				gameObject.transform.rotation = Quaternion.Euler(0, 0, 360 - m_fSpeed* angle);
				time = delaty;
			}
		}
	}
	
	private void startAnimationUpdate()
	{
		if(animationLoad == true)
			return;
		animationLoad = true;
		
		angle = 0;
		time = delaty;
		gameObject.transform.rotation = new Quaternion(0,0,0, gameObject.transform.rotation.w);
	}
	
	private void stopAnimationUpdate()
	{
		if(animationLoad == false)
			return;
		animationLoad = false;
		angle = 0;
		gameObject.transform.rotation = new Quaternion(0,0,0, gameObject.transform.rotation.w);
	}
}
