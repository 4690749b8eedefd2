/*
 * Opens m_url on click. The values "CookiesPolicy" and "PrivacyPolicy" are first replaced with the
 * matching legal URL from the SceneController.
 */
using UnityEngine;

public class OpenURLButton : MonoBehaviour {
	
	public string m_url;
	
	private SceneController m_sceneController;
	
	void Awake() {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
											.GetComponent<SceneController>();
	}
	/* Awake
	 */
	
	void OnClick() {
		// The resolved URL is written back into m_url, so later clicks open it without another
		// lookup.
		if(m_url == "CookiesPolicy") {
			m_url = m_sceneController.GetURL(SceneController.LegalTextType.Cookies);
		}
		if(m_url == "PrivacyPolicy") {
			m_url = m_sceneController.GetURL(SceneController.LegalTextType.Privacy);
		}
		
		Application.OpenURL(m_url);
	}
	/* OnClick
	 */
}
