/*
 * Toggles SceneController.m_bossCheat on click and relabels the button to match.
 */
using UnityEngine;

public class BossCheatButton : MonoBehaviour {
	
	void OnClick() {
		if(!m_initialized){
			return;
		}
		
		// The label describes what the next click will do: "Deact. Boss" while the cheat is on,
		// "Act. Boss" while it is off.
		m_sceneController.m_bossCheat = !m_sceneController.m_bossCheat;
		m_button.text = m_sceneController.m_bossCheat ? "Deact. Boss" : "Act. Boss";
	}
	
	
	private SceneController m_sceneController;
	private VButton m_button;
	
	
	private bool m_initialized = false;
	/*****PRIVATE METHODS*****/
	
	private void Awake() {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
										.GetComponent<SceneController>();
		// If this lookup or the VButton lookup fails, m_initialized stays false and clicks are
		// ignored.
		if(m_sceneController == null){
			Debug.LogError("SceneController not found in " + GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		
		m_button = GetComponent<VButton>();
		if(m_button == null){
			Debug.LogError("VButton not found");
			return;
		}
		
		m_initialized = true;
	}
}
