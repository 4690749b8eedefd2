/*
 * At Start, the widget is active only if SceneController.HasEnoughMemory() returns true.
 */
using UnityEngine;

public class MemoryVisible : MonoBehaviour {
	
	void Start() {
		GetComponent<VWidget>().active = GameObject.FindGameObjectWithTag("SceneController")
											.GetComponent<SceneController>().HasEnoughMemory();
	}
}
