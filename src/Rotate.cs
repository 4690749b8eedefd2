using UnityEngine;

/// <summary>
/// Spins the object by m_rotationSpeed degrees per second on each axis.
/// </summary>
public class Rotate : MonoBehaviour
{
	public Vector3 m_rotationSpeed;
	
	private bool m_initialized;
	
	// Use this for initialization
	void Awake ()
	{
		m_initialized = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!this.m_initialized)
		{
			return;
		}
		
		this.transform.Rotate(m_rotationSpeed * Time.deltaTime);
	}
}
