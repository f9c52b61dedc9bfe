/*
 * While enabled, cycles child nodes audio0 to audio2, showing one at a time as a speaking
 * indicator; OnEnable restarts at audio0 and OnDisable stops the cycle.
 */
using UnityEngine;

public class YayaAudioAnim : MonoBehaviour
{
	private bool isAnim = false;

	private int index = 0;

	private long startTime = 0;

	void Update()
	{
		if (isAnim)
		{
			// 500*2000 ticks is 0.1 seconds per step.
			if (System.DateTime.Now.Ticks-startTime>=500*2000)
			{
				startTime = System.DateTime.Now.Ticks;

				index ++;
				if (index>2)
				{
					index =0;
				}

				showAnim(index);
			}
		}
	}


	private void showAnim(int _index)
	{
		for (int i = 0; i < 3; i++)
		{
			this.gameObject.transform.Find("audio"+i).gameObject.SetActive(false);
		}

		this.gameObject.transform.Find("audio"+_index).gameObject.SetActive(true);
	}

	void OnEnable()
	{
		index = 0;
		showAnim(0);
		isAnim = true;
		startTime = System.DateTime.Now.Ticks;
	}

	void OnDisable()
	{
		isAnim = false;
	}

}
