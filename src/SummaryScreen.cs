/*
 * Shows the end-of-run summary: the selected character's translated name and face, and the
 * counters held by the SummaryCollector on the SceneController object. A key press then leaves for
 * an outro or the main menu.
 */
using UnityEngine;

public class SummaryScreen : MonoBehaviour {
	public VLabel m_bricks;
	public VLabel m_combos;
	public VLabel m_destruction;
	public VLabel m_distance;
	public VLabel m_points;
	public VLabel m_name;
	public VTexture m_face;
	public string[] m_names;
	public Texture2D[] m_faces;

	private SceneController m_sceneController;
	private SummaryCollector m_summaryCollector;

	void Awake () {
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		if(m_sceneController == null){
			Debug.LogError("SceneController not found in "+GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		m_summaryCollector = m_sceneController.GetComponent<SummaryCollector>();
		if(m_summaryCollector == null){
			Debug.LogError("SummaryCollector not found in "+GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		// m_selectedCharacter indexes both m_names and m_faces, so the two arrays must line up and
		// cover every character index.
		m_name.text = Locale.Instance.Translate(m_names[m_sceneController.m_selectedCharacter]);
		m_face.texture =  m_faces[m_sceneController.m_selectedCharacter];
		// Each counter is shown as plain ToString text, without formatting.
		m_bricks.text = m_summaryCollector.m_bricksCollected.ToString();
		m_combos.text = m_summaryCollector.m_combosMade.ToString();
		m_destruction.text = m_summaryCollector.m_destructionPoints.ToString();
		m_distance.text = m_summaryCollector.m_distanceTravelled.ToString();
		m_points.text = m_summaryCollector.m_totalPoints.ToString();
	}
	
	void Update () {
		if(Input.anyKeyDown){
			// The outro is chosen by digiverse mode, and it is only used when m_toOutro is set;
			// otherwise MainMenu loads.
			string outroScene = m_sceneController.m_digiverse ? "OutroDigiverse" : "Outro";
			m_sceneController.LoadScene(m_sceneController.m_toOutro? outroScene : "MainMenu");
		}
	}
}
