/*
 * Keeps the player's score as destruction points plus a curve of distance climbed. While counting
 * is on, Update adds each frame's progress, measured as the player's height in vertical mode or
 * the negated BlockRoot x position otherwise, and it recomputes m_points every frame. Callers
 * pause, resume, store and restore the height, and Export and Import pass the totals through the
 * scene's SummaryCollector.
 */
using UnityEngine;

public class PointCounter : MonoBehaviour 
{
	public float m_climbFactor;
	public float m_climbEasing;
	
	[System.NonSerialized]
	public int m_points;

	PlayerController m_playerController;
	SummaryCollector m_summaryCollector;
	SceneController m_sceneController;
	GameObject m_blockRoot;
	float m_climbedHeight;
	bool m_counting;
	float m_lastHeight;
	int m_destroyedPoints;
	float m_storedHeight;
	
	public int m_combos;
	
	bool m_initialized;
	
	void Awake()
	{
		m_playerController = GetComponent<PlayerController>();
		
		if (m_playerController == null)
		{
			Debug.LogError("PlayerController not found in " + gameObject.name);
			return;
		}
		
		m_blockRoot = GameObject.FindGameObjectWithTag("BlockRoot");
		
		if (m_blockRoot == null)
		{
			Debug.LogError("BlockRoot not found");
			return;
		}
		
		m_summaryCollector = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SummaryCollector>();
		
		if(m_summaryCollector == null)
		{
			Debug.LogError("SummaryCollector not found in " + GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		
		m_sceneController = m_summaryCollector.GetComponent<SceneController>();
		
		if(m_sceneController == null)
		{
			Debug.LogError("SceneController not found in " + m_summaryCollector.gameObject.name);
			return;
		}
		
		m_counting = true;
		
		// In history mode the counter starts from the collector's saved totals; the first Update
		// then recomputes m_points from them.
		if(m_sceneController.m_historyMode)
			ImportPoints();
		
		m_initialized = true;
	}
	
	void Update()
	{
		if(!m_initialized)
			return;
		
		if(m_playerController.m_mode == PlayerController.GameMode.Vertical)
		{
			if(m_counting)
				m_climbedHeight += (transform.position.y - m_lastHeight);
			// The baseline moves even while counting is paused, so resuming adds only movement
			// made after the resume.
			m_lastHeight = transform.position.y;
		}
		else
		{
			if(m_counting)
				m_climbedHeight += (- m_blockRoot.transform.position.x - m_lastHeight);
			m_lastHeight = - m_blockRoot.transform.position.x;
		}
		
		// Example: factor 2, easing 0.5, height 100 and 30 destruction points give 30 + 2 * 10 =
		// 50.
		m_points = (int)(m_destroyedPoints + m_climbFactor * Mathf.Pow(m_climbedHeight, m_climbEasing));
	}
	
	public void StopCounting()
	{
		m_counting = false;
	}
	
	public void StartCounting()
	{
		m_counting = true;
	}
	
	public void StoreHeight()
	{
		m_storedHeight = m_climbedHeight;
	}
	
	public void RestoreHeight()
	{
		m_climbedHeight = m_storedHeight;
	}
	
	/// <summary>
	/// Without this resync, the next Update would count the whole jump from the old baseline as
	/// climbed distance.
	/// </summary>
	public void RefreshPostion()
	{
		if(m_playerController.m_mode == PlayerController.GameMode.Vertical)
			m_lastHeight = transform.position.y;
		else
			m_lastHeight = - m_blockRoot.transform.position.x;
	}
	
	public void AddDestructionPoints(int points)
	{
		m_destroyedPoints += points;
	}
	
	public void ResetDestructionPoints()
	{
		m_destroyedPoints = 0;
	}
	
	public void ResetHeight()
	{
		m_climbedHeight = 0.0f;
		m_storedHeight = 0.0f;
	}
	
	public void AddCombo()
	{
		m_combos++;
	}
	
	public void ResetCombos()
	{
		m_combos = 0;
	}
	
	public void ExportPoints()
	{
		m_summaryCollector.m_totalPoints = m_points;
		m_summaryCollector.m_distanceTravelled = (int)m_climbedHeight;
		m_summaryCollector.m_destructionPoints = m_destroyedPoints;
		m_summaryCollector.m_combosMade = m_combos;
	}
	
	void ImportPoints()
	{
		m_points = m_summaryCollector.m_totalPoints;
		m_climbedHeight = m_summaryCollector.m_distanceTravelled;
		m_destroyedPoints = m_summaryCollector.m_destructionPoints;
		m_combos = m_summaryCollector.m_combosMade;
	}
}
