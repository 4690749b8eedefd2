/*
 * A collectible that stays hidden until it comes within a fixed box around the camera, and is
 * destroyed once it leaves that box again. While the player is magnetic and in range, it drifts
 * toward the player. On player contact it adds its points, spawns a floating score text and
 * destroys itself.
 */
using UnityEngine;

public class Brick : MonoBehaviour
{
	public int m_points;
	public int m_value;

	public GameObject m_pointPrefab;
	public AudioClip m_grabSound;

	private PlayerController m_pController;
	private bool m_activated;
	private bool m_initialized;

	void OnTriggerEnter(Collider otherCollider)
	{		
		if (otherCollider.gameObject.tag == "Player")
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<PointCounter>().AddDestructionPoints(m_points);
			PopPoints();
			Destroy(gameObject);
		}
	}

	void Awake()
	{		
		m_pController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		if (m_pController == null)
		{
			Debug.LogError("PlayerController not found");
			return;
		}

		transform.Find("Model").gameObject.SetActive(false);		
		m_activated = false;
		m_initialized = true;
	}

	void Update()
	{
		if (!m_initialized)
            return;
			
		if (m_pController.IsMagnetic())
		{
			Vector3 direction = m_pController.gameObject.transform.position - transform.position;
			// Moves only within m_magneticDistance, at a constant m_magneticSpeed however close it
			// is.
			if (direction.magnitude < m_pController.m_magneticDistance)
				transform.Translate(direction.normalized * m_pController.m_magneticSpeed * Time.deltaTime);
		}
		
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
		// Means within 35 units horizontally and 30 vertically of the camera, not actual render
		// visibility.
		return Mathf.Abs(worldDistance.x) < 35f && Mathf.Abs(worldDistance.y) < 30f;
    }

    void PopPoints()
    {
        GameObject points = (GameObject)Instantiate(m_pointPrefab, transform.position, Quaternion.identity);
        points.transform.parent = transform.parent;
        // Shows m_value, doubled while the player doubles bricks, so m_value 5 gives "+10". The
        // score itself receives m_points, a separate field.
        points.GetComponentInChildren<TextMesh>().text = "+" + m_value * (m_pController.IsDoublingBricks() ? 2 : 1);
    }
}
