/*
 * Static helpers that play clips only while the shared soundsOn flag is set; stopping ignores the
 * flag.
 */
using UnityEngine;

public class SoundPlayer 
{
	
	public static bool soundsOn;
	
	public static void PlaySound(AudioSource source, AudioClip clip)
	{
		if(soundsOn)
		{
			source.PlayOneShot(clip);
		}
		
		// All audio is paused globally while sounds are off, which also silences sources already
		// playing.
		AudioListener.pause = !soundsOn;
	}
	
	public static void PlaySound(AudioSource source)
	{
		if(soundsOn)
			source.Play();
	}
	
	public static void StopSound(AudioSource source)
	{
		source.Stop();
	}
	
	/// <summary>
	/// Loops by default.
	/// </summary>
	public static void PlayMusic(AudioSource source, AudioClip clip)
	{
		PlayMusic(source, clip, true);
	}
	
	public static void PlayMusic(AudioSource source, AudioClip clip, bool loop)
	{
		if(soundsOn)
		{
			source.clip = clip;
			source.loop = loop;
			source.Play();
		}
		
		AudioListener.pause = !soundsOn;
	}
	
	public static void StopMusic(AudioSource source)
	{
		source.Stop();
	}
}
