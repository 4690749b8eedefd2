using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * Sets the animation state of the player, since animations have a suffix that depends on the game mode.
 */
public class AnimationController : MonoBehaviour
{
	private const string LEFT_SUFFIX = "_left";
	private const string RIGHT_SUFFIX = "_right";
	
	public float m_defaultCrossFadeTime;

	private PlayerController m_playerController;
	private List<string> m_animationList;
	
	private Animation m_animation;
	
	private bool m_initialized;
	
	//Added this, so we can play animations after an animator reset
	private string m_lastPlayedClip;	
	private WrapMode m_lastWrapedMode;
	private float m_lastSavedTime;
	
	
	void Awake()
	{
		m_animation = this.transform.Find ("Model").animation;
		
		if (m_animation == null)
		{
			Debug.LogError ("There is no Animation on Model");
			return;
		}
		
		m_playerController = GetComponent<PlayerController>();
		
		if (m_playerController == null)
		{
			Debug.LogError ("There is no PlayerController on " + gameObject.name);
			return;
		}
		
		m_animationList = new List<string>();
		
		// Caches every clip name so lookups can be checked before playing.
		IEnumerator enumerator = m_animation.GetEnumerator();
		while (enumerator.MoveNext())
		{
			AnimationState state =  (AnimationState)enumerator.Current;
			
			// Once clips become ClampForever, so they hold their last frame instead of stopping
			// during quick transitions.
			if (state.wrapMode == WrapMode.Once)
			{
				//we make it clamp forever so it doesnt' stop when transizioning between clips while quickly pressing a key.
				state.wrapMode = WrapMode.ClampForever;
			}
			m_animationList.Add (state.name);					
		}
		this.m_initialized = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/*
	 * Play a clip with the default mode for the given state
	 */
	public bool PlayAnimation(string name)
	{
		if (!this.m_initialized)
		{
			return false;
		}
		return PlayAnimation (name, this.m_playerController.m_side, WrapMode.Loop);
	}

	/*
	 * Plays an animation, with the specified wrap mode
	 */
	public bool PlayAnimation(string name, WrapMode wrap)
	{
		if (!this.m_initialized)
		{
			return false;
		}
		return PlayAnimation (name, this.m_playerController.m_side, wrap);
	}
	
	/*
	 * Plays an animation with the default wrap mode for the given side.
	 */
	public bool PlayAnimation(string name, PlayerController.Side side)
	{
		if (!this.m_initialized)
		{
			return false;
		}
		return PlayAnimation (name, side, WrapMode.Loop);
	}
	
	/*
	 * Plays the animation, using the suffix for the given side.
	 * Returns wether if everything was ok (the given animation clip exist), or no.
	 */
	public bool PlayAnimation(string name, PlayerController.Side side, WrapMode wrap)
	{
		if (!this.m_initialized)
		{
			return false;
		}
		//need to get the real name given the suffixes.
		string realName = name;
		// Example: "jump" with Side.Left becomes "jump_left".
		if (side == PlayerController.Side.Center)
		{
			//no transformation is needed.
		}
		else
		{
			realName += (side == PlayerController.Side.Left) ? LEFT_SUFFIX : RIGHT_SUFFIX;
		}
		
		//now we have the real name, we need to check if it is correct
		if (m_animationList.Exists(realName.Equals) == false)
		{
			Debug.LogError ("Animation " + name + " doesn't exists in " + this.gameObject.name);
			return false;
		}
		
		//So now we need tor check the logic if we have to CROSSFADE or we must CROSSFADEQUEUED.
		//We'll do crossFadeQueued when we want to play the same clip twice in a row.
		//We'll only check this when the clip is being played, if not, crossFade.
		//=================================
		
		//what clip was being played in the PREVIOUS frame
		string oldClip = this.m_lastPlayedClip;

		//now save the state for the next frame!
		this.m_animation[realName].wrapMode = wrap;
		this.m_lastPlayedClip = realName;
		this.m_lastWrapedMode = wrap;	
		
		// The same clip requested while still playing is queued so it runs again after the current
		// pass. ClampForever clips would never end, so they crossfade instead and interrupt.
		if (oldClip == realName
		    && this.m_animation.isPlaying
		    && m_animation[realName].wrapMode != WrapMode.ClampForever ) //will be clamped and we want to interrupt, so no queued
		{
		m_animation.CrossFadeQueued (realName);
		}
		else
		{
			this.m_animation.CrossFade(realName);			
		}

		
		
		return true;
		
	}
	
	/// <summary>
	/// True only while the last clip has not passed its length. This matters for clamped clips,
	/// which keep isPlaying set.
	/// </summary>
	public bool IsPlaying()
	{
		return m_animation.isPlaying && m_animation[this.m_lastPlayedClip].time < m_animation[this.m_lastPlayedClip].length;
	}

	public void SaveTime()
	{
		this.m_lastSavedTime = m_animation[this.m_lastPlayedClip].time;
	}
		
	/// <summary>
	/// Used after the model was swapped. It looks for the Animation on Model, then on
	/// Model/nindroid, then replays the last clip from the time saved by SaveTime.
	/// </summary>
	public void ReGetAnimator()
	{
		Debug.Log ("Regetting animator");
		this.m_animation = this.transform.Find ("Model").animation;
		if (this.m_animation == null)
		{
			Transform go = this.transform.Find ("Model/nindroid");
			if (go != null)
			{
				this.m_animation = go.animation;
			}
		}
		
		if (this.m_animation == null)
		{
			Debug.LogError ("There is no Animation on Model");
			return;
		}
		//restore state
		if (!string.IsNullOrEmpty(m_lastPlayedClip))
		{
			m_animation[m_lastPlayedClip].wrapMode = m_lastWrapedMode;
			m_animation.Play (m_lastPlayedClip);
			m_animation [m_lastPlayedClip].time = m_lastSavedTime;
		}
	}
}
