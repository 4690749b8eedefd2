/*
 * Shows this icon widget only while the broadcast ShowPowerUp value matches its own power-up. It
 * starts hidden.
 */
using UnityEngine;

public partial class PowerShow : MonoBehaviour {
	public PlayerController.PowerUp m_powerUp;

	private VWidget m_widget;
	private bool m_initilized;

	private void Awake(){
		m_widget = GetComponent<VWidget>();
		if(m_widget == null){
			Debug.LogError("VWidget not found on "+gameObject.name);
			return;
		}
		m_widget.active = false;
		m_initilized = true;
	}

	private void ShowPowerUp(PlayerController.PowerUp powerUp){
		if(!m_initilized){
			return;
		}
		// An icon whose value is PowerUpCount acts as a catch-all: it shows for any power-up
		// except None.
		m_widget.active = (powerUp == m_powerUp)
							||((m_powerUp == PlayerController.PowerUp.PowerUpCount)
								&&(powerUp != PlayerController.PowerUp.None));
	}
}
