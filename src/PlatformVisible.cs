/*
 * At Awake, the widget is active only if the current platform appears in m_platforms.
 */
using UnityEngine;

public class PlatformVisible : MonoBehaviour {
	
	public RuntimePlatform[] m_platforms;

	void Awake() {
		GetComponent<VWidget>().active = System.Array.Exists(m_platforms, Eq);
	}
	
	bool Eq(RuntimePlatform rp)
	{
		return rp == Application.platform;
	}
}
