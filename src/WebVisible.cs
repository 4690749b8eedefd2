using UnityEngine;

// set the active value for the widget based on if the build is web or not
public class WebVisible : MonoBehaviour {
	public bool m_visibleOnWeb;
	
	/// <summary>
	/// Shown only in the web player when m_visibleOnWeb is set, or only outside it when it is not.
	/// </summary>
	void Awake () {
		GetComponent<VWidget>().active = (m_visibleOnWeb == Application.isWebPlayer);
	}
}
