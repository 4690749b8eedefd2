/*
 * When Die is called, plays the death sound and the named death clip, then moves the object by
 * m_dieSpeed units per second. Once its first child renderer is visible to no camera, the object
 * is destroyed.
 */
using UnityEngine;

public class DeathAnimation : DeathBase
{
	public string m_deathAnim;
	public Vector3 m_dieSpeed;

	Animation m_animation;
	bool m_toDie;
	bool m_initialized;

	void Awake()
	{
		m_animation	= GetComponentInChildren<Animation>();
		// If the Animation or the clip is missing, the component stays uninitialized, so Die does
		// nothing and never removes the object.
		if (m_animation == null)
		{
			Debug.LogError("Animation not found on childrens of " + gameObject.name);
			return;
		}
		if (m_animation.GetClip(m_deathAnim) == null)
		{
			Debug.LogError("Animation " + m_deathAnim + " not found on " + gameObject.name);
			return;
		}

		m_sound = gameObject.AddComponent<AudioSource>();
		m_sound.loop = false;
		m_sound.clip = m_dieSound;
		m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;

		m_initialized = true;
	}
    
	public override void Die()
	{
		if (!m_initialized)
			return;
		m_sound.Play();
		m_animation.Play(m_deathAnim);
		m_toDie = true;
	}

	void Update()
	{
		if (!m_initialized)
			return;

		if (m_toDie)
		{
			transform.position = transform.position + m_dieSpeed * Time.deltaTime;
			if (!GetComponentInChildren<Renderer>().isVisible)
				Destroy(gameObject);
		}
	}

	void Mute(bool mute)
	{
		m_sound.mute = mute;
    }
}
