/*
 * Drives the gameplay HUD. ActivatePowerUp plays the two bar effects while Update cycles the
 * power-up icons at m_blinkTime intervals. When the circle bar effect calls back ActivationEnded,
 * the stored callback supplies the chosen power-up, which is broadcast as ShowPowerUp to child
 * widgets such as PowerShow and PowerBgShow and has its translated name shown. The HUD also places
 * the jump arrow and the tutorial finger and shows or hides the acquire screen.
 */
using UnityEngine;

public class Hud : MonoBehaviour {
	
	public delegate PlayerController.PowerUp puCallback();
	public delegate void vCallback();
	
	public GameObject m_blurBar;
	public GameObject m_circleBar;
	public VWidget m_jumpArrow;
	public VWidget m_finger;
	public float m_blinkTime;
	public PowerUpAquireScreen m_aquireScreen;
	public VLabel m_powerUpLabel;
	
	/* Power up names to translate
	 */
	public string m_cloakName;
	public string m_goldenName;
	public string m_magnetismName;
	public string m_megaJumpName;
	public string m_shieldName;
	public string m_spinjitsuName;
	
	public VTexture m_boomTexture;
	public float m_boomTime;
	public VWidget m_lifeCounterWnd;
	public VLabel m_lifeCounter;
	
	
	private VGFX m_blurBarFX;
	private VGFX m_circleBarFX;
	/// <summary>
	/// A non-null m_callback means the icon roulette is running. ActivationEnded and
	/// InterruptPowerUp clear it.
	/// </summary>
	private puCallback m_callback;
	private float m_lastBlink;
	private PlayerController m_playerController;
	private VWidget[] m_icons;
	private int m_activeIcon;
	
	private bool m_initialized = false;
	/*****PRIVATE METHODS*****/
	
	private void Awake() {
		m_blurBarFX = m_blurBar.GetComponent<VGFX>();
		if(m_blurBarFX == null){
			Debug.LogError("VGFX not found on " + m_blurBar.gameObject.name);
			return;
		}
		
		m_circleBarFX = m_circleBar.GetComponent<VGFX>();
		if(m_circleBarFX == null){
			Debug.LogError("VGFX not found on " + m_circleBar.gameObject.name);
			return;
		}
		
		m_playerController = GameObject.FindGameObjectWithTag("Player")
										.GetComponent<PlayerController>();
		if(m_playerController == null){
			Debug.LogError("PlayerController not found in Player");
			return;
		}
		
		// Collect the power up icons, sorted by power up
		Transform icons = transform.Find("HUD_GUI/Root/Power/PowerBar/Icons");
		// Icons are sorted by their PowerShow power-up value, so m_icons[n] is the icon for enum
		// value n. Every child icon therefore needs a PowerShow component.
		m_icons = new VWidget[icons.childCount];
		for(int i = 0; i < icons.childCount; ++i){
			m_icons[i] = icons.GetChild(i).GetComponent<VWidget>();
		}
		System.Array.Sort<VWidget>(m_icons, (x, y) => (int)x.GetComponent<PowerShow>().m_powerUp - (int)y.GetComponent<PowerShow>().m_powerUp);
		
		m_initialized = true;
	}
	
	private void Update() {
		// With m_blinkTime 0.1, the visible icon moves on about every 0.1 seconds until the
		// callback is cleared.
		if(m_callback != null && m_lastBlink + m_blinkTime < Time.time){
			m_icons[m_activeIcon].active = false;
			// The modulo wraps over the player's power-up count, so only the first
			// GetPowerUpsAmount() sorted icons take part in the cycle.
			m_activeIcon = (m_activeIcon + 1) % m_playerController.GetPowerUpsAmount();
			m_icons[m_activeIcon].active = true;
			
			m_lastBlink = Time.time;
		}
	}
	
	/// <summary>
	/// This runs as the completion callback of the circle bar effect set up in ActivatePowerUp.
	/// </summary>
	private void ActivationEnded() {
		// If InterruptPowerUp cleared the callback first, every power-up display is hidden, and
		// the label is left unchanged.
		if(m_callback == null){
			BroadcastMessage("ShowPowerUp", PlayerController.PowerUp.None);
			return;
		}
		
		PlayerController.PowerUp powerUp = m_callback();
		// The callback is cleared before broadcasting, which stops the icon cycling in Update.
		m_callback = null;
		
		BroadcastMessage("ShowPowerUp", powerUp);
		m_powerUpLabel.text = Locale.Instance.Translate(GetPowerUpName(powerUp));
	}
	
	/*****PUBLIC METHODS*****/
	
	public void ActivatePowerUp(puCallback callback) {
		if(!m_initialized){
			return;
		}
		
		m_callback = callback;
		// The blur bar has no completion callback. Only the circle bar effect ends the activation.
		m_blurBarFX.Activate(null);
		m_circleBarFX.Activate(ActivationEnded);
	}
	
	public void HidePowerUps() {
		BroadcastMessage("ShowPowerUp", PlayerController.PowerUp.None);
	}
	
	public void RefreshJumpArrow(Vector2 position, float angle, float power, bool visible) {
		m_jumpArrow.active = visible;
		m_jumpArrow.rotation = angle;
		m_jumpArrow.screenLocation.x = position.x;
		// Unity screen positions count y from the bottom, so y is flipped against Screen.height
		// before it is stored in screenLocation.
		m_jumpArrow.screenLocation.y = Screen.height - position.y;
		// The power sets the opacity: for example, a power of 25 gives alpha 0.5.
		m_jumpArrow.alpha = power / 50f;
		
		m_jumpArrow.SetDirty();
	}
	
	public void ShowFinger(Vector2 position) {
		m_finger.visible = true;
		
		// The position is in viewport units (0 to 1) and is turned into pixels before the same y
		// flip.
		Vector2 screenPosition = Camera.main.ViewportToScreenPoint(position);
		m_finger.screenLocation.x = screenPosition.x;
		m_finger.screenLocation.y = Screen.height - screenPosition.y;
		
		m_finger.SetDirty();
	}
	
	public void HideFinger() {
		m_finger.visible = false;
	}
	
	public void ShowAquireScreen(PlayerController.PowerUp powerup) {
		m_aquireScreen.Show(powerup, m_playerController.m_lastReachedCheckpoint);
	}
	
	public void HideAquireScreen() {
		m_aquireScreen.Hide();
	}
	
	public string GetPowerUpName(PlayerController.PowerUp powerup) {
		// None maps to an empty string. Any value without a case, such as PowerUpCount, returns
		// "invalid".
		switch(powerup){
		case PlayerController.PowerUp.None:
			return string.Empty;
		case PlayerController.PowerUp.Cloak:
			return m_cloakName;
		case PlayerController.PowerUp.GoldenNinja:
			return m_goldenName;
		case PlayerController.PowerUp.Magnetism:
			return m_magnetismName;
		case PlayerController.PowerUp.MegaJump:
			return m_megaJumpName;
		case PlayerController.PowerUp.Shield:
			return m_shieldName;
		case PlayerController.PowerUp.Spinjitzu:
			return m_spinjitsuName;
		default:
			return "invalid";
		}
	}
	
	public void BarFlare() {
		m_blurBarFX.Activate(null);
	}
	
	public void InterruptPowerUp() {
		// Clearing the callback stops the icon cycling, and ActivationEnded will then broadcast
		// None.
		m_callback = null;
	}
}
