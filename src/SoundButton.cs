/*
 * Toggles sound through the SceneController and keeps the button background, speaker icon and
 * translated label in step with the sound state. Awake finds the button, the speaker texture and
 * the controller, then draws the current state. OnClick mutes or unmutes and draws the opposite
 * state.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {
	public Texture2D m_onButtonTexture;
	public Texture2D m_offButtonTexture;
	public Texture2D m_onSpeakerTexture;
	public Texture2D m_offSpeakerTexture;
	public string m_soundOn;
	public string m_soundOff;
	
	private SceneController m_sceneController;
	private VButton m_button;
	private VTexture m_speaker;
	private bool m_initialized;
	
	void Awake () {
		m_button = GetComponent<VButton>();
		if(m_button == null){
			Debug.LogError("VButton not found");
			return;
		}
		// Uses the first VTexture found on this object or its children as the speaker.
		m_speaker = GetComponentInChildren<VTexture>();
		if(m_speaker == null){
			Debug.LogError("VTexture not found in children");
			return;
		}
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		if(m_sceneController == null){
			Debug.LogError("VButton not found");
			return;
		}
		// This only reads the stored state and does not mute or unmute anything.
		if(m_sceneController.m_sound){
			m_button.style.normal.background = m_onButtonTexture;
			m_speaker.texture = m_onSpeakerTexture;
			m_button.text = Locale.Instance.Translate(m_soundOn);
		}else{
			m_button.style.normal.background = m_offButtonTexture;
			m_speaker.texture = m_offSpeakerTexture;
			m_button.text = Locale.Instance.Translate(m_soundOff);
		}
		m_initialized = true;
	}

	void OnClick(){
		// Branches on the state before toggling, so with sound on it calls Mute(true) and switches
		// to the off visuals.
		if(m_sceneController.m_sound){
			m_sceneController.Mute(true);
			m_button.style.normal.background = m_offButtonTexture;
			m_speaker.texture = m_offSpeakerTexture;
			m_button.text = Locale.Instance.Translate(m_soundOff);
		}else{
			m_sceneController.Mute(false);
			m_button.style.normal.background = m_onButtonTexture;
			m_speaker.texture = m_onSpeakerTexture;
			m_button.text = Locale.Instance.Translate(m_soundOn);
		}
	}
}
