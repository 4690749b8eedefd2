/*
 * Plays the sibling widget's "default" animation once, then disables itself.
 */
using UnityEngine;

public class AutoPlayDefaultAnimation : MonoBehaviour
{
	private void Update()
	{
		GetComponent<VWidget>().Play("default");
		enabled = false;
	}
}
