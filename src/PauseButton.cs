/*
 * On click, pauses or resumes the game according to pauseValue by setting Time.timeScale and
 * turning the player's InputHandler off or on.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	
	
	public bool pauseValue;
	private InputHandler m_input;
	
	private bool m_initialized = false;
	
	private void Awake() {
		m_input = GameObject.FindGameObjectWithTag("Player")
							.GetComponent<InputHandler>();
		if(m_input == null){
			Debug.LogError("InputHandler not found on " + GameObject.FindGameObjectWithTag("Player").name);
			return;
		}
		
		m_initialized = true;
	}
	
	private void OnClick() {
		if(!m_initialized){
			return;
		}
		
		// Input is disabled exactly while the game is paused, so the same component can serve as
		// either a pause or a resume button.
		m_input.enabled = !pauseValue;
        if(pauseValue) {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
	}
}
