/*
 * Runs a boss as a small state machine. Collisions and per-frame checks only request a new state
 * in m_changeState. Update applies that request on a later frame: it runs EndState for the old
 * state, swaps the state, then runs BeginState for the new one before UpdateState. The boss runs
 * right, attacks from time to time by spawning a prefab under the BlockRoot object, flees after a
 * player hit, and on its last hit dies, zooming the camera and stopping the player. Nothing
 * happens while the boss is outside a margin around the camera's horizontal view.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
	enum State {None, Running, Attacking, Fleeing, Dying};
    /// <summary>
    /// Viewport margin past a screen edge beyond which the boss freezes; also reused as the
    /// per-frame speed decay factor while dying.
    /// </summary>
    const float OFFSCREEN_SECURE = 0.1f;
    const string RUN_ANIM = "run";
    const string ATTACK_ANIM = "run_attack";
    const string HIT_ANIM = "run_hit";
    const string DIE_ANIM = "run_die";

	public int m_hits;
	public float m_runSpeed;
	public float m_fleeSpeed;
	public float m_minX;
	public float m_maxX;
	public float m_attackInterval;
	public float m_attackSpawnDelay;

	public GameObject m_attackPrefab;
	public Transform m_attackSpawnPoint;
	public AudioClip m_runSound;
	public AudioClip m_attackSound;
	public AudioClip m_damageSound;
	
	Animation m_animation;
	PlayerController m_playerController;
	AudioSource m_sound;
	State m_state;
	/// <summary>
	/// Pending state request, where None means no change. Only Update applies it, so if several
	/// requests come in one frame, the last one wins.
	/// </summary>
	State m_changeState;
	float m_remainingAttackTime;
	float m_remainingSpawnTime;
	bool m_hitPlayed;
	bool m_initialized;

	void OnTriggerEnter(Collider otherCollider)
	{		
		if (otherCollider.gameObject.tag == "Player")
		{
			// Each player contact costs one hit. With m_hits 3, the first two contacts request
			// Fleeing and the third reaches 0 and requests Dying; contacts while already dying
			// only decrement.
			m_hits--;
			if (m_hits == 0 && m_state != State.Dying)
				m_changeState = State.Dying;
			else if (m_state != State.Dying)
				m_changeState = State.Fleeing;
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

		m_animation	= GetComponentInChildren<Animation>();
		// Each clip is set up only if present. ClampForever holds the last frame and lets the
		// state's time run past its length, which UpdateState uses to detect when the attack, hit
		// and death clips have ended.
		if (m_animation.GetClip(RUN_ANIM) != null)
			m_animation[RUN_ANIM].wrapMode = WrapMode.Loop;
		if (m_animation.GetClip(ATTACK_ANIM) != null)
			m_animation[ATTACK_ANIM].wrapMode = WrapMode.ClampForever;
		if (m_animation.GetClip(HIT_ANIM) != null)
			m_animation[HIT_ANIM].wrapMode = WrapMode.ClampForever;
        if (m_animation.GetClip(DIE_ANIM) != null)
            m_animation[DIE_ANIM].wrapMode = WrapMode.ClampForever;

		if (m_animation.GetClip(RUN_ANIM) != null)
			m_animation.Play(RUN_ANIM);

		m_sound = gameObject.AddComponent<AudioSource>();
		m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;

		// The first Running state is set directly without BeginState, so only the run animation
		// started above plays; the run sound starts on a later entry into Running.
		m_state	= State.Running;
		m_changeState = State.None;
		m_remainingAttackTime = m_attackInterval;
		m_remainingSpawnTime = m_attackSpawnDelay;

		m_initialized = true;
	}

	void Update ()
	{
		if (!m_initialized)
			return;

		// Viewport x runs from 0 to 1 across the screen, and |x - 0.5| - 0.5 is the distance past
		// the nearer edge. At x = 1.2 that is 0.2 > 0.1, so the boss neither moves nor changes
		// state.
		if (Mathf.Abs(Camera.main.WorldToViewportPoint(transform.position).x - 0.5f) - 0.5f > OFFSCREEN_SECURE)
			return;

		if (m_changeState != State.None)
		{
			// EndState must see the old m_state and BeginState the new one.
			EndState();
			m_state = m_changeState;
			m_changeState = State.None;
			BeginState();
		}
		UpdateState();
	}

	void BeginState()
	{
		switch (m_state)
		{
		case State.Running:
			m_sound.clip = m_runSound;
			m_sound.loop = true;
			m_sound.Play();
			m_animation.CrossFade(RUN_ANIM);
			break;
		case State.Attacking:
			m_sound.clip = m_attackSound;
			m_sound.loop = false;
			m_sound.Play();
			// Restarting the countdown here makes the next attack come a full interval after this
			// one starts.
			m_remainingAttackTime = m_attackInterval;
			m_animation.CrossFade(ATTACK_ANIM);
			break;
		case State.Fleeing:
			m_sound.clip = m_damageSound;
			m_sound.loop = false;
			m_sound.Play();
			m_hitPlayed = false;
			m_animation.CrossFade(HIT_ANIM);
			break;
		case State.Dying:
			m_animation.CrossFade(DIE_ANIM);
			Camera.main.animation.Play("Camera_ZoomIn");
			m_playerController.ChangeState(PlayerController.State.Stopping);
			break;
		}
	}

	void UpdateState()
	{
		switch (m_state)
		{
		case State.Running:
			m_remainingAttackTime -= Time.deltaTime;
			// Beyond m_maxX the step is divided by the whole multiple of m_maxX reached. With
			// m_maxX 10 and x 25 the divisor is (int)2.5 = 2, so the boss moves at half speed.
			transform.position = transform.position + Vector3.right * m_runSpeed * Time.deltaTime / (transform.position.x > m_maxX ? (int)(transform.position.x / m_maxX) : 1);
			// Falling back past m_minX triggers fleeing; otherwise an expired attack timer starts
			// an attack.
			if (transform.position.x < m_minX)
				m_changeState = State.Fleeing;
			else if (m_remainingAttackTime < 0)
				m_changeState = State.Attacking;
			break;
		case State.Attacking:
			transform.position = transform.position + Vector3.right * m_runSpeed * Time.deltaTime;
			m_remainingSpawnTime -= Time.deltaTime;
			// NegativeInfinity marks the projectile as already spawned, so each attack spawns
			// once; EndState restores the delay.
			if (m_remainingSpawnTime < 0 && m_remainingSpawnTime != float.NegativeInfinity)
			{
				m_remainingSpawnTime = float.NegativeInfinity;
				GameObject attack = (GameObject)Instantiate(m_attackPrefab, m_attackSpawnPoint.position, Quaternion.identity);
				attack.transform.parent = GameObject.FindGameObjectWithTag("BlockRoot").transform;
			}
			else if (m_animation[ATTACK_ANIM].time >= m_animation[ATTACK_ANIM].length)
				m_changeState = State.Running;
			break;
		case State.Fleeing:
			// Once the one-shot damage sound ends, the looping run sound takes over.
			if (!m_sound.isPlaying)
			{
				m_sound.clip = m_runSound;
				m_sound.loop = true;
				m_sound.Play();
			}
			transform.position = transform.position + Vector3.right * m_fleeSpeed * Time.deltaTime;
			// m_hitPlayed makes the switch back to the run clip happen only once per flight.
			if (!m_hitPlayed && m_animation[HIT_ANIM].time > m_animation[HIT_ANIM].length)
			{
				m_hitPlayed = true;
				m_animation.CrossFade(RUN_ANIM);
			}
			if (transform.position.x > m_maxX)
				m_changeState = State.Running;
			break;
		case State.Dying:
			// Speed shrinks to a tenth every frame, so the boss slides to a near stop within a few
			// frames.
			m_runSpeed *= OFFSCREEN_SECURE;
			transform.position = transform.position + Vector3.right * m_runSpeed * Time.deltaTime;
			if (m_animation[DIE_ANIM].time >= m_animation[DIE_ANIM].length)
				enabled = false;
			break;
		}
	}

	void EndState()
	{
		switch (m_state)
		{
		case State.Running:
			break;
		case State.Attacking:
			// Clears the NegativeInfinity marker so the next attack waits the full spawn delay
			// again.
			m_remainingSpawnTime = m_attackSpawnDelay;
			break;
		case State.Fleeing:
			break;
		case State.Dying:
			enabled = false;
			break;
		}
	}

	void Mute(bool mute)
	{
		m_sound.mute = mute;
	}
}
