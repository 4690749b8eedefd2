/*
 * Reads and toggles the shared SceneController.m_hq flag. The button texture and translated text
 * follow the flag: the "on" texture with m_hqText when it is set, and the "off" texture with
 * m_lqText when it is clear.
 */
using UnityEngine;

public class HQSwitch : MonoBehaviour {
	
	public Texture2D m_onButtonTexture;
	public Texture2D m_offButtonTexture;
	public string m_hqText;
	public string m_lqText;
	
	/// <summary>
	/// The setup runs in Start, and the button takes its look from whatever m_hq holds at that
	/// moment.
	/// </summary>
	void Start() {
		m_button = GetComponent<VButton>();
		if(m_button == null){
			Debug.LogError("VButton not found");
			return;
		}
		
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
										.GetComponent<SceneController>();
		if(m_sceneController == null){
			Debug.LogError("SceneController not found");
			return;
		}
		
		if(m_sceneController.m_hq){
			m_button.style.normal.background = m_onButtonTexture;
			m_button.text = Locale.Instance.Translate(m_hqText);
		}else{
			m_button.style.normal.background = m_offButtonTexture;
			m_button.text = Locale.Instance.Translate(m_lqText);
		}
		
		// This is reached only when both lookups succeed, so OnClick does nothing if either is
		// missing.
		m_initialized = true;
	}
	
	void OnClick() {
		if(!m_initialized){
			return;
		}
		
		// The flag is flipped first, and the look is then picked from the new value, the same way
		// Start does.
		m_sceneController.m_hq = !m_sceneController.m_hq;
		
		if(m_sceneController.m_hq){
			m_button.style.normal.background = m_onButtonTexture;
			m_button.text = Locale.Instance.Translate(m_hqText);
		}else{
			m_button.style.normal.background = m_offButtonTexture;
			m_button.text = Locale.Instance.Translate(m_lqText);
		}
	}
	
	
	// Private members 
	private VButton m_button;
	private SceneController m_sceneController;
	
	private bool m_initialized = false;
}
