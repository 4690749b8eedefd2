/*
 * Default death: Die destroys the object at once; subclasses override it and use m_sound.
 */
using UnityEngine;

public class DeathBase : MonoBehaviour
{
	public AudioClip m_dieSound;

	protected AudioSource m_sound;

	public virtual void Die()
	{
		Destroy(gameObject);
	}
}
