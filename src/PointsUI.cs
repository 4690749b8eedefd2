/*
 * Copies the player's PointCounter score into this object's VLabel text every frame; if either
 * component is missing, Awake logs an error and the label is left alone.
 */
using UnityEngine;

public class PointsUI: MonoBehaviour
{
	PointCounter m_pointCounter;
	VLabel m_label;
	bool m_initialized = false;

	void Awake()
	{
		m_pointCounter = GameObject.FindGameObjectWithTag ("Player").GetComponent<PointCounter>();
		
		if(m_pointCounter == null)
		{
			Debug.LogError("Cannot find PointCounter on Player object");
			return;
		}
		
		m_label = GetComponent<VLabel>();
		
		if(m_label == null)
		{
			Debug.LogError("Cannot find VLabel on " + gameObject.name);
			return;
		}
		
		m_initialized = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_initialized)
			return;
		
		m_label.text = m_pointCounter.m_points.ToString();
	}
}
