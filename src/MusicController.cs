/*
 * Plays one looping background track at a time through an AudioSource that Awake adds to this
 * object. Play maps an enum value to its assigned clip and restarts the source only when the clip
 * changes, while Stop and Mute act on that same source.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
	public enum Music{
		MainMenu,
		Boss,
		Horizontal,
		Vertical,
		GoldenNinja
	};
	public AudioClip m_mainMenu;
	public AudioClip m_boss;
	public AudioClip m_horizontal;
	public AudioClip m_vertical;
	public AudioClip m_goldenNinja;

	AudioSource m_musicSource;

	void Awake()
	{
		m_musicSource = gameObject.AddComponent<AudioSource>();
		m_musicSource.loop = true;
	}

	public void Play(Music music){
		AudioClip toPlay = GetClip(music);
		// Asking for the track that is already playing leaves it running, so repeated Play calls
		// with the same value don't restart it.
		if(m_musicSource.isPlaying && m_musicSource.clip == toPlay)
			return;
		if(m_musicSource.isPlaying)
			Stop ();
		m_musicSource.clip = toPlay;
		m_musicSource.Play();
	}

	public void Stop(){
		m_musicSource.Stop ();
	}

	AudioClip GetClip(Music music){
		switch(music){
		case Music.Boss:
			return m_boss;
		case Music.GoldenNinja:
			return m_goldenNinja;
		case Music.Horizontal:
			return m_horizontal;
		case Music.MainMenu:
			return m_mainMenu;
		case Music.Vertical:
			return m_vertical;
		}
		return null;
	}

	public void Mute(bool mute){
		m_musicSource.mute = mute;
	}

}
