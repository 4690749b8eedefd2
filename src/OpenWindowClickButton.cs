/*
 * Chooses on click between two actions. If the m_comparisonType condition holds, it opens
 * m_openWindow and closes m_closeWindow, with the same optional active flag as OpenWindow. If it
 * does not, it forwards the click to m_buttonToClick.
 */
using UnityEngine;

public class OpenWindowClickButton : MonoBehaviour {
	
	public enum BoolType
	{
		DigiverseAvailable,
		AlwaysTrue,
		AlwaysFalse
	}
	
	public BoolType m_comparisonType;
	
	public Window m_openWindow;
	public bool m_changeOpenActive = false;
	
	
	// The window to close
	public Window m_closeWindow;
	
	public VButton m_buttonToClick;
	
	void OnClick() {
		bool valueToCompare = false;
		switch(m_comparisonType)
		{
		case BoolType.AlwaysFalse:
			valueToCompare = false;
			break;
		case BoolType.AlwaysTrue:
			valueToCompare = true;
			break;
		// The digiverse counts as available once the boss has been defeated at least once, as
		// recorded on the SceneController.
		case BoolType.DigiverseAvailable:
			valueToCompare = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_bossDefeatedOnce;
			break;
		}
        
		
		if(valueToCompare)
		{
		   if(m_openWindow)
		     m_openWindow.Activate();
		
		   if (m_changeOpenActive && m_openWindow)
           {
               m_openWindow.GetComponent<VWidget>().active = true;
           }
		   
		   if(m_closeWindow)
		     m_closeWindow.GetComponent<VWidget>().active = false;
		}
		else
		{
			// SendMessage calls OnClick on every component of that button's object, as if it had
			// been clicked itself.
			m_buttonToClick.SendMessage("OnClick");
		}
	}
}
