/*
 * Destroys non-destructible obstacles and objects tagged Grabber that enter this trigger.
 */
using UnityEngine;

public class GoldenNinjaForwardPlane : MonoBehaviour
{
	private void OnTriggerEnter(Collider otherCollider)
	{

		if ((otherCollider.gameObject.tag == "Obstacle" && !otherCollider.GetComponent<Obstacle>().m_isDestructable) || otherCollider.gameObject.tag == "Grabber")
		{
			Destroy (otherCollider.gameObject);
		}
	}
}
