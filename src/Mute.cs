/*
 * Swaps the button's normal, hover and active textures between the mute set and the original set
 * according to SceneController.m_sound, and toggles that flag on click.
 */
using UnityEngine;

public class Mute : MonoBehaviour {
	
	/* Textures shown while the sound is muted
	 */
	public Texture2D m_normalMute;
	public Texture2D m_hoverMute;
	public Texture2D m_activeMute;
	
	private Texture2D m_normal;
	private Texture2D m_hover;
	private Texture2D m_active;
	
	private SceneController m_sceneController;
	
	void Awake() {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
											.GetComponent<SceneController>();
		
		VButton button = GetComponent<VButton>();
		// The textures set on the button are saved as the unmuted set before RefreshTextures can
		// replace them.
		m_normal = button.style.normal.background;
		m_hover = button.style.hover.background;
		m_active = button.style.active.background;
		
		RefreshTextures();
	}
	
	void OnClick() {
		m_sceneController.m_sound = !m_sceneController.m_sound;
		RefreshTextures();
	}
	
	private void RefreshTextures() {
		// Sound off means muted, so the mute textures are shown.
		bool muted = !m_sceneController.m_sound;
		
		VButton button = GetComponent<VButton>();
		button.style.normal.background = muted ? m_normalMute : m_normal;
		button.style.hover.background = muted ? m_hoverMute : m_hover;
		button.style.active.background = muted ? m_activeMute : m_active;
		
		button.SetDirty();
	}
}
