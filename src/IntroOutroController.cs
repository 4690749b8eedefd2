/*
 * Plays m_dialog once on the first Update and loads m_nextScene as soon as that dialog ends.
 * StartDialog sets Time.timeScale to zero, and DialogController sets it back to 1 after the last
 * node, so a positive time scale after the start is the sign that the dialog is over.
 */
using UnityEngine;

public class IntroOutroController : MonoBehaviour {
    public string m_dialog;
    public string m_nextScene;
    public Texture2D[] m_ninjas;
    public bool m_reeplaceNinjas;

    private bool m_dialogStarted;
    private DialogController m_dialogController;
    private SceneController	m_sceneController;
    
	void Awake () {
	    m_dialogController = GetComponent<DialogController>();
        m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();

        if (m_reeplaceNinjas)
        {
            // Overwrites portrait slot 2 in the DialogController's own array with the selected
            // character's picture, before any dialog can show it.
            m_dialogController.m_characterPictures[2] = m_ninjas[m_sceneController.m_selectedCharacter];
        }
        m_dialogStarted = false;
	}
	
	// Update is called once per frame
	void Update () {
	    if (!m_dialogStarted)
	    {
	        m_dialogController.StartDialog(m_dialog);
            m_dialogStarted = true;
	    }
        // An empty dialog restores the time scale inside StartDialog, so the next scene loads in
        // that same frame.
        if (m_dialogStarted && Time.timeScale > 0.0f)
        {
            m_sceneController.LoadScene(m_nextScene);
        }
	}
}
