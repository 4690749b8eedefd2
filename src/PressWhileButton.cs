/*
 * Acts on a click only when more than m_seconds have passed since the last mouse press; it then
 * may open a URL and always swaps the windows.
 */
using UnityEngine;

public class PressWhileButton : MonoBehaviour {
	public float m_seconds;
	public Action m_action;
	public string m_url;
	public Window m_closeWindow;
	public Window m_closeAdditionalWindow;
	public Window m_openWindow;
	
	private float m_pressStart;
	
	void Update(){
		if((Input.GetMouseButtonDown(0))||(Input.GetMouseButtonDown(1))){
			m_pressStart = Time.time;
		}
	}
	
	void OnClick(){
		// With m_seconds 2 and a press at time 10, a click at 12.5 acts and a click at 11 is
		// ignored.
		if(Time.time > m_pressStart+m_seconds){
			// OpenWindow has no case here, so both actions go on to the window swap below.
			switch(m_action){
				case Action.OpenUrl:
					Application.OpenURL(m_url);
					break;
			}
			m_closeWindow.GetComponent<VWidget>().active = false;
			if(m_closeAdditionalWindow !=  null){
				m_closeAdditionalWindow.GetComponent<VWidget>().active = false;
			}
			m_openWindow.GetComponent<VWidget>().active = true;
			m_openWindow.Activate();
		}
	}
	
	public enum Action{
		OpenUrl,
		OpenWindow
	};
}
