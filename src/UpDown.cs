/*
 * Moves the object up and down. While it is active, Update steps an index from 0 up to 35 and
 * back, once at least 15000 ticks (1.5 ms) have passed, and adds that index to the cached local y.
 * init caches the starting local position and resets the cycle, and OnDisable puts the object back
 * at that position.
 */
using System;
using UnityEngine;

public class UpDown : MonoBehaviour
{
	private bool isAnim;

	private int index;

	private long startTime;

	private bool isDown;

	private float x;

	private float y;

	private float z;

	private void Update()
	{
		// At most one step happens per Update call, so the speed of the motion follows the frame
		// rate whenever frames take longer than the tick interval.
		if (this.isAnim && DateTime.Now.Ticks - this.startTime >= 15000L)
		{
			this.startTime = DateTime.Now.Ticks;
			if (!this.isDown)
			{
				this.index++;
				if (this.index >= 35)
				{
					this.isDown = true;
				}
			}
			else
			{
				this.index--;
				if (this.index <= 0)
				{
					this.isDown = false;
				}
			}
			base.gameObject.transform.localPosition = new Vector3(this.x, this.y + this.index, this.z);
		}
	}

	private void OnEnable()
	{
		this.init();
	}

	private void OnDisable()
	{
		this.isAnim = false;
		base.gameObject.transform.localPosition = new Vector3(this.x, this.y, this.z);
	}

	private void Start()
	{
		this.init();
	}

	private void init()
	{
		this.index = 0;
		this.isDown = false;
		this.isAnim = true;
		this.x = base.gameObject.transform.localPosition.x;
		this.y = base.gameObject.transform.localPosition.y;
		this.z = base.gameObject.transform.localPosition.z;
		this.startTime = DateTime.Now.Ticks;
	}
}
