/*
 * Spins the child "icon" in 30-degree steps while the object is enabled, and on each enable gives
 * its AutoHide component a time of 5; disabling stops the spin, sets the icon upright and clears
 * the stored type.
 */
using UnityEngine;
using UECommon;

public class LoadingTrun : MonoBehaviour  // Loadding旋转动画
{
	private const float delaty = 0.3f;
	private int angle = 0;
	private bool animationLoad = false;
	private int m_iType = 0;
	
	private float time = delaty;

	public void setType(int iType)
	{
		m_iType = iType;
	}

	public int getType()
	{
		return m_iType;
	}

	// Use this for initialization
	void OnEnable () 
	{
		startAnimationUpdate();

		gameObject.GetComponent<AutoHide>().setTime(5);
	}

	void OnDisable()
	{
		m_iType = 0;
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
			// Time falls at 8 per second, so the 0.3 delay passes in about 0.0375 s; at most one
			// step happens per frame, and twelve steps make a full turn.
			time -= Time.deltaTime * 8;
			if(time <= 0)
			{
				angle ++;
				if(angle >= 12)
					angle = 0;

				transform.Find("icon").rotation = Quaternion.Euler(0, 0, 360 - 30 * angle);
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
		// Back to the upright start.
		transform.Find("icon").rotation = Quaternion.identity;
	}
	
	private void stopAnimationUpdate()
	{
		if(animationLoad == false)
			return;
		animationLoad = false;
		angle = 0;
		transform.Find("icon").rotation = Quaternion.identity;
	}

	public void setText(string _text)
	{
		transform.Find("StatusText").GetComponent<UnityEngine.UI.Text>().text = _text;
	}
}
