/*
 * On click, activates m_openWindow and, if m_changeOpenActive is set, also sets its widget active.
 * It then deactivates m_closeWindow's widget and marks the open window dirty. Either window may be
 * left unset.
 */
using UnityEngine;

public class OpenWindow : MonoBehaviour {
	
	
	public Window m_openWindow;
	public bool m_changeOpenActive = false;
	
	
	// The window to close
	public Window m_closeWindow;
	
	void OnClick() {
		
		if(m_openWindow)
		  m_openWindow.Activate();
	
		if (m_changeOpenActive && m_openWindow)
        {
            m_openWindow.GetComponent<VWidget>().active = true;
        }
		
		// Closing the other window comes after opening this one, so setting the same window in
		// both fields leaves its widget inactive.
		if(m_closeWindow)
		  m_closeWindow.GetComponent<VWidget>().active = false;
        
		if(m_openWindow)
		  m_openWindow.GetComponent<VWidget>().SetDirty();
	}
}
