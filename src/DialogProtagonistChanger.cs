/*
 * Replaces the second character picture of this object's DialogController with the portrait of the
 * selected character.
 */
using UnityEngine;

public class DialogProtagonistChanger : MonoBehaviour {
	
	public Texture2D[] m_ninjas;
	
	private SceneController m_sceneController;

	void Awake() {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
											.GetComponent<SceneController>();
		if(m_sceneController == null){
			Debug.LogError("SceneController not found in " + GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		
		// m_ninjas is indexed by m_selectedCharacter, so it needs an entry for every character
		// index.
		GetComponent<DialogController>().m_characterPictures[1] = m_ninjas[m_sceneController.m_selectedCharacter];
	}
	/* Awake
	 */
}
