/*
 * On click, asks the tagged SceneController to erase its saved data.
 */
using UnityEngine;

public class DelSaveButton : MonoBehaviour {
	
	void OnClick() {		
		GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().EraseData();
	}
}
