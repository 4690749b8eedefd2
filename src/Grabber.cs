/*
 * An obstacle that loops an idle sound and shows its model only once it is within a box around the
 * camera. It is destroyed when it falls far behind the camera, or when it leaves that box after
 * showing. If marked destructible, contact from an attacking player awards points, counts a kill
 * and hands removal to its DeathBase. When none is attached, a plain destroying DeathBase is
 * added.
 */
using UnityEngine;

public class Grabber : MonoBehaviour
{
    const float OFFSCREEN_SECURE = 0.6f;

	public bool m_isDestructable;
	public int m_destructionPoints;
	public Transform m_grabbingPoint;
	public AudioClip m_idleSound;

	DeathBase m_death;
	PlayerController m_playerController;
	AudioSource m_sound;
	public bool m_activated;
	bool m_initialized;

	void OnTriggerEnter(Collider otherCollider)
	{
		// Contact from a player who is not attacking does nothing here.
		if (m_isDestructable && otherCollider.gameObject.tag == "Player" && otherCollider.gameObject.GetComponent<PlayerController>().IsAttacking())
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

		m_sound = gameObject.AddComponent<AudioSource>();
		m_sound.clip = m_idleSound;
		m_sound.loop = true;
        m_sound.mute = true;
        m_sound.minDistance = 8;
		m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;
		if (m_sound.clip != null)
			m_sound.Play();

		transform.Find("Model").gameObject.SetActive(false);
		m_activated = false;
		m_initialized = true;
	}

	void Update ()
	{
		if (!m_initialized)
			return;

		// Checks whether either viewport axis is more than 0.6 past the nearer screen edge. Such
		// objects left of the camera are destroyed; others wait unchanged.
		if (Mathf.Abs(Camera.main.WorldToViewportPoint(transform.position).y - 0.5f) - 0.5f > OFFSCREEN_SECURE
			    || Mathf.Abs(Camera.main.WorldToViewportPoint(transform.position).x - 0.5f) - 0.5f > OFFSCREEN_SECURE)
		{
			if (transform.position.x < Camera.main.transform.position.x)
				Destroy(gameObject);
			else
				return;
		}

        // Follows the scene's sound setting on every update that reaches this line.
        m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;

		// Showing and removal both use the 35 by 30 unit box in IsVisible, so an activated grabber
		// is destroyed as soon as it leaves the box on any side.
		if (IsVisible() && !m_activated)
		{
			m_activated = true;
			transform.Find("Model").gameObject.SetActive(true);
		}
		else if (!IsVisible() && m_activated)
			Destroy(gameObject);
	}

	bool IsVisible()
	{
		Vector3 worldDistance = transform.position - Camera.main.transform.position;
		return Mathf.Abs(worldDistance.x) < 35f && Mathf.Abs(worldDistance.y) < 30f;
	}

	void Mute(bool mute)
	{
		m_sound.mute = mute;
	}
}
