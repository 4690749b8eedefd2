/*
 * Groups the VButtons under a window so it can become the one usable window: Activate greys the
 * buttons of every other known Window and ungreys its own. Awake gathers both lists and greys this
 * window unless m_beginActive is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Window : MonoBehaviour {
	public bool m_beginActive;
	public bool m_alwaysDirty;
	
	private List<Window> m_windows;
	private List<VButton> m_buttons;
	private VWidget m_widget;

	void Awake () {
		m_windows = new List<Window>();
		// Only Windows on active VisualGUI-tagged objects found at Awake are known, so no others
		// are greyed by Activate.
		GameObject[] list = GameObject.FindGameObjectsWithTag("VisualGUI");
		foreach(GameObject go in list){
			Window w = go.GetComponent<Window>();
			if(w != null){
				m_windows.Add(w);
			}
		}
		m_buttons = new List<VButton>();
		AddChildButtons(transform);

		m_widget = GetComponent<VWidget>();
		if(!m_beginActive){
			Deactivate();
		}
	}

	/// <summary>
	/// Walks the whole subtree depth-first, including root itself.
	/// </summary>
	void AddChildButtons(Transform root) {
		VButton vButn = root.GetComponent<VButton>();
		if(vButn != null){
			m_buttons.Add(vButn);
		}
		if(root.childCount == 0){
			return;
		}
		for(int i = 0; i < root.childCount; i++){
			AddChildButtons(root.GetChild(i));
		}
	}
	
	public void Deactivate(){
		foreach(VButton vButton in m_buttons){
			vButton.greyed = true;
		}
	}

	public void Activate(){
		foreach(Window w in m_windows){
			if(w != this){
				w.Deactivate();
			}
		}
		foreach(VButton vButton in m_buttons){
			vButton.greyed = false;
		}
	}

	void Update () {
		// While active and with m_alwaysDirty set, the widget is marked dirty every frame.
		if(m_alwaysDirty && m_widget.active){
			m_widget.SetDirty();
		}
	}
}
