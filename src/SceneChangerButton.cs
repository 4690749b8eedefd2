/*
 * Loads m_newScene once m_dealy seconds have passed after a click, or after any key when
 * m_clickAnywhere is set.
 */
using UnityEngine;

public class SceneChangerButton : MonoBehaviour {
	public float m_dealy;
	public string m_newScene;
	public bool m_clickAnywhere;
	
	private bool m_clicked;
	private SceneController m_sceneController;
	
	void Awake () {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		m_clicked = false;
	}
	
	void Update () {
		if((m_clickAnywhere)&&(Input.anyKey)){
			m_clicked = true;
		}
		
		if(m_clicked){
			// The public delay field itself counts down, so the wait is not restarted by further
			// clicks.
			m_dealy-= Time.deltaTime;
			if(m_dealy<0){
				m_sceneController.LoadScene(m_newScene);
				// Disabling stops Update, so the scene is requested only once.
				enabled = false;
			}
		}
	}
	
	void OnClick () {
		m_clicked = true;
	}
}
