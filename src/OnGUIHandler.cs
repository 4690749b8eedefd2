/*
 * Drives the sibling VWidget from OnGUI, but only when the widget is its own controller, marking
 * it dirty whenever the main camera's pixel size differs from the widget's last recorded
 * resolution.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OnGUIHandler : MonoBehaviour {
	private VWidget widget;
		
	private void Start()
	{
		widget = GetComponent<VWidget>();
	}

	private void OnGUI()
	{
		if (widget.GetController() != widget)
			return;
		
		widget.IncLastDraw();
		
		if (widget.GetLastResolution().x != Camera.main.pixelWidth
			|| widget.GetLastResolution().y != Camera.main.pixelHeight)
		{
			widget.SetDirty();
		}
		
		widget.DrawGUI();
	}
}
