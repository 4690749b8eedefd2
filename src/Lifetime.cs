/*
 * Destroys its object once m_lifetime seconds have passed, counting down by each frame's delta
 * time.
 */
using UnityEngine;

public class Lifetime : MonoBehaviour {

    public float m_lifetime;

    void Update ()
    {
        m_lifetime -= Time.deltaTime;
        if (m_lifetime < 0)
            Destroy(gameObject);
	}
}
