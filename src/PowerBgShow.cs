/*
 * Blinks this widget for m_blinkTime seconds after a ShowPowerUp message with any power-up other
 * than None. A None message hides it at once.
 */
using UnityEngine;

public class PowerBgShow : MonoBehaviour {
	
	public float m_blinkTime;
	public float m_blinkFreq;
	
	private VWidget m_widget;
	private bool m_on;
	
	private float m_onTime;
	
	private bool m_initilized = false;
	
	void Awake() {
		
		m_widget = GetComponent<VWidget>();
		if(m_widget == null){
			Debug.LogError("VWidget not found on " + gameObject.name);
			return;
		}
		
		m_on = false;
		m_widget.active = false;
		
		m_initilized = true;
	}
	/* Awake
	 */
	
	void Update() {
		if(m_on)
		{
			// With m_blinkFreq 4, the sine has a half-second period, so the widget is on for a
			// quarter second and then off for a quarter second.
			m_widget.active = Mathf.Sin(Mathf.PI*m_blinkFreq*Time.time) > 0;
				
			// After m_blinkTime seconds, the widget is forced off and the blinking stops until the
			// next ShowPowerUp message.
			if(Time.time > m_onTime + m_blinkTime)
			{
				m_widget.active = false;
				m_on = false;
			}
		}
	}
	
	
	
	/*
	 * Powerup show
	 */
	void ShowPowerUp(PlayerController.PowerUp powerUp){
		
		if(!m_initilized){
			return;
		}
		
		// A repeated power-up message restarts the timer from the current time.
		m_on = powerUp != PlayerController.PowerUp.None;
		if(m_on)
			m_onTime = Time.time;
		else
			m_widget.active = false;
	}
}
