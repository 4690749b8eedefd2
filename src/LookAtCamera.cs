/*
 * Turns the object each frame to face the main camera, if one exists.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	private void Update () {
		if(Camera.main != null)
			transform.LookAt(Camera.main.transform.position);
	}
}
