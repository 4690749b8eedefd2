/*
 * Plays zoom animations on the Animation of a child named Camera, and tracks the zoom state so
 * that each call only animates when it changes that state.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	private Animation m_cameraAnimation;
	private bool m_zoomed;
	private bool m_initialized;

	void Awake () {
		m_cameraAnimation = transform.Find("Camera").GetComponent<Animation>();
		if(m_cameraAnimation == null){
			Debug.LogError("Animation from Camera not found");
			return;
		}
		// The camera counts as zoomed in from the start, so a first ZoomIn only logs a warning and
		// the first animation played is Camera_ZoomOut.
		m_zoomed = true;
		m_initialized = true;
	}
	
	public void ZoomIn(){
		if(!m_initialized){
			return;
		}
		if(m_zoomed){
			Debug.LogWarning("Camera already zoomed in");
			return;
		}
		m_zoomed = true;
		m_cameraAnimation.Play("Camera_ZoomIn");
	}
	
	public void ZoomOut(){
		if(!m_initialized){
			return;
		}
		if(!m_zoomed){
			Debug.LogWarning("Camera already zoomed out");
			return;
		}
		m_zoomed = false;
		m_cameraAnimation.Play("Camera_ZoomOut");
	}
}
