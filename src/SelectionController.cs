/*
 * Runs a four-entry character selection. A hidden target transform turns 90 degrees per Next or
 * Previous step, and LateUpdate eases the camera pivot toward it, while the focused animation and
 * the button label follow the index. Select stores the index on the persistent SceneController,
 * logs it, and picks the next scene from that controller's digiverse and history flags. Input
 * comes from the arrow keys, Return or Control, and horizontal mouse swipes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionController : MonoBehaviour {
	const string ANIM_FOCUS = "selection_screen_focus";
	const string ANIM_UNFOCUS = "selection_screen";
	const float SWIPE_DISTANCE = 0.1f;

	public GameObject m_cameraPivot;
	public float m_rotationSpeed;
	public VButton m_selectButton;
	public Animation[] m_charAnimation;
	public AudioClip m_changeCharacter;
	public AudioClip m_selectCharacter;

	SceneController m_sceneController;
	AudioSource m_sound;

	int m_selectedCharacter;
	/// <summary>
	/// Indexed by m_selectedCharacter like m_charAnimation; the strings also serve as Locale keys
	/// for the button label and as the tracking value.
	/// </summary>
	string[] m_names = new string[] {"Zane", "Kai", "Jay", "Cole"};
	Transform m_endTransform;
	bool m_moving;
	Vector3 m_pushPoint;
	string m_toLoad;

	bool m_initialized = false;
	void Awake(){
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		if(m_sceneController == null) {
			Debug.LogError("SceneController not found in " + GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}

		// An empty GameObject serves only as the rotation target. It starts with the pivot's local
		// pose, so nothing moves until a step is taken.
		GameObject go = new GameObject();
		m_endTransform = go.transform;
		m_endTransform.localPosition = m_cameraPivot.transform.localPosition;
		m_endTransform.localRotation = m_cameraPivot.transform.localRotation;
		m_endTransform.localScale = m_cameraPivot.transform.localScale;
		m_moving = false;
		m_selectButton.text = Locale.Instance.Translate("Select") + "\n" + Locale.Instance.Translate(m_names[m_selectedCharacter]);

		m_sound = gameObject.AddComponent<AudioSource>();

		// ClampForever holds each clip on its last frame, so the focused or unfocused pose stays
		// after a crossfade.
		foreach(Animation a in m_charAnimation){
			a[ANIM_FOCUS].wrapMode = WrapMode.ClampForever;
			a[ANIM_UNFOCUS].wrapMode = WrapMode.ClampForever;
		}
		// Index 0 starts focused, since m_selectedCharacter defaults to 0.
		m_charAnimation[0].Play(ANIM_FOCUS);
		m_initialized = true;
	}
	
	void Update () {
		if(!m_initialized)
			return;
		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
			Select();
		if(Input.GetKeyDown(KeyCode.LeftArrow))
			Previous();
		if(Input.GetKeyDown(KeyCode.RightArrow))
			Next();
		// Viewport x runs from 0 to 1, so a swipe must cover more than a tenth of the width; for
		// example, pressing at 0.6 and releasing at 0.4 gives +0.2, which calls Next.
		Vector3 mousePosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		if(Input.GetMouseButtonDown(0))
			m_pushPoint = mousePosition;
		if(Input.GetMouseButtonUp(0))
			if(Mathf.Abs(m_pushPoint.x - mousePosition.x) > SWIPE_DISTANCE)
				if(m_pushPoint.x - mousePosition.x > 0)
					Next();
				else 
					Previous();
		// Select only records the scene name; it is handed to LoadScene here and cleared, so the
		// load is requested once.
		if(!string.IsNullOrEmpty(m_toLoad)){
			m_sceneController.LoadScene(m_toLoad);
			m_toLoad = null;
		}
	}

	void LateUpdate(){
		// Each Lerp call closes a fraction of the remaining angle scaled by frame time. m_moving
		// stays true until the rotations compare equal, and Select is ignored while it is true.
		if(m_endTransform.localRotation != m_cameraPivot.transform.localRotation){
			m_cameraPivot.transform.localRotation = Quaternion.Lerp(m_cameraPivot.transform.localRotation, m_endTransform.localRotation, Time.deltaTime * m_rotationSpeed);
			m_moving = true;
		}
		else
			m_moving = false;
	}

	public void Select(){
		if(m_moving)
			return;
		m_sound.clip = m_selectCharacter;
		m_sound.Play();
		m_sceneController.m_selectedCharacter = m_selectedCharacter;
		LogSelection();
		// In the digiverse, history mode goes to its intro and otherwise straight to its gameplay
		// scene; outside it, the choice is between Intro and DummyIntro.
		if(m_sceneController.m_digiverse)
			if(m_sceneController.m_historyMode)
				m_toLoad = "IntroDigiverse";
			else
				m_toLoad = "GameplayDigiverso";
		else if(m_sceneController.m_historyMode)
			m_toLoad = "Intro";
		else
			m_toLoad = "DummyIntro";
	}
	public void Previous(){
		m_sound.clip = m_changeCharacter;
		m_sound.Play();
		m_charAnimation[m_selectedCharacter].CrossFade(ANIM_UNFOCUS);
		// Wraps below zero to the last index, so 0 becomes 3; the target then turns +90 degrees
		// about up, the reverse of Next.
		m_selectedCharacter--;
		while(m_selectedCharacter < 0)
			m_selectedCharacter += 4;
		m_charAnimation[m_selectedCharacter].CrossFade(ANIM_FOCUS);
		m_endTransform.Rotate(Vector3.up * 90);
		m_selectButton.text = Locale.Instance.Translate("Select") + "\n" + Locale.Instance.Translate(m_names[m_selectedCharacter]);
	}
	public void Next(){
		m_sound.clip = m_changeCharacter;
		m_sound.Play();
		m_charAnimation[m_selectedCharacter].CrossFade(ANIM_UNFOCUS);
		// Wraps past 3 back to 0, and the target turns -90 degrees.
		m_selectedCharacter++;
		while(m_selectedCharacter > 3)
			m_selectedCharacter -= 4;
		m_charAnimation[m_selectedCharacter].CrossFade(ANIM_FOCUS);
		m_endTransform.Rotate(Vector3.up * -90);
		m_selectButton.text = Locale.Instance.Translate("Select") + "\n" + Locale.Instance.Translate(m_names[m_selectedCharacter]);
	}

	public void LogSelection(){
		var track = new System.Collections.Generic.Dictionary<string, string>();
		track.Add("name", m_names[m_selectedCharacter]);
		Tracking.instance.Log("Character Selection", track);
	}
}
