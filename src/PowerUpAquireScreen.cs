/*
 * Fills in and shows a panel for an acquired powerup, with a checkpoint label, the translated
 * powerup name and its icon. Awake checks the assigned label and texture, then looks up the HUD,
 * LevelAssembler and SceneController by tag. If any of these is missing, setup stops there and
 * Show does nothing. Show's checkpoint text depends on history mode and on the checkpoint count
 * before the boss fight.
 */
using UnityEngine;

public class PowerUpAquireScreen : MonoBehaviour {
	public Texture2D m_megaJumpIcon;
	public Texture2D m_magnetismIcon;
	public Texture2D m_shieldIcon;
	public Texture2D m_cloakIcon;
	public Texture2D m_spinjitsuIcon;
	public Texture2D m_goldenIcon;
	public VLabel m_aquiredLabel;
	public VLabel m_name;
	public VLabel m_checkpointLabel;
	public VTexture m_texture;
	public VTexture m_powerupBg;
	
	private VWidget m_widget;
	private Hud m_hud;
	private bool m_initialized;
	private LevelAssembler m_levelAssembler;
	private SceneController m_sceneController;
	
	void Awake () {
		if(m_name == null){
		  	Debug.LogError("Powerup label not set");
		  	return;
		  }
		  if(m_texture == null){
		  	Debug.LogError("Powerup Texture not set");
		  	return;
		  }
		  m_widget = GetComponent<VWidget>();
		  if(m_widget == null){
		  	Debug.LogError("VWidget not found on "+gameObject.name);
		  	return;
		  }
		  m_hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<Hud>();
		  if(m_hud == null){
		  	Debug.LogError("HUD not found on " + GameObject.FindGameObjectWithTag("HUD").name);
		  	return;
		  }
		  m_levelAssembler = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelAssembler>();
		  if(m_levelAssembler == null){
		  	Debug.LogError("LevelAssembler not found on " + GameObject.FindGameObjectWithTag("LevelController").name);
		  	return;
		  }
		  m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		  if(m_sceneController == null){
		  	Debug.LogError("SceneController not found on " + GameObject.FindGameObjectWithTag("SceneController").name);
		  	return;
		  }
		  // Reached only when every check and lookup above has succeeded.
		  m_initialized = true;
	}
	
	public void Show(PlayerController.PowerUp powerup, int checkpoint){
		if(!m_initialized){
			return;
		}
		
		// In history mode a checkpoint up to the boss-fight count shows as progress, so 3 with a
		// count of 5 gives "3/5". A later checkpoint shows the bare label, and outside history
		// mode the label is followed by the number alone.
		if((m_sceneController.m_historyMode)&&(checkpoint <= m_levelAssembler.m_checkpointsToBossfight)){
			m_checkpointLabel.text = Locale.Instance.Translate("Checkpoint ")+checkpoint+"/"+m_levelAssembler.m_checkpointsToBossfight;
		}else if(m_sceneController.m_historyMode){
			m_checkpointLabel.text = Locale.Instance.Translate("Checkpoint ");
		}else{
			m_checkpointLabel.text = Locale.Instance.Translate("Checkpoint ")+checkpoint;
		}
		
		m_name.text = Locale.Instance.Translate(m_hud.GetPowerUpName(powerup));
		// These are switched on before the switch because only None turns them off, so a panel
		// reused after None shows them again.
		m_aquiredLabel.active = true;
		m_powerupBg.active = true;
		
		switch(powerup){
		 		// None also clears the icon, which leaves only the name and the checkpoint text.
		 		case PlayerController.PowerUp.None:
		 			m_aquiredLabel.active = false;
		 			m_powerupBg.active = false;
		 			m_texture.texture = null;
		 			break;
		 		case PlayerController.PowerUp.Magnetism:
		 			m_texture.texture = m_magnetismIcon;
		 			break;
		 		case PlayerController.PowerUp.MegaJump:
		 			m_texture.texture = m_megaJumpIcon;
		 			break;
		 		case PlayerController.PowerUp.Shield:
		 			m_texture.texture = m_shieldIcon;
		 			break;
		  		case PlayerController.PowerUp.Cloak:
		 			m_texture.texture = m_cloakIcon;
		  			break;
		  		case PlayerController.PowerUp.Spinjitzu:
		 			m_texture.texture = m_spinjitsuIcon;
					break;
				case PlayerController.PowerUp.GoldenNinja:
		 			m_texture.texture = m_goldenIcon;
					break;
		 
		 }
		
		// The panel becomes visible only after every field is set.
		m_widget.active = true;
	}
	
	public void Hide(){
		m_widget.active = false;
	}
}
