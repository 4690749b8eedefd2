/*
 * Every frame, copies the SceneController load progress into this object's VFillingBar.
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour {
	
	private SceneController m_sceneController;
	private VFillingBar m_bar;
	
	void Awake() {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
											.GetComponent<SceneController>();
		m_bar = GetComponent<VFillingBar>();
	}
	
	void Update() {
		Debug.Log("Loading with progress: " + m_sceneController.GetProgress());
		// The progress is read a second time here after being logged, so the logged value and the
		// bar value come from separate calls.
		m_bar.currentValue = m_sceneController.GetProgress();
	}
}
