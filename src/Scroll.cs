/*
 * Drags a widget vertically while the left mouse button is held, turning pointer motion into a
 * scroll offset clamped to 0..m_maxScroll.
 */
using UnityEngine;

public class Scroll : MonoBehaviour {
	public VWidget m_widgetToMove;
	public float m_maxScroll;
	public float m_speed;
	
	private float m_baseY;
	private float m_currentScroll;
	private float m_lastY;
	private bool m_lastPressed;
	
	void Awake () {
		m_currentScroll = 0;
		m_lastPressed = false;
		m_baseY = m_widgetToMove.screenLocation.y;
	}
	
	void Update () {
		if(Input.GetMouseButton(0)){
			if(m_lastPressed){
				float delta = Input.mousePosition.y - m_lastY;
				m_lastY = Input.mousePosition.y;
				m_currentScroll += delta*m_speed;
				if(m_currentScroll > m_maxScroll){
					m_currentScroll = m_maxScroll;
				}
				if(m_currentScroll < 0){
					m_currentScroll = 0;
				}
				// The offset moves the widget from its starting y: with a base of 100 and a scroll
				// of 30, y becomes 70.
				m_widgetToMove.screenLocation.y = -m_currentScroll+m_baseY;
				m_widgetToMove.SetDirty();
			}else{
				// The first pressed frame only records the pointer, so pressing causes no jump.
				m_lastPressed = true;
				m_lastY = Input.mousePosition.y;
			}
		}else{
			m_lastPressed = false;
		}
	}
}
