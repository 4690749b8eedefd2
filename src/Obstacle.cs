using UnityEngine;

/// <summary>
/// Obstacle whose model is switched on once it is inside the camera window; when it leaves the
/// window it is destroyed if the camera has passed it, otherwise it waits. It can also drift, wave
/// and throw missiles.
/// </summary>
public class Obstacle : MonoBehaviour
{
	private const float OFFSCREEN_SECURE = 0.6f; //how much % before object goes visible so it's not destroyed as content moves.
	
	public bool m_fixedXZPosition;
	public bool m_doesHarm;
	public bool m_isDestructable; //do you have to break it to pass?
	public bool m_isOily;
	public bool m_isElectric;
	public int m_destructionPoints;
	
	public float m_xSinFrequency;
	public float m_xSinAmplitude;
	public float m_ySinFrequency;
	public float m_ySinAmplitude;
	public float m_fallSpeed; //used in case of a falling rock
	public float m_sideSpeed; //used in situations of a flying rock.
	
	public PlayerController.GameMode m_mode;
	public GameObject m_throwingObject; // Prefab to be instantiated like a missile
	public Transform m_throwingPosition;
	public float m_throwingTime;
	public string m_throwAnimation;
	public float m_throwDelay;
	public AudioClip m_idleSound;
	public AudioClip m_throwSound;
	public bool m_destroyOnWall; //used in a mode where you'll find bricks that are not removed by the destruction trigger.
	
	private ObjectPositionFixer m_opf;
	private Vector3 m_initialPosition;
	private Renderer m_renderer;

	private float m_throwTimeLeft; //for missile destruction
	private DeathBase m_death;
	private Animation m_animation;
	private PlayerController m_playerController;
	private AudioSource m_sound;
	private SceneController m_sceneController;
	private float m_throwCountdown;
	public bool m_activated;
	
	private bool m_initialized;
	
	
	/// <summary>
	/// Breaking a destructable obstacle needs the player to be attacking at contact; points and the
	/// kill count go to the cached player, not to the collider.
	/// </summary>
	private void OnTriggerEnter(Collider otherCollider)
	{
		if (m_isDestructable && otherCollider.gameObject.tag == "Player" && otherCollider.gameObject.GetComponent<PlayerController>().IsAttacking())
		{
			m_playerController.GetComponent<PointCounter>().AddDestructionPoints(m_destructionPoints);
			m_playerController.m_killCount++;
			m_death.Die ();
		}
		
		if (m_destroyOnWall && otherCollider.gameObject.tag == "WallCollider")
		{
			m_death.Die ();	
		}
	}

	/// <summary>
	/// Each lookup bails out early, leaving m_initialized false so Start and Update do nothing for
	/// this obstacle.
	/// </summary>
	void Awake()
	{
		this.m_opf = GameObject.FindGameObjectWithTag("LevelController").GetComponent<ObjectPositionFixer>();
		
		if (this.m_opf == null)
		{
			Debug.LogError ("ObjectPositionFixer not found in LevelController");
			return;
		}
		
		//get all psosible objects that have this component -> Obstacles.cs CANNOT be placed at the root level!
		this.m_renderer = GetComponentInChildren<Renderer>();
		
		if (this.m_renderer == null)
		{
			Debug.LogError ("Renderer not found in " + this.gameObject.name);
			return;
		}
		
		this.m_playerController = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController>();
		if (this.m_playerController == null)
		{
			Debug.LogError ("PlayerController not found");
			return;
		}
		
		this.m_sceneController = GameObject.FindGameObjectWithTag ("SceneController").GetComponent<SceneController>();
		if (this.m_sceneController == null)
		{
			Debug.LogError ("SceneController not found");
			return;
		}
		
		this.m_death = GetComponent<DeathBase>();
		
		//add death to control disappearance
		if (this.m_death == null)
		{
			this.m_death = this.gameObject.AddComponent<DeathBase>();
		}
		
		// Looping idle sound; it starts muted when scene sound is off, and Update unmutes it once
		// scene sound comes back on.
		this.m_sound = gameObject.AddComponent<AudioSource>();
		this.m_sound.clip = this.m_idleSound;
		this.m_sound.loop = true;
		this.m_sound.minDistance = 8.0f;
		this.m_sound.mute = !GameObject.FindGameObjectWithTag ("SceneController").GetComponent<SceneController>().m_sound;
		if (this.m_sound.clip != null)
		{
			this.m_sound.Play();
		}
		
		this.m_animation = GetComponentInChildren<Animation>();
		this.m_throwTimeLeft = this.m_throwingTime;	
		// The countdown only runs while in [0, m_throwDelay]. Twice the delay plus one parks it
		// outside that range, so nothing is thrown until a throw cycle sets it to m_throwDelay.
		this.m_throwCountdown = this.m_throwDelay * 2f + 1f;

		//initially, model is deactivated so it doesn't appear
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

		this.m_initialPosition = this.transform.localPosition;
		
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

		// Counts down the wind-up between the throw animation and the missile spawn. Example:
		// delay 0.5 gives 0.5 to 0 seconds, then the missile spawns on the first frame below zero.
		if (m_throwCountdown <= m_throwDelay && m_throwCountdown >= 0 )
		{
			m_throwCountdown -= Time.deltaTime;	
		}
		
		if (!IsVisible())
		{
			// Outside the window: gone for good only once the camera is past it on the mode's
			// scroll axis. Ahead of the camera it just waits, skipping movement and throwing.
			if ((m_mode == PlayerController.GameMode.Vertical && transform.position.y < Camera.main.transform.position.y)
			    || (m_mode == PlayerController.GameMode.Horizontal && transform.position.x < Camera.main.transform.position.x ))
			{
				//the object is not visible anymore -> new rock -> avoid creating too many objects.
				Destroy (this.gameObject);
			}
			else
			{
				return;	
			}

		}
		else if (!this.m_activated)
		{
			this.m_activated = true;
			this.transform.Find ("Model").gameObject.SetActive (true);
		}
		if (this.m_sound.mute && m_sceneController.m_sound) {
			this.m_sound.mute = false;
		}
		if (this.m_xSinAmplitude != 0 || this.m_ySinAmplitude != 0 || m_fallSpeed != 0 || m_sideSpeed != 0)
		{
			// The base position drifts by fall and side speed, and the sine offsets are added on
			// top of that base. This keeps the wave from piling up from frame to frame.
			// Sin(PI*f*t) completes a cycle every 2/f seconds, so f = 1 gives a 2 second cycle.
			m_initialPosition += ((Vector3.down * this.m_fallSpeed + Vector3.right * m_sideSpeed) * Time.deltaTime);
			transform.localPosition = this.m_initialPosition + Vector3.right * (this.m_xSinAmplitude * Mathf.Sin(Mathf.PI * this.m_xSinFrequency * Time.time))
																+ Vector3.up * (this.m_ySinAmplitude * Mathf.Sin (Mathf.PI * this.m_ySinFrequency * Time.time));
		}
		
		if (m_throwingObject && m_throwingPosition && m_throwingTime != 0)
		{
			m_throwTimeLeft -= Time.deltaTime;	
			// Restarts the throw timer and begins the wind-up. The missile itself is spawned only
			// after m_throwDelay more seconds.
			if (m_throwTimeLeft <= 0)
			{
				m_throwTimeLeft = m_throwingTime;
				m_throwCountdown = m_throwDelay;
				//play appropriate animation.
				if (m_animation != null && m_animation.GetClip(m_throwAnimation) != null)
				{
					m_animation.Play(m_throwAnimation);	
				}
			}
		}
		// After spawning, the countdown is parked again at twice the delay. The one-shot throw
		// sound replaces the looping idle clip from then on.
		if (m_throwCountdown < 0)
		{			
			Instantiate(this.m_throwingObject, this.m_throwingPosition.position, Quaternion.identity);
			m_throwCountdown = m_throwDelay * 2f + 1f;
			m_sound.clip = m_throwSound;
			m_sound.loop = false;
			m_sound.Play ();
		}
	}
	
	/*
	 * Determine if the platform is visible according to its position.
	 */
	private bool IsVisible()
	{
		// Window half sizes are 36 by 30 world units around the camera. This is wider in x than
		// the 33 used by Platform and Spring.
		Vector3 delta = transform.position - Camera.main.transform.position;
		return Mathf.Abs(delta.x) < 36.0f && Mathf.Abs(delta.y) < 30.0f;
		
	}
	
	private void Mute(bool mute){
		if (mute){
			m_sound.mute = mute;
		}
	}
}
