/*
 * Each frame, copies the player's BrickGrabber brick counter onto a VFillingBar, scaled so that
 * the bar is full at the power-up threshold.
 */
using UnityEngine;

/*
 * User interface that shows the bricks gathered by the player
 */
public class BricksUI : MonoBehaviour
{
	private BrickGrabber m_brickGrabber;
	private VFillingBar m_bar;
	
	
	private bool m_initialized;
	
	void Awake ()
	{
		this.m_brickGrabber = GameObject.FindGameObjectWithTag("Player").GetComponent<BrickGrabber>();
		
		if (this.m_brickGrabber == null)
		{
			Debug.LogError ("Cannot find BrickGrabber on Player object");
			return;
		}
		
		this.m_bar = GetComponent <VFillingBar>();
		
		if (this.m_bar == null)
		{
			Debug.LogError ("Cannot find VFillingBar on " + gameObject.name );
			return;
		}
		
		// The max is copied once in Awake, so later changes to bricksToPowerUp do not rescale the
		// bar.
		this.m_bar.max = this.m_brickGrabber.bricksToPowerUp;
		
		this.m_initialized = true;
	}
	
	void Update ()
	{
		if (!this.m_initialized)
		{
			return;
		}
		
		// BrickGrabber lowers this counter after a power-up, so the bar drops back instead of
		// staying full.
		this.m_bar.currentValue = this.m_brickGrabber.m_brickCounter;
	}
}
