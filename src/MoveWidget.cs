/*
 * Moves the widget in a straight line from its position at Awake to m_finalPosition over m_time
 * seconds.
 */
using UnityEngine;

public class MoveWidget : MonoBehaviour {
	
	public Vector2 m_finalPosition;
	public float m_time;

	void Awake(){
		m_widget = GetComponent<VWidget>();
		m_initialPosition = new Vector2(m_widget.screenLocation.x, m_widget.screenLocation.y);
		// The start position and start time are both captured in Awake, so the movement is
		// measured from when the component wakes.
		m_initialTime = Time.time;
	}
	/* Awake
	 */
	
	
	void Update() {
		// Vector2.Lerp clamps the fraction to 0–1. With m_time 2, the widget is halfway after one
		// second and stays at m_finalPosition after two.
		Vector2 currentPosition = Vector2.Lerp(m_initialPosition, m_finalPosition, (Time.time - m_initialTime)/m_time);
		
		m_widget.screenLocation.x = currentPosition.x;
		m_widget.screenLocation.y = currentPosition.y;
		
		m_widget.SetDirty();
	}
	/* Update
	 */
	
	private VWidget m_widget;
	
	private float m_initialTime;
	private Vector2 m_initialPosition;
}
