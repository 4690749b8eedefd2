using UnityEngine;

/*
	 * Counts bricks and unleashes power ups when enough bricks are taken by the player
	 */
public class BrickGrabber : MonoBehaviour
{
	public int bricksToPowerUp;
	
	[System.NonSerialized]
	public int m_brickCounter;
	private int m_totalBricks;
	
	private PlayerController m_playerController;
	private SummaryCollector m_summaryCollector;
	private SceneController m_sceneController;
	private Hud m_hud;
	private AudioSource m_sound;
	
	private bool m_initialized;

	void Awake ()
	{		
		m_playerController = GetComponent<PlayerController>();
		
		if (m_playerController == null)
		{
			Debug.LogError ("PlayerController not found on " + gameObject.name);
			return;
		}
		
		m_hud = GameObject.FindGameObjectWithTag ("HUD").GetComponent<Hud>();
		
		if (m_hud == null)
		{
			Debug.LogError ("HUD not found on " + GameObject.FindGameObjectWithTag("HUD").name);
			return;
		}
		
		m_summaryCollector = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SummaryCollector>();
		
		if (m_summaryCollector == null)
		{
			Debug.LogError ("SummaryCollector not found on " + GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		
		m_sceneController = m_summaryCollector.GetComponent<SceneController>();
		
		if (m_sceneController == null)
		{
			Debug.LogError ("SceneController not found in " + m_summaryCollector.gameObject.name);
			return;
		}

		m_sound = gameObject.AddComponent<AudioSource>();

		//set mute control
		this.m_sound.mute = !GameObject.FindGameObjectWithTag ("SceneController").GetComponent<SceneController>().m_sound;


		//We are in the score history mode!
		if (m_sceneController.m_historyMode)
		{
			ImportPoints();
		}
		
		m_initialized = true;
		
	}
	
	void OnTriggerEnter (Collider otherCollider)
	{
		if (!m_initialized)
		{
			return;
		}
		
		if (otherCollider.gameObject.tag == "Brick")
		{
			Brick brick = otherCollider.GetComponent<Brick>();
			
			this.m_sound.clip = brick.m_grabSound;
			this.m_sound.Play();

			// Doubling applies to both counters. Example: a value 3 brick while doubling adds 6.
			m_brickCounter += brick.m_value * (m_playerController.IsDoublingBricks () ? 2 : 1);
			m_totalBricks += brick.m_value * (m_playerController.IsDoublingBricks () ? 2 : 1);
			if (m_brickCounter >= bricksToPowerUp)
			{
				// With a power-up already running, the bar is held one short of full so the next
				// brick triggers it again. Otherwise the overflow carries over: 12 of 10 becomes
				// 2.
				if (m_playerController.IsPowerUpActive())
				{
					m_brickCounter = bricksToPowerUp - 1;
				}
				else
				{
					m_brickCounter -= bricksToPowerUp;
					m_playerController.GetPowerUp();
				}

			}
			else
			{
				m_hud.BarFlare();
			}
		}
		
	}
	
	/*Reset the brick counter (not the power up)*/
	public void Reset()
	{
		m_brickCounter = 0;
	}
	
	//We are in the score history mode!
	//this way, we update the values when ENTERING the history mode.
	public void ExportPoints()
	{
		m_summaryCollector.m_bricksCollected = m_totalBricks;
	}
	
	//We are in the score history mode!
	//this way, we restore the values when leaving the history mode.
	private void ImportPoints()
	{
		m_totalBricks = m_summaryCollector.m_bricksCollected;
	}

	private void Mute(bool mute){
		m_sound.mute = mute;
	}
}
