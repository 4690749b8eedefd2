/*
 * Starts a music track when its scene begins. Awake finds the MusicController on the object tagged
 * SceneController, and Start asks it to play the value set in the inspector.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {
	public MusicController.Music m_music;

	MusicController m_musicController;

	void Awake(){
		m_musicController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<MusicController>();
		if(m_musicController == null)
			Debug.LogError("MusicController not found on " + GameObject.FindGameObjectWithTag("SceneController").name);
	}

	// Use this for initialization
	void Start () {
		if(m_musicController != null)
			m_musicController.Play(m_music);
	}
}
