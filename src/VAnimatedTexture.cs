/*
 * Cycles the texture through frames at speed frames per second, for example speed 4 gives 0.25
 * seconds per frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VAnimatedTexture : VTexture
{
	public float speed;
	public Texture2D[] frames;
	private float timeUntilNextFrame;
	private int currentFrame;

	private new void Start ()
	{
		base.Start();
		// Frame 0 is not assigned here, so the texture set on the base shows until the first
		// switch, which shows frames[1].
		currentFrame = 0;
		
		if (speed != 0)
		{
			timeUntilNextFrame = 1/speed;
		}
	}
	
	private void Update ()
	{
		base.Update();
		if (frames.Length == 0 || speed == 0)
		{
			return;
		}
		
		timeUntilNextFrame -= Time.deltaTime;

		while (timeUntilNextFrame < 0)
		{
			// The timer is reset rather than carried over, so with a positive speed at most one
			// frame advances per Update, however long that frame took.
			timeUntilNextFrame = 1/speed;
			currentFrame = ((currentFrame + 1) % frames.Length);
			texture = frames[currentFrame];
		}
	}
}
