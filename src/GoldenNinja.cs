/*
 * Moves a helper along world X in phases. It runs from m_initialX to m_finalX, waits m_stayTime
 * seconds, then runs on to m_escapeX and destroys itself. While it waits, m_forwardPlaneCollider
 * is enabled, and its own trigger kills destructible obstacles and objects tagged HNindroid. A
 * checkpoint entry or ZeroTime cuts the wait short. ForceStay reparents it under BlockRoot and
 * stops its own movement until it is back at m_initialX.
 */
using UnityEngine;

public class GoldenNinja : MonoBehaviour
{
	private const float OFFSCREEN_SECURE = 0.6f; //how much % before object goes visible so it's not destroyed as content moves.
	private const string RUN_ANIM = "run";
	
	public float m_initialX;
	public float m_finalX;
	public float m_escapeX;
	public float m_forwardSpeed;
	public float m_escapeSpeed;
	public float m_stayTime;
	public BoxCollider m_forwardPlaneCollider;
	
	private Animation m_animation;
	private PlayerController m_playerController;
	private bool m_forceStay;
	
	private bool m_initialized;
	
	private void OnTriggerEnter(Collider otherCollider)
	{
		if ((otherCollider.gameObject.tag == "Obstacle" && otherCollider.GetComponent<Obstacle>().m_isDestructable)
			|| otherCollider.gameObject.tag == "HNindroid")
		{
			// Objects with a DeathBase die through it, and the rest are destroyed directly.
			DeathBase deathBase = otherCollider.gameObject.GetComponent<DeathBase>();
			if (deathBase != null)
			{
				deathBase.Die();
			}
			else
			{
				Destroy (otherCollider.gameObject);
			}
			
		}
		
		if (otherCollider.gameObject.tag == "CheckpointEntry")
		{
			m_playerController.EndGoldenNinja();
			ZeroTime();
		}
	}
	
	private void Awake()
	{
		m_playerController = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController>();
		if (m_playerController == null)
		{
			Debug.LogError ("PlayerController not found");
			return;
		}
		
		m_animation = GetComponentInChildren<Animation>();
		
		if (m_animation.GetClip(RUN_ANIM) != null)
		{
			m_animation[RUN_ANIM].wrapMode = WrapMode.Loop;
			m_animation.Play (RUN_ANIM);
		}
		
		// Only X is set here, so Y and Z become zero.
		transform.position = Vector3.right * m_initialX;
		
		m_initialized = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!m_initialized)
		{
			return;
		}
		
		if (!m_forceStay)
		{
			// The forward run happens only while stay time is left. Once m_stayTime reaches zero,
			// the escape branch runs instead.
			if (m_stayTime > 0 && transform.position.x < m_finalX)
			{
				transform.position += Vector3.right * m_forwardSpeed * Time.deltaTime;
				
				// An overshoot is snapped back. For example, x 9.8 plus speed 10 times 0.05 gives
				// 10.3, which is clamped to a final X of 10, and the forward plane is switched on.
				if (transform.position.x > m_finalX)
				{
					m_forwardPlaneCollider.enabled = true;
					transform.position = Vector3.right * m_finalX;
				}
			}
			else
			{
				if (m_stayTime > 0)
				{
					m_stayTime -= Time.deltaTime;
					if (m_stayTime <= 0)
					{
						m_forwardPlaneCollider.enabled = false;
					}
				}
				else if (transform.position.x < m_escapeX)
				{
					transform.position += Vector3.right * m_escapeSpeed * Time.deltaTime;
					if (transform.position.x >= m_escapeX)
					{
						End (true);
					}
				}
			}
		}
		else
		{
			// End(false) destroys the object without calling EndGoldenNinja.
			if (transform.position.x <= m_initialX)
			{
				End(false);
			}
		}
	}
	
	private void End(bool callEnd)
	{
		m_forwardPlaneCollider.enabled = false;
		if (callEnd)
		{
			m_playerController.EndGoldenNinja();
		}
		Destroy (gameObject);
	}
	
	public void ZeroTime()
	{
		m_stayTime = 0;
		m_forwardPlaneCollider.enabled = false;
	}
	
	public void ForceStay()
	{
		transform.parent = GameObject.FindGameObjectWithTag ("BlockRoot").transform;
		
		m_forceStay = true;
	}
	
}
