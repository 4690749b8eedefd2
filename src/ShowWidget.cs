using UnityEngine;

/// <summary>
/// On click, sets the target widget's active flag to show.
/// </summary>
public class ShowWidget : MonoBehaviour {
	public VWidget m_widget;
	public bool show;
	
	void OnClick(){
		m_widget.active = show;
	}
}
