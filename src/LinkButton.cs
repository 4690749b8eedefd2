/*
 * Opens m_url in the platform's browser on click.
 */
using UnityEngine;

public class LinkButton : MonoBehaviour {
	
	public string m_url;
	
	void OnClick() {
		Application.OpenURL(m_url);
	}
}
