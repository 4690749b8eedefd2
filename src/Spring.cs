using UnityEngine;

/*
 * Platform that bounces you out of it.
 */
public class Spring : MonoBehaviour
{
	
	public bool m_fixedXZPosition;
	public PlayerController.Side m_side;
	public float m_jumpDistance;
	public Transform m_jumpPoint;
	public AudioClip m_hitSound;
	
	private ObjectPositionFixer m_opf;
	private Animation m_animation;
	private AudioSource m_sound;
	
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
		if (this.m_animation == null)
		{
			Debug.LogWarning ("No Animation found in " + this.gameObject.name);
		}
		// A one-shot hit sound, muted at creation if scene sound is off.
		this.m_sound = gameObject.AddComponent<AudioSource>();
		this.m_sound.clip = m_hitSound;
		this.m_sound.loop = false;	
		this.m_sound.mute = !GameObject.FindGameObjectWithTag ("SceneController").GetComponent<SceneController>().m_sound;
		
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
		return Mathf.Abs(delta.x) < 33.0f && Mathf.Abs(delta.y) < 30.0f;
		
	}
	
	
	/// <summary>
	/// Without an Animation, neither the sound nor the clip plays.
	/// </summary>
	public void Trigger()
	{
		if (this.m_animation== null)
		{
			return;
		}
		if (m_sound.clip)
		{
			m_sound.Play();
		}
		this.m_animation.Play("Trigger");
		
	}

	private void Mute(bool mute){
		m_sound.mute = mute;
	}
	
}
