/*
 * Rescales the widget whenever the main camera's pixel rect changes, so its height or width stays
 * a set fraction of the screen relative to its size at Awake.
 */
using UnityEngine;

public class TextureStretch : MonoBehaviour {
	public StrechMode m_mode;
	public float m_width;
	public float m_height;
	
	private Vector2 m_originalSize;

	private VWidget m_widget;
	private Rect m_lastSize;
	
	public enum StrechMode{
		RelativeWidth,
		RelativeHeight,
		Stretch
	};
	
	void Awake () {
		m_widget = GetComponent<VWidget>();
		
		m_lastSize = new Rect();
		m_originalSize = new Vector2();
		m_originalSize.x = m_widget.screenLocation.width;
		m_originalSize.y = m_widget.screenLocation.height;
	}
	
	void Update () {
		// Because the last rect is kept, FixSize runs only on the first frame and after a resize.
		if(!m_lastSize.Equals(Camera.main.pixelRect)){
			m_lastSize.width = Camera.main.pixelRect.width;
			m_lastSize.height = Camera.main.pixelRect.height;
			m_lastSize.x = Camera.main.pixelRect.x;
			m_lastSize.y = Camera.main.pixelRect.y;
			FixSize();						

		}
	}
	
	void FixSize(){
		if(m_mode == StrechMode.RelativeHeight){
			// With m_height 0.5, an original height of 200 and a screen 1080 pixels high, the
			// scale is 1080*0.5/200 = 2.7.
			m_widget.SetScale(Camera.main.pixelRect.height*m_height/m_originalSize.y);
		}
		// Stretch mode has no branch here, so the scale stays unchanged.
		if(m_mode == StrechMode.RelativeWidth){
			m_widget.SetScale(Camera.main.pixelRect.width*m_width/m_originalSize.x);
		}
	}
}
