/*
 * Replaces the object with a spawned effect, placed at m_transform or at its own transform when
 * that is unset, and parented under the BlockRoot object.
 */
using UnityEngine;

public class DeathPrefab : DeathBase
{
	public GameObject prefab;
    public Transform m_transform;

    public override void Die()
    {        
        if (m_transform == null)
            m_transform = transform;

		GameObject explosion = (GameObject)Instantiate(prefab, m_transform.position, m_transform.rotation);
		explosion.transform.parent = GameObject.FindGameObjectWithTag("BlockRoot").transform;
   
        // The sound sits on the spawned effect so it keeps playing after this object is destroyed.
        // Mute checks for it because it only exists after Die.
        m_sound = explosion.AddComponent<AudioSource>();
        m_sound.loop = false;
        m_sound.clip = m_dieSound;
        m_sound.mute = !GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_sound;
        m_sound.Play();
		
		Destroy(gameObject);
    }

    public void Mute(bool mute)
    {
        if (m_sound)
            m_sound.mute = mute;
    }
}
