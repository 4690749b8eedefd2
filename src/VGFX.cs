/*
 * Runs a timed widget effect and then calls back: either a fade-out, or a circle that grows from
 * nothing while fading in and out. Activate arms the effect, and Update advances it each frame
 * while a callback is set. Once the elapsed time passes m_duration, Deactivate resets the widget
 * and calls the callback.
 */
using UnityEngine;

public class VGFX : MonoBehaviour {
	public FX m_fx;
	public float m_duration;
	
	private Hud.vCallback m_callback;
	private float m_elapsedTime;
	private VWidget m_widget;
	private float m_fullWidth;
	private float m_fullHeight;
	private float data3;
	private bool m_initialized;
	
	public enum FX{
		Blur,
		Circle
	};
	
	void Awake () {
		m_widget = GetComponent<VWidget>();
		switch(m_fx){
			case FX.Blur:
				m_widget.alpha = 0;
				break;
			case FX.Circle:
				m_fullWidth = m_widget.screenLocation.width;
				m_fullHeight = m_widget.screenLocation.height;
				m_widget.alpha = 0;
				break;
		}
		m_initialized = true;
	}
	
	void Update () {
		if(!m_initialized){
			return;
		}
		// A null callback means no effect is running, and Activate substitutes Dummy for null so
		// that every run has one.
		if(m_callback == null){
			return;
		}
		if(m_elapsedTime > m_duration){
			Deactivate();
			return;
		}		
		switch(m_fx){
			case FX.Blur:
				// Alpha falls from 1 to 0, so halfway through a 2 second effect it is 0.5.
				m_widget.alpha = 1 - m_elapsedTime/m_duration;
				break;
			case FX.Circle:
				m_widget.screenLocation.width = Mathf.Lerp(0, m_fullWidth, m_elapsedTime/m_duration);
				m_widget.screenLocation.height = Mathf.Lerp(0, m_fullHeight, m_elapsedTime/m_duration);
				// The sine peaks at 1 halfway through and returns to 0 at the end, while the size
				// grows from 0 to full.
				m_widget.alpha = Mathf.Sin(Mathf.PI* m_elapsedTime/m_duration);
				break;
		}
		// Time is added after drawing, so the first frame draws at time 0.
		m_elapsedTime += Time.deltaTime;
	}
	
	public void Activate(Hud.vCallback callback){
		if(!m_initialized){
			return;
		}
		// Calling this during a run restarts the timer with the new callback.
		m_callback =(callback == null)? Dummy : callback;
		m_elapsedTime = 0;
	}
	
	private void Deactivate(){
		switch(m_fx){
			case FX.Blur:
				m_widget.alpha = 0;
				break;
			case FX.Circle:
				m_widget.screenLocation.width = m_fullWidth;
				m_widget.screenLocation.height = m_fullHeight;
				m_widget.alpha = 0;
				break;
		}
		// The callback runs after the widget is reset and m_callback is cleared, so the callback
		// may start the effect again.
		Hud.vCallback callback = m_callback;
		m_callback = null;
		callback();
	}
	
	void Dummy(){
	}
}
