using UnityEngine;

public class PowerShow : MonoBehaviour {
	
    public VTexture m_normalTexture;
    public VTexture m_hoverTexture;

	private VWidget m_widget;
	
	public PlayerController.PowerUp m_powerUp;
	
	private bool m_initilized = false;
	
	void Awake() {
		
		m_widget = GetComponent<VWidget>();
		if(m_widget == null){
			Debug.LogError("VWidget not found on " + gameObject.name);
			return;
		}
		
		// Only the None icon starts visible.
		if(m_powerUp !=  PlayerController.PowerUp.None){
			m_widget.visible = false;
		}
		
		m_initilized = true;
	}
	/* Awake
	 */
	
 
	/*
	 * Powerup show
	 */
	void ShowPowerUp(PlayerController.PowerUp powerUp){
		
		if(!m_initilized){
			return;
		}
		
		// Hud broadcasts ShowPowerUp to every icon; only the icon whose power-up matches stays
		// visible.
		m_widget.visible = powerUp == m_powerUp;
	}

    void OnMouseOver(){
        m_widget.visible = false;
    }
    void OnMouseOut()
    {
        m_widget.visible = true;
    }
}
