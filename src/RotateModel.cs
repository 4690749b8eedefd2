using UnityEngine;

/// <summary>
/// Needs a direct child named "Model" or it stays inactive. The rotation is applied to the model.
/// </summary>
public class RotateModel : MonoBehaviour
{
	public Vector3 m_rotationSpeed;
	
	private GameObject m_model;
	private bool m_initialized;
	
	void Awake()
	{
		for (int i = 0; i < this.transform.childCount; i++)
		{
			GameObject child = this.transform.GetChild (i).gameObject;
			if (child.name == "Model")
			{
				this.m_model = child;
				break;
			}
		}
		
		if (this.m_model == null)
		{
			Debug.LogError ("Model not found on " + this.gameObject.name);
			return;
		}
		this.m_initialized = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!this.m_initialized)
		{
			return;
		}
		
		this.m_model.transform.Rotate(m_rotationSpeed * Time.deltaTime);
	}
}
