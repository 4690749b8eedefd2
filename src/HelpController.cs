/*
 * Shows one help page at a time and cycles through the pages with wrap-around, hiding the prev and
 * next buttons at the ends; Awake broadcasts itself to the scripts below it before showing page 0.
 */
using UnityEngine;

public class HelpController : MonoBehaviour {
	public VWidget prevButton;
	public VWidget nextButton;
	public Window m_backWindow;

	private VWidget m_widget;
	private VWidget[] m_pages;
	private int m_current;
	
	void Awake () {
		m_widget = GetComponent<VWidget>();
		// Child 0 is not a page, so the pages are children 1 through childCount-1.
		m_pages = new VWidget[transform.childCount-1];
		for(int i = 0; i < transform.childCount-1; i++){
			Transform t = transform.GetChild(i+1);
			m_pages[i] = t.GetComponent<VWidget>();
		}
		gameObject.BroadcastMessage("SetHelpController", this);
		SetActivePage(0);
	}
	
	void SetActivePage(int index){
		m_current = index;
		for(int i = 0; i < m_pages.Length; i++){
			m_pages[i].active = (index == i);
		}
		prevButton.active = (m_current == 0)? false : true;
		nextButton.active = (m_current == m_pages.Length - 1)? false : true;
	}
	
	public void Next(){
		SetActivePage((m_current+1)%m_pages.Length);
	}
	
	public void Prev(){
		// Adding the length keeps the value non-negative: from page 0 of 3, (3+0-1)%3 gives 2.
		SetActivePage((m_pages.Length+m_current-1)%m_pages.Length);
	}
	
	public void Show(){
		m_widget.active = true;
	}
	
	/// <summary>
	/// Activating the back window greys the buttons of every other window.
	/// </summary>
	public void Hide(){
		m_widget.active = false;
		m_backWindow.Activate();
		m_backWindow.GetComponent<VWidget>().active = true;
	}
}
