/*
 * An enemy that stays frozen until it enters a box around the camera, then shows its model and
 * moves left in local space. When m_jumpTime is positive, it makes one parabolic jump after
 * m_jumpDelay seconds in view. Leaving the box on the camera's left destroys it; on the right it
 * freezes again. Contact from an attacking player awards points, counts a kill and calls its
 * DeathBase.
 */
using UnityEngine;

public class HorizontalNindroid : MonoBehaviour
{
    const float OFFSCREEN_SECURE = 0.6f;
	const float GRAV = 9;
	const string RUN_ANIM = "run_nindroid";
	const string JUMP_ANIM = "run_airattack_nindroid";
	const string ATTACK_ANIM = "run_nindroid";

	public AudioClip m_runSound;
	public AudioClip m_jumpSound;
	public int m_destructionPoints;
	public float m_sideSpeed;
	public float m_jumpTime;
	public float m_jumpHeight;
	public float m_jumpDelay;
	public float m_attackOffset;

	DeathBase m_death;
	Animation m_animation;
	PlayerController m_playerController;
	AudioSource m_sound;
	bool m_jumping;
	/// <summary>
	/// Time.time when the jump started; 0 means no jump yet, which keeps the jump start to a single
	/// trigger.
	/// </summary>
	float m_originTime;
	bool m_activated;
	bool m_initialized;	

	void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.gameObject.tag == "Player" && otherCollider.gameObject.GetComponent<PlayerController>().IsAttacking())
		{
			m_playerController.GetComponent<PointCounter>().AddDestructionPoints(m_destructionPoints);
			m_playerController.m_killCount++;
			m_death.Die();		
		}
	}

	void Awake()
	{
		m_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		if (m_playerController == null)
		{
			Debug.LogError("PlayerController not found");
			return;
		}

		m_death = GetComponent<DeathBase>();
		if (m_death == null)
			m_death = gameObject.AddComponent<DeathBase>();

		// Only an enemy with a positive jump time ever jumps; the others run flat.
		m_jumping = m_jumpTime > 0;
		m_animation	= GetComponentInChildren<Animation>();
		if (m_animation.GetClip(RUN_ANIM) != null)
			m_animation[RUN_ANIM].wrapMode = WrapMode.Loop;
		if (m_animation.GetClip(JUMP_ANIM) != null)
			m_animation[JUMP_ANIM].wrapMode = WrapMode.Loop;
		if (m_animation.GetClip(RUN_ANIM) != null)
			m_animation[RUN_ANIM].wrapMode = WrapMode.Loop;
		m_sound = gameObject.AddComponent<AudioSource>();
		m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;


		transform.Find("Model").gameObject.SetActive(false);

		m_activated = false;
		m_initialized = true;
	}

	void Update ()
	{
		if (!m_initialized)
			return;

        if (!IsVisible()) 
        {
			if (transform.position.x < Camera.main.transform.position.x)
				Destroy(gameObject);
			else
				return;
        } 
        else if (!m_activated) 
        {
            m_activated = true;
            transform.Find("Model").gameObject.SetActive(true);
			if (m_animation.GetClip(RUN_ANIM) != null)
				m_animation.Play(RUN_ANIM);
        }

		if (!m_sound.isPlaying)
		{
			// When silent, the run loop resumes for non-jumpers and for jumpers still waiting. It
			// does not resume while a jump is due or in progress; after landing, m_jumping is
			// false and it resumes.
			if (!m_jumping || m_jumpDelay > 0)
			{
				m_sound.clip = m_runSound;
				m_sound.loop = true;
				m_sound.Play();
			}
		}

		m_jumpDelay -= Time.deltaTime;
		if (m_jumpTime > 0 && m_jumpDelay <= 0 && m_originTime == 0)
		{
			m_sound.clip = m_jumpSound;
			m_sound.loop = false;
			m_sound.Play();
			m_originTime = Time.time;
			if (m_animation.GetClip(JUMP_ANIM) != null)
				m_animation.CrossFade(JUMP_ANIM);
		}

		transform.localPosition += Vector3.left * m_sideSpeed * Time.deltaTime;
		if (m_jumpDelay <= 0 && m_jumping)
		{
			// localTime is the elapsed fraction of m_jumpTime and p = sqrt(h/9). The height
			// -9(t-p)^2 + h is 0 at t = 0, peaks at h when t = p, and is 0 again at t = 2p. With h
			// = 2.25, p is 0.5 and the arc returns to 0 at t = 1.
			float localTime = (Time.time - m_originTime) / m_jumpTime;
			float maxProgress = Mathf.Sqrt(m_jumpHeight / GRAV);
			float parabolaHeight = -GRAV * Mathf.Pow(localTime - maxProgress, 2) + m_jumpHeight;
			transform.localPosition = new Vector3(transform.localPosition.x, parabolaHeight, transform.localPosition.z);
			// Landing needs both more than m_jumpTime elapsed and a height below zero; the height
			// is then clamped to 0 and jumping ends.
			if (localTime > 1)
			{
				if (transform.localPosition.y < 0)
				{
					if (m_animation.GetClip(RUN_ANIM) != null)
						m_animation.CrossFade(RUN_ANIM);
					transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
					m_jumping = false;
				}
			}
		}
		if (!m_jumping && m_animation.GetClip(RUN_ANIM) != null)
		{
			// Once the enemy is on the ground and left of m_attackOffset in world x, the run clip
			// is cross-faded every frame.
			if (transform.position.x < m_attackOffset)
				m_animation.CrossFade(RUN_ANIM);
		}
	}

	bool IsVisible()
    {
		Vector3 worldDistance = transform.position - Camera.main.transform.position;
		// Within 34 units horizontally and 30 vertically of the camera; used for both showing and
		// removal.
		return Mathf.Abs(worldDistance.x) < 34f && Mathf.Abs(worldDistance.y) < 30f;
	}

	void Mute(bool mute)
	{
		m_sound.mute = mute;
	}
}
