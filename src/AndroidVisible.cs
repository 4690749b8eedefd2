/*
 * Activates the widget only when m_visibleOnAndroid matches whether the game is running on
 * Android.
 */
using UnityEngine;

public class AndroidVisible : MonoBehaviour {
	
	public bool m_visibleOnAndroid;

	void Awake() {
		GetComponent<VWidget>().active = m_visibleOnAndroid == (Application.platform == RuntimePlatform.Android);
	}
	/* Awake
	 */
}
