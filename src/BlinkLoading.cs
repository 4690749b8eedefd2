/*
 * Blinks this widget while the LevelAssembler is generating a level and hides it otherwise.
 */
using UnityEngine;

public class BlinkLoading : MonoBehaviour {
	
	public float m_blinkSpeed;
	
	private LevelAssembler m_levelAssembler;
	private VWidget m_widget;
	
	private bool m_initialized = false;
	/*****PRIVATE METHODS*****/
	
	private void Awake() {
		m_levelAssembler = GameObject.FindGameObjectWithTag("LevelController")
										.GetComponent<LevelAssembler>();
		if(m_levelAssembler == null){
			Debug.LogError("LevelAssembler not found in " + GameObject.FindGameObjectWithTag("LevelController").gameObject.name);
			return;
		}
		
		m_widget = GetComponent<VWidget>();
		if(m_widget == null){
			Debug.LogError("VWidget not found");
			return;
		}
		
		m_initialized = true;
	}
	
	private void Update() {
		if(!m_initialized){
			return;
		}
		
		// If either lookup in Awake failed, Update has already returned, so both references are
		// set here.
		if(!m_levelAssembler.IsGeneratingLevel()){
			m_widget.active = false;
		}else{
			// The widget is on while the sine is positive. With m_blinkSpeed 2 the period is one
			// second, on for the first half and off for the second.
			m_widget.active = Mathf.Sin(Mathf.PI*Time.time*m_blinkSpeed) > 0;
		}
	}
}
