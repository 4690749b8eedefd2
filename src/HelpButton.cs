/*
 * Passes a button's click id on to the HelpController, which hands itself to this script by a
 * broadcast from its own Awake.
 */
using UnityEngine;

public class HelpButton : MonoBehaviour {
	private HelpController m_helpController;
	private SceneController m_sceneController;


	void Awake () {
		m_sceneController = GameObject.FindWithTag("SceneController").GetComponent<SceneController>();
	}
	
	/// <summary>
	/// Ids other than next, prev and exit are ignored.
	/// </summary>
	void OnClick (string buttonId) {
		switch(buttonId){
			case "next":
				m_helpController.Next();
				break;
			case "prev":
				m_helpController.Prev();
				break;
			case "exit":
				m_helpController.Hide();
				break;
		}
	}
	
	/// <summary>
	/// Receives the HelpController broadcast, and OnClick relies on it having arrived.
	/// </summary>
	void SetHelpController(HelpController controller){
		m_helpController = controller;
	}
}
