using UnityEngine;

public class CheatFace : MonoBehaviour {
	
	/* The different faces the button will have when clicked
	 */
	public Texture2D[] m_faces;
	
	[System.NonSerialized]
	public int m_currentFace;
	
	private VButton m_button;
	

    void OnClick() {
		// The face index wraps back to 0 after the last texture, so m_currentFace stays within 0
		// to m_faces.Length-1.
		m_currentFace = (m_currentFace + 1) % m_faces.Length;
		
		m_button.style.normal.background = m_faces[m_currentFace];
	}
	
	void Awake() {
		m_button = GetComponent<VButton>();
	}
}
