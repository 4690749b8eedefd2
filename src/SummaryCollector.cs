/*
 * Holds run summary counters as public fields that SceneController reads and writes to PlayerPrefs
 * per mode; Clear, reached through SceneController.ResetSummary, resets them.
 */
using UnityEngine;

public class SummaryCollector : MonoBehaviour {
	public int m_bricksCollected = 0;
	public int m_combosMade = 0;
	public int m_destructionPoints = 0;
	public int m_distanceTravelled = 0;
	public int m_totalPoints = 0;
	public int m_checkpoints = 0;
	public int m_powerups = 0;
	public int m_character;

	public void Clear(){
		m_bricksCollected = 0;
		m_combosMade = 0;
		m_destructionPoints = 0;
		m_distanceTravelled = 0;
		m_totalPoints = 0;
		m_checkpoints = 0;
		m_powerups = 1;
		m_character = 0;
	}
}
