/*
 * Turns a click into Previous, Next or Select on the SelectionController, depending on which
 * Button this instance is set to.
 */
using UnityEngine;

public class SelectionButton : MonoBehaviour {
	public Button m_button;
	
	private SelectionController m_selectionController;
	
	void Awake () {
		// Looks the controller up by object name, not by tag.
		m_selectionController = GameObject.Find("SelectionController").GetComponent<SelectionController>();
	}
	
	void OnClick () {
		switch(m_button){
			case Button.Left:
				m_selectionController.Previous();
				break;
			case Button.Right:
				m_selectionController.Next();
				break;
			case Button.Select:
				m_selectionController.Select();
				break;
		}
	}
	
	public enum Button{
		Left,
		Right,
		Select
	};
}
