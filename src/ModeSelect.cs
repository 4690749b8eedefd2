/*
 * On click, stores this button's story or endless mode and the world flag on the SceneController,
 * then prepares the summary for that mode and logs the choice. In story mode, each world, the
 * digiverse or the real world, has its own boss-defeated flag and last checkpoint. After that
 * world's boss is beaten, a new run resets and saves the summary. Otherwise the saved summary is
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeSelect : MonoBehaviour {
	
	public bool m_historyMode;
	public bool m_digiverse;
	
	
	private SceneController m_sceneController;
	
	
	void Awake() {
		// This cached reference is used for the boss and checkpoint fields. The other calls look
		// up the SceneController again.
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController")
									  .GetComponent<SceneController>();
	}
	/* Awake
	 */
	
	void OnClick() {
		// The mode flags are written to the SceneController before any summary reset, load or save
		// runs.
		GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_historyMode = m_historyMode;
		GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().m_digiverse = m_digiverse;
		
		if(m_historyMode && m_digiverse) // Si es digiverso
		{
			// Resetting the summary, zeroing the checkpoint and clearing the flag come before the
			// save, so the stored digiverse summary starts from scratch.
			if(m_sceneController.m_bossDefeatedDigi) // Empezar de 0 y quitar bool si ha sido derrotado el boss
			{
			  GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().ResetSummary();
			  m_sceneController.m_lastCheckpointReachedDigi = 0;
			  m_sceneController.m_bossDefeatedDigi = false;
				
			  GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().SaveSummaryDigiverse();
		    }else // Mantener el progreso
		    {
				GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().LoadSummaryDigiverse();
		    }
		}
		else if(m_historyMode && !m_digiverse) // Si es mundo real
		{	
		
				
			// This is the same reset-or-resume rule as the digiverse branch, using the real-world
			// fields and the overworld save.
			if(m_sceneController.m_bossDefeated) // Empezar de 0 y quitar bool si ha sido derrotado el boss
			{
			  GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().ResetSummary();
			  m_sceneController.m_lastCheckpointReached = 0;
			  m_sceneController.m_bossDefeated = false;
		
			  GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().SaveSummaryOverworld();
		    }else // Mantener el progreso
			{
				GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().LoadSummaryOverworld();
			}
		}
		else // Modo infinito
		{
		    // Endless mode always starts from a reset summary and saves nothing.
		    GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>().ResetSummary();
		}
		
		LogSelection();
	}
	/* OnClick
	 */
	
	public void LogSelection(){			
		Dictionary<string, string> dict = new Dictionary<string, string>();	

		// Only story or endless is logged. Which world was chosen is not recorded.
		dict.Add("mode", m_historyMode ? "story" : "infinite");
		Tracking.instance.Log("Mode Selection", dict);
	}
}
