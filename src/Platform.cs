using UnityEngine;

/*
 * Fixed platform that has fixed in the XZ position
 */
public class Platform : MonoBehaviour
{
	
	public bool m_fixedXZPosition;
	public PlayerController.Side m_side;	
	public Transform m_jumpPoint;
	
	private Animation m_animation;
	
	private ObjectPositionFixer m_opf;	
	private bool m_activated;
	private bool m_initialized;
	
	
	void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.gameObject.tag == "Player")
		{
			
		}
	}

	//added this method to turn off the model during the initialization process
	void Awake()
	{
		//find object position fixer
		this.m_opf = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ObjectPositionFixer>();
		if (this.m_opf == null)
		{
			Debug.LogError ("ObjectPositionFixer not found in LevelController");
			return;
		}
		
		//Controlling the animation
		this.m_animation = GetComponentInChildren<Animation>();
		
		this.transform.Find ("Model").gameObject.SetActive (false);
		this.m_activated = false;
		
		this.m_initialized = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		if (!this.m_initialized)
		{
			return;
		}
		
		
		if (this.m_fixedXZPosition)
		{
			m_opf.AddObject (this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!this.m_initialized)
		{
			return;
		}
		
		//Optimization -> only do this check and swap if state changes.
		if (IsVisible() && !this.m_activated)
		{
			this.m_activated = true;
			this.transform.Find ("Model").gameObject.SetActive (true);
		}
		else if (!IsVisible() && this.m_activated)
		{
			Destroy (this.gameObject);
		}
	}
	
	/*
	 * Determine if the platform is visible according to its position.
	 */
	private bool IsVisible()
	{
		Vector3 delta = transform.position - Camera.main.transform.position;
		// Window half sizes are 33 by 30 world units around the camera.
		return Mathf.Abs(delta.x) < 33.0f && Mathf.Abs(delta.y) < 30.0f;
		
	}
	
	
	/// <summary>
	/// Plays the "Trigger" clip if an Animation exists on the object or its children; otherwise it
	/// does nothing.
	/// </summary>
	public void Trigger()
	{
		if (this.m_animation== null)
		{
			return;
		}
		this.m_animation.Play("Trigger");
		
	}
	
	
}
