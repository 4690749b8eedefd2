/*
 * Drives the player as a state machine. Update runs the per-frame handler for m_currentState.
 * ChangeState first ends the current state with EndState(false) and then enters the new one
 * through NextState, while end handlers called with autoNext true chain into a follow-up state.
 * OnTriggerEnter starts most transitions from collisions: deaths, platform and spring jumps,
 * checkpoints and grabs. In vertical mode the player moves between two wall X limits; in the other
 * modes the player stays near x 0 and m_blocksRoot is translated left to scroll the level.
 * Power-ups are countdown timers ticked in Update, and checkpoints export scores, generate the
 * next level and gradually unlock more power-up slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Only clip names handed to the animation controller, and several share a clip: IDLE, STAND
	/// and WAIT all play "idle", and JUMP and MJUMP both play "jump".
	/// </summary>
	private const string JUMP_ANIM = "jump";
	private const string GRAB_ANIM = "grab";
	private const string IDLE_ANIM = "idle";
	private const string CLIMB_ANIM = "climb";
	private const string ATTACK_ANIM = "airattack";
	private const string DIE_ANIM = "die";
	private const string PJUMP_ANIM = "platform";
	private const string STAND_ANIM = "idle";
	private const string CHARGE_ANIM = "prejump";
	private const string WAIT_ANIM = "idle";
	private const string SLIDE_ANIM = "slide";
	private const string MJUMP_ANIM = "jump";
	private const string RUN_ANIM = "run";
	private const string HJUMP_ANIM = "run_jump";
	private const string HATTACK_ANIM = "run_attack";
	private const string HJATTACK_ANIM = "run_airattack";
	private const string HSLIDE_ANIM = "run_slide";
	private const string HDIE_ANIM = "run_death_crash_2";
	private const string HDIEFALL_ANIM = "run_death_crash_1";
	
	private const string SLOWRUN_ANIM = "run_trap_old";		// A slow ninja animation made for other scenes
	private const string HWAIT_ANIM = "idle_left";			// A waiting animation made for other scenes
	private const string TECH_ANIM = "techblade";			// An animation performed in the cinematic boss

	/// <summary>
	/// Used only by ExitCheckpoint, which places the vertical exit jump 20 plus this many units
	/// above the current height.
	/// </summary>
	private const float NEW_LEVEL_JUMP_HEIGHT = 10f;
	/// <summary>
	/// A viewport y of 0 is the bottom edge of the screen, so -0.23 means 23% of the screen height
	/// below it. Update kills the player past this line, and the vertical Dying handler ends its
	/// fall here.
	/// </summary>
	private const float OFF_CAMERA_DIE = -0.23f;

	/// <summary>
	/// Per-second gains for the editor and web player pad-style aiming in StandCharge. The touch
	/// input is scaled by these and by Time.deltaTime before being added to the magnitude or to the
	/// angle in degrees.
	/// </summary>
	private const float SLING_ARROW_MAG_FORCE = 0.2f;
	private const float SLING_ARROW_ANG_FORCE = 50f;

	/// <summary>
	/// Shared by Jumping and Attacking as the duration of the linear lerp from m_origin to
	/// m_destination.
	/// </summary>
	public float m_jumpTime;									// The time the jump (vertical) will last (seconds)
	public float m_maxJumpUpDistance;							// The maximum height the player will be able to jump for vertical movement
	/// <summary>
	/// Acts as the downward bound in Jump and Attack. destY is clamped to [top - this, top +
	/// m_maxJumpUpDistance], where top is position.y plus half the collider height. For example, y
	/// 4, collider height 2, down 3 and up 6 give a range of [2, 11].
	/// </summary>
	public float m_maxJumpDownDistance;							// The maximum height the player will be able to jump for vertical movement
	public float m_horizontalJumpTime;							// The time the jump (horizontal) will last (seconds)
	public float m_horizontalJumpHeight;						// The maximum height the player will be able to jump for horizontal movement
	public float m_horizontalJumpRollTime;						// The time the roll animation will last (seconds) for horizontal movement
	public float m_horizontalAttackTime;						// The time the attack will last (seconds)
	public float m_horizontalAttackSpeed;						// The bricks speed during the attack
	public float m_climbSpeed;									// The vertical speed the player climbing
	public float m_slideSpeed;									// The vertical speed the player sliding
	public float m_horizontalSlideTime;							// The time sliding (horizontal) will last (seconds)
	public float m_invincibilityTime;							// The time the player will be invincible after an attack
	public float m_jumpToPlatformTime;							// The time the player will take to jump to a falling platform (seconds)
	public float m_jumpToPlatformHeight;						// The maximum height the player will reach before going down
	public float m_maxPlatformAngle;							// The max angle the player can aim while standing on a falling platform
	public float m_platformJumpForceFactor;						// The amount of force preserved while jumping from the platform
	public float m_platformMaxJumpForce;						// The maximum amount of force properly transmitted to the player
	public float m_platformMinJumpForce;						// The minimum amount of force properly transmitted to the player
	public float m_megaJumpTime;								// The time the player will spend going up after the PowerUp (seconds)
	public float m_megaJumpSpeed;								// The vertical speed the player will travel while the PowerUp is active (seconds)
	public float m_steerForce;									// The horizontal force by which the player steers around the level during a MegaJump
	public float m_magnetismTime;								// The bonus time the magnetism powerUp will take
	public float m_magneticDistance;							// The distance to which LegoBricks will be attached
	public float m_magneticSpeed;								// The speed LegoBricks move towards us
	public float m_cloakTime;									// The bonus time the cloak powerUp will take
	public float m_spinjitsuTime;								// The bonus time the spinjitsu powerUp will take
	public int m_dualKillPoints;								// The amount of bonus point a while spinning killing two enemies
	public int m_multiKillPoints;								// The amount of bonus point a while spinning killing more than two enemies
	public int m_survivalLife;									// The amount of lives player will have at start of playing (SURVIVAL mode only)
	public int m_checkpointsPerPowerup;							// The amount of checkpoints player have to past to unlock new powerUps (hystory mode only)
	public float m_runSpeed;									// The horizontal speed the player will travel during levels
	public float m_grabbingTime;								// The time the grab animation will last
	public float m_grabbingPeriod;								// The vertical oscilation period the player will make after being grabbed
	public float m_grabbingAmplitude;							// The amplitude the vertical oscilation the player will make after being grabbed
	public GameObject m_goldenNinjaPrefab;						// The golden ninja prefab
	public string[] m_cheatNames;								// A list of names that will be mapped into PlayerController.Cheat enum

	/// <summary>
	/// Recomputed by RefreshSide from the sign of x. Vertical jumps and attacks aim at the opposite
	/// wall's limit, and StandCharge and StandJump mirror their direction by this side.
	/// </summary>
	[NonSerialized]
	public Side m_side;											// The direction the player is going towards (always is the opposite side from where (s)he is comming from)
	[NonSerialized]
	public Vector2 m_steer;										// The direction the player is steering (not neccersarily normalized)
	[NonSerialized]
	public GameMode m_mode;										// Current Gameplay Mode

	private LevelAssembler m_levelAssembler;					// A reference to the common GameObject container where levels are added, asked and disposed
	private GameObject m_cameraRail;							// A reference to the camera GameObject, expected to be parented with the player
	private InputHandler m_inputHandler;						// A reference to the input intepretation mangament comming from the player
	private AnimationController m_animation;					// A reference to the animation controller for the player, expected to be parented with the player
	private PointCounter m_pointCounter;						// A reference to the point counter component, expected to be in the player
	private BrickGrabber m_brickGrabber;						// A reference to the brick grabber manager component, expected to be in the player
	private Hud m_hud;											// A reference to the HUD component, expected to be in the player
	/// <summary>
	/// Both limits are computed in Start from the wall collider, and m_leftX is always the negation
	/// of m_rightX.
	/// </summary>
	private float m_leftX;										// The max Player X position looking towards left 
	private float m_rightX;										// The max Player X position looking towards right
	private GameObject m_leftWall;								// A reference to the camera's left wall GameObject, expected to be parented with the player
	private GameObject m_rightWall;								// A reference to the camera's right wall GameObject, expected to be parented with the player
	private Vector3 m_initialPosition;							// The player position at scene begining
	private CharacterSelector m_characterSelector;				// A reference to the character selector wich eventually will perform all changes to the player character skin and stats
	private PlayerFX m_playerFX;								// A reference to the player's VFX controller
	private GameObject m_blocksRoot;							// A reference to the level container gameobject (from which every block and brick is parented)
	private GameplayBlock m_lastCheckpoint;						// A reference to the last reached checkpoint GameplayBlock
	private CameraControl m_cameraControl;						// A reference to the player camera controller in the camera rig
	private Animation m_hAttackPlaneAnimation;					// A reference to the horizontal attack plane animation component
	private Animation m_lAttackPlaneAnimation;					// A reference to the left attack plane animation component
	private Animation m_rAttackPlaneAnimation;					// A reference to the right attack plane animation component
	private GameObject m_goldenNinja;							// A reference to the golden ninja power up
	private GameObject m_modelNode;								// A reference to the running ninja model for animation use
	private GameObject m_spinjitsuNode;							// A reference to the spinjitsu ninja model for animation use
	private CinematicBoss m_cinematicBoss;						// A reference to the spawned boss cinematic entity
	private SceneController m_sceneController;					// A reference to the SceneController component
	private MusicController m_musicController;					// A reference to the MusicController component
	private PlayerSFX m_playerSfx;								// A reference to the PlayerSFX component
	private SummaryCollector m_summary;							// A reference to the SummaryCollector component

	/// <summary>
	/// When set, Shield grants two hits instead of one, and EndShield(false) removes one hit per
	/// call.
	/// </summary>
	private bool m_doubleShield;								// Determines the amount of shield up actions needed to degrade the shield
	private bool m_longerMegaJump;								// Apply a longer Mega Jump duration time
	private bool m_longerSpinjitsu;								// Apply a longer Spinjitsu duration time
	private bool m_longerCloacking;								// Apply a longer Cloaker duration time
	private bool m_moreBricks;									// Determines if brick points value needs to be doubled
	private bool m_attacking;									// Flags the palyer as attacking (besides current state)
	/// <summary>
	/// Ordering of PowerUp values by slot. Slot 0 is None, and slots 1 through m_maxPowerUp are the
	/// unlocked ones that ActivatePowerUp draws from. UnlockByCheat reorders entries so that an
	/// unlocked power-up lands inside that range.
	/// </summary>
	private int[] m_powerups = new int[] { 0, 1, 2, 3, 4, 5, 6 };

	/// <summary>
	/// The numeric order matters. ActivatePowerUp compares against MegaJump with '&gt;', and
	/// PowerUpCount (7) bounds m_maxPowerUp in IncrementAvailablePowerups.
	/// </summary>
	public enum PowerUp
	{
		None, Magnetism, Shield, Cloak, MegaJump, Spinjitzu, GoldenNinja, PowerUpCount
	}

	public enum Side
	{
		Center, Left, Right
	}
	/// <summary>
	/// Each value needs a case in Update, EndState and NextState; a missing case only logs a
	/// warning and the state then does nothing.
	/// </summary>
	public enum State
	{
		Jumping, Idle,
		Standing, StandCharging, StandJumping,
		Attacking,
		Dropping,
		Climbing,
		Sliding,
		Dying,
		JumpingToPlatform,
		EnteringCheckpoint, WaitingCheckpoint, ExitingCheckpoint,
		MegaJumping,
		Running, HorizontalJumping, HorizontalJumpingRoll, RunAttacking, HorizontalJumpAttacking, HorizontalSliding, Grabbed,
		EnteringBossCheckpoint, CinematicBossEntrance, CinematicBoom, CinematicBossEscape,
		Stopping,
		JumpingAfterMegaJump
	}
	public enum Cheat
	{
		DoubleShield, LongerMegaJump, LongerCloaking, LongerSpinjitsu, DoubleBricks, UnlockMegaJump, UnlockSpinjitsu, UnlockCloacking, UnlockMagnetism, UnlockGoldenNinja
	}
	public enum GameMode
	{
		Vertical, Horizontal, Boss
	}

	/// <summary>
	/// Reads through m_lastCheckpoint, so it can only be used after a checkpoint trigger or
	/// SetCheckpoint has assigned one.
	/// </summary>
	public int m_lastReachedCheckpoint													// Last Reached Checkpoints GameObject based number
	{
		get { return m_lastCheckpoint.m_checkpointNbr; }
	}

	private void RefreshSide()
	{
		// Only an exact 0 gives Center. For example, x -2.5 gives Left and x 0.01 gives Right.
		m_side = transform.position.x == 0 ? Side.Center : (transform.position.x < 0 ? Side.Left : Side.Right);
	}

	/// <summary>
	/// Dispatches on the other object's tag. Each case either ignores the hit or switches state
	/// through ChangeState, so the current state's end handler always runs first.
	/// </summary>
	private void OnTriggerEnter(Collider otherCollider)
	{
		GameObject other = otherCollider.gameObject;
		StateArgument triggerArg;
		triggerArg = new StateArgument();

		switch (other.tag)
		{
		case "Obstacle":
			// Invincibility, cloak or spin skips the whole case, including the oily-slide check
			// below.
			if (m_invincible || IsCloaked() || IsSpinning()) return;
			Obstacle obs = other.GetComponent<Obstacle>();
			// Harm applies unless the player is attacking a destructible obstacle. A shield soaks
			// the hit in place of death; an attacked destructible obstacle causes no damage.
			if (!m_attacking || !obs.m_isDestructable)
			{
				if (obs.m_doesHarm)
				{
					if (m_shield > 0)
					{
						m_playerSfx.Play(PlayerSFX.SFX.ShieldDestroyed);
						EndShield();
					}
					else
					{
						if (obs.m_isElectric)
						{
							m_playerSfx.Play(PlayerSFX.SFX.ElectricDeath);
						}
						ChangeState(State.Dying);
					}
				}
			}
			// An oily obstacle forces sliding even when it did no harm, but not if the hit above
			// has just started dying.
			if (obs.m_isOily && m_currentState != State.Dying)
			{
				ChangeState(State.Sliding);
			}
			break;
		// Boss contact has no destructible check: any contact while not attacking costs one shield
		// hit or a life.
		case "Boss":
			if (m_invincible || IsCloaked() || IsSpinning()) return;
			if (!m_attacking)
			{
				if (m_shield > 0)
				{
					EndShield();
				}
				else
				{
					ChangeState(State.Dying);
				}
				
			}
			break;
		case "HNindroid":
			if (m_invincible || IsCloaked() || IsSpinning()) return;
			if (!m_attacking)
			{
				if (m_shield > 0)
				{
					EndShield();
				}
				else
				{
					ChangeState(State.Dying);
				}
			}
			break;
		case "Platform":
			// Skipped while already in a platform arc, standing or mega jumping, so repeated
			// trigger contacts do not restart the jump. StandPlatform is stored as the callback
			// that runs on landing.
			if (m_currentState != State.JumpingToPlatform && m_currentState != State.Standing && m_currentState != State.MegaJumping)
			{
				m_lastPlatform = other.GetComponent<Platform>();
				triggerArg.vector3Arg = m_lastPlatform.m_jumpPoint.position;
				triggerArg.stateFncArg = StandPlatform;
				triggerArg.floatArg = 0f;
				
				ChangeState(State.JumpingToPlatform, triggerArg);
			} break;
		case "Spring":
			// Unlike platforms, a spring can be entered while standing. floatArg carries the
			// spring's jump distance, which becomes m_nextStateData and is added to the height in
			// JumpSpring after landing.
			if (m_currentState != State.JumpingToPlatform && m_currentState != State.MegaJumping)
			{
				m_lastSpring = other.GetComponent<Spring>();
				triggerArg.vector3Arg = m_lastSpring.m_jumpPoint.position;
				triggerArg.stateFncArg = JumpSpring;
				triggerArg.floatArg = m_lastSpring.m_jumpDistance;

				ChangeState(State.JumpingToPlatform, triggerArg);
			} break;
		case "WallCollider":
			// Only the stand jump from a platform reacts to walls. A player on the Left side is
			// flying right, so only a wall named starting with "Right" stops them; they are
			// snapped to that side's X limit and made Idle.
			if (m_currentState == State.StandJumping)
			{
				if (other.gameObject.name.StartsWith(m_side == Side.Left ? "Right" : "Left"))
				{
					transform.position = new Vector3(m_side == Side.Left ? m_rightX : m_leftX, transform.position.y, transform.position.z);
					ChangeState(State.Idle);
				}
			} break;
		case "CheckpointEntry":
			// The checkpoint block is the trigger's parent. Its seed is stored on the assembler
			// before the state change so that later regeneration can reuse it.
			m_lastCheckpoint = otherCollider.transform.parent.GetComponent<GameplayBlock>();
			m_levelAssembler.m_lastSeed = m_lastCheckpoint.seed;
			Debug.Log ("Last Seed: " + m_levelAssembler.m_lastSeed);
			
			if (m_mode == GameMode.Vertical)
			{
				// The vertical target is a world position used for the arc. The horizontal target
				// is the block's local position, which EnteringCheckpoint compares against the
				// scrolled distance -m_blocksRoot.x.
				triggerArg.vector3Arg = otherCollider.gameObject.transform.position;
				m_lastCheckpoint.OpenDoor(GameplayBlock.Direction.Down);
			}
			else
			{
				triggerArg.vector3Arg = otherCollider.gameObject.transform.parent.localPosition;
				m_lastCheckpoint.OpenDoor (GameplayBlock.Direction.Left);
			}
			ChangeState(PlayerController.State.EnteringCheckpoint, triggerArg);
			break;
		case "BossCheckpointEntry":
			m_lastCheckpoint = otherCollider.transform.parent.GetComponent<GameplayBlock>();
			m_levelAssembler.m_lastSeed = m_lastCheckpoint.seed;
			Debug.Log ("Last Seed: " + m_levelAssembler.m_lastSeed);
			
			if (m_mode == GameMode.Vertical)
			{
				// Vertical boss entries aim at the block's "CinematicPoint" child instead of the
				// trigger itself.
				triggerArg.vector3Arg = otherCollider.gameObject.transform.parent.Find("CinematicPoint").position;
				m_lastCheckpoint.OpenDoor(GameplayBlock.Direction.Down);
			}
			else
			{
				triggerArg.vector3Arg = otherCollider.gameObject.transform.parent.localPosition;
				m_lastCheckpoint.OpenDoor (GameplayBlock.Direction.Left);
			}
			ChangeState(PlayerController.State.EnteringBossCheckpoint, triggerArg);
			break;
		case "Grabber":
			if (m_currentState != State.Dying && !IsCloaked() && !IsSpinning())
			{
				// Subtracting the block root's x turns the grabbing point into a scroll distance.
				// Grabbed later sets the root to -destination.x, which moves a grabbing point that
				// is carried by the root to world x 0, where the player stands.
				triggerArg.vector3Arg = otherCollider.GetComponent<Grabber>().m_grabbingPoint.position - Vector3.right * m_blocksRoot.transform.position.x;
				ChangeState(State.Grabbed, triggerArg);
			} break;
		}
	}

	/// <summary>
	/// Each lookup logs an error and returns early. m_initialized stays false in that case, so
	/// Start, Update and every state entry method become no-ops.
	/// </summary>
	private void Awake()
	{
		// Use the character's selector to setup everything we need to display the selected character in game
		GetComponent<CharacterSelector>().Setup();

		// We look in the scene for some game objects and behaviours making references to some and instantiating others as needed
		m_levelAssembler = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelAssembler>();
		if (m_levelAssembler == null)
		{
			Debug.LogError("LevelAssembler not found");
			return;
		}
		m_cameraRail = GameObject.FindGameObjectWithTag("CameraRail");
		if (m_cameraRail == null)
		{
			Debug.LogError("CameraRail not found");
			return;
		}
		m_inputHandler = GetComponent<InputHandler>();
		if (m_inputHandler == null)
		{
			Debug.LogError("InputHandler not found");
			return;
		}
		m_animation = GetComponent<AnimationController>();
		if (m_animation == null)
		{
			Debug.LogError("AnimationController not found");
			return;
		}
		m_leftWall = m_cameraRail.transform.Find("LeftWallCollider").gameObject;
		if (m_leftWall == null)
		{
			Debug.LogError("LeftWallCollider not found");
			return;
		}
		m_rightWall = m_cameraRail.transform.Find("RightWallCollider").gameObject;
		if (m_rightWall == null)
		{
			Debug.LogError("RightWallCollider not found");
			return;
		}
		m_pointCounter = GetComponent<PointCounter>();
		if (m_pointCounter == null)
		{
			Debug.LogError("PointCounter not found");
			return;
		}
		m_brickGrabber = GetComponent<BrickGrabber>();
		if (m_brickGrabber == null)
		{
			Debug.LogError("BrickGrabber not found");
			return;
		}
		m_hud = GameObject.FindGameObjectWithTag("HUD").GetComponent<Hud>();
		if (m_hud == null)
		{
			Debug.LogError("Hud not found on HUD");
			return;
		}
		m_characterSelector = GetComponent<CharacterSelector>();
		if (m_characterSelector == null)
		{
			Debug.LogError("CharacterSelector not found");
			return;
		}
		m_playerFX = GetComponent<PlayerFX>();
		if (m_playerFX == null)
		{
			Debug.LogError("PlayerFX not found");
			return;
		}
		m_blocksRoot = GameObject.FindGameObjectWithTag("BlockRoot");
		if (m_blocksRoot == null)
		{
			Debug.LogError("BlockRoot not found");
			return;
		}
		m_cameraControl = m_cameraRail.GetComponent<CameraControl>();
		if (m_cameraControl == null)
		{
			Debug.LogError("CameraControl not found on " + m_cameraRail.gameObject.name);
			return;
		}
		m_hAttackPlaneAnimation = transform.Find("HorizontalAttackPlane").GetComponent<Animation>();
		if (m_hAttackPlaneAnimation == null)
		{
			Debug.LogError("Animation not found on HorizontalAttackPlane");
			return;
		}
		m_lAttackPlaneAnimation = transform.Find("LeftAttackPlane").GetComponent<Animation>();
		if (m_lAttackPlaneAnimation == null)
		{
			Debug.LogError("Animation not found on LeftAttackPlane");
			return;
		}
		m_rAttackPlaneAnimation = transform.Find("RightAttackPlane").GetComponent<Animation>();
		if (m_rAttackPlaneAnimation == null)
		{
			Debug.LogError("Animation not found on RightlAttackPlane");
			return;
		}
		m_spinjitsuNode = transform.Find("Spinjitsu").gameObject;
		if (m_spinjitsuNode == null)
		{
			Debug.LogError("Spinjitsu not found");
			return;
		}
		m_sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
		if (m_sceneController == null)
		{
			Debug.LogError("SceneController not found in " + GameObject.FindGameObjectWithTag("SceneController").name);
			return;
		}
		m_musicController = m_sceneController.GetComponent<MusicController>();
		if (m_musicController == null)
		{
			Debug.LogError("MusicController not found in " + m_sceneController.gameObject.name);
			return;
		}
		m_playerSfx = GetComponent<PlayerSFX>();
		if (m_playerSfx == null)
		{
			Debug.LogError("PlayerSFX not found");
			return;
		}
		m_summary = m_sceneController.GetComponent<SummaryCollector>();
		if (m_summary == null)
		{
			Debug.LogError("SummaryCollector not found");
			return;
		}

		// Initial configurations based on mode
		m_hud.m_lifeCounterWnd.active = !m_sceneController.m_historyMode;

		// More secondary precalls
		m_spinjitsuNode.SetActive(false);
		m_playerFX.GetSpine();
		m_remainingCheckpointsForPowerup = m_checkpointsPerPowerup;

		// History mode restores the unlocked slot count from the summary when it is above 1.
		// Otherwise only slot 1 is available, which is Magnetism in the default ordering.
		if (m_summary.m_powerups > 1 && m_sceneController.m_historyMode) m_maxPowerUp = m_summary.m_powerups;
		else m_maxPowerUp = 1;

		m_sceneController.m_activePowerUp = PowerUp.None;
		m_remainingLives = m_survivalLife;
		m_invincible = false;
		m_cameraFollow = true;
		m_initialized = true;
	}

	/// <summary>
	/// Depends on Awake having finished all its lookups; otherwise it leaves the player
	/// uninitialised for good.
	/// </summary>
	private void Start()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_initialized = false;

		m_animation.ReGetAnimator();

		// Compute limit X positions looking towards both sides based off camera wall and player collider sizes
		GameObject wall = GameObject.FindGameObjectsWithTag("WallCollider")[0];
		m_rightX = Mathf.Abs(wall.transform.position.x) - (wall.collider as BoxCollider).size.x / 2 - (collider as BoxCollider).size.x / 2;
		m_leftX = -1 * m_rightX;

		m_initialized = true;
		// Moves the player 5 units forward on z. The horizontal handlers later reset position to
		// Vector3.forward * 5, which keeps the same depth.
		transform.Translate(Vector3.forward * 5);
		m_initialPosition = transform.position;				// This would be always the same, but the same does not happen with other scenes
		// Marking the start as a death makes the first WaitCheckpoint show the acquire screen with
		// no power-up and skip the unlock counter.
		m_died = true;
		NextState(State.WaitingCheckpoint);
		if (m_sceneController.m_digiverse || m_levelAssembler.InBossFight())
		{
			m_characterSelector.SetTechBlade();
			has_techBalde = true;
		}
	}

	private void Update()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Refreshed every frame, before the state handler, so the HUD shows the lives left at the
		// start of the frame.
		m_hud.m_lifeCounter.text = m_remainingLives.ToString();

		RefreshCameraRail();

		switch (m_currentState)
		{
		case State.Idle:
			break;
		case State.Jumping:
			Jumping();
			break;
		case State.JumpingAfterMegaJump:
			Jumping();
			break;
		case State.Climbing:
			Climbing();
			break;
		case State.Attacking:
			Attacking();
			break;
		case State.Sliding:
			Sliding();
			break;
		case State.Dying:
			Dying();
			break;
		case State.JumpingToPlatform:
			JumpingToPlatform();
			break;
		case State.Standing:
			Standing();
			break;
		case State.StandJumping:
			StandJumping();
			break;
		case State.StandCharging:
			break;
		case State.EnteringCheckpoint:
			EnteringCheckpoint();
			break;
		case State.WaitingCheckpoint:
			WaitingCheckpoint();
			break;
		case State.ExitingCheckpoint:
			ExitingCheckpoint();
			break;
		case State.MegaJumping:
			MegaJumping();
			break;
		case State.Running:
			Running();
			break;
		case State.HorizontalJumping:
			HorizontalJumping();
			break;
		case State.HorizontalJumpingRoll:
			HorizontalJumpRolling();
			break;
		case State.RunAttacking:
			RunAttacking();
			break;
		case State.HorizontalJumpAttacking:
			HorizontalJumpAttacking();
			break;
		case State.HorizontalSliding:
			HorizontalSliding();
			break;
		case State.Grabbed:
			Grabbed();
			break;
		case State.EnteringBossCheckpoint:
			EnteringBossCheckpoint();
			break;
		case State.CinematicBossEntrance:
			CinematicBossEntering();
			break;
		case State.CinematicBoom:
			CinematicBooming();
			break;
		case State.CinematicBossEscape:
			CinematicBossEscaping();
			break;
		case State.Stopping:
			Stopping();
			break;
		default:
			Debug.LogWarning("Player state " + m_currentState.ToString() + " not handled yet.");
			break;
		}

		// Each timer ticks only while positive and calls its End method once on crossing zero.
		// Setting a timer to 0 elsewhere, as RestartAtDie does, stops it without running the End
		// method.
		if (m_magRemainingTime > 0)
		{
			m_magRemainingTime -= Time.deltaTime;
			if (m_magRemainingTime <= 0)
				EndMagnetism();
		}
		if (m_cloakRemainingTime > 0)
		{
			m_cloakRemainingTime -= Time.deltaTime;
			if (m_cloakRemainingTime <= 0)
				EndCloak();
		}
		if (m_spinjitsuRemainingTime > 0)
		{
			m_spinjitsuRemainingTime -= Time.deltaTime;
			if (m_spinjitsuRemainingTime <= 0)
				EndSpinjitsu();
		}
		// Runs after the state handler. During a vertical death the handler's identical check has
		// already ended the state in the same frame.
		if (Camera.main.WorldToViewportPoint(transform.position).y <= OFF_CAMERA_DIE)
		{
			ChangeState(State.Dying);
		}
	}

	/// <summary>
	/// autoNext false comes from ChangeState, so end handlers do their cleanup without chaining
	/// into their default next state. Update-driven completions pass true.
	/// </summary>
	private void EndState(bool autoNext)
	{
		switch (m_currentState)
		{
		case State.Idle:
			break;
		case State.Jumping:
			EndJumping(autoNext);
			break;
		case State.JumpingAfterMegaJump:
			EndJumping(autoNext);
			// Clears the invincibility that MegaJump turned on, which lasts through the follow-up
			// jump.
			m_invincible	= false;
			break;
		case State.Climbing:
			m_playerSfx.Stop(PlayerSFX.SFX.Climbing);
			EndClimbing(autoNext);
			break;
		case State.Attacking:
			EndAttacking(autoNext);
			break;
		case State.Sliding:
			EndSliding(autoNext);
			break;
		case State.Dying:
			EndDying(autoNext);
			break;
		case State.JumpingToPlatform:
			EndJumpingToPlatform(autoNext);
			break;
		case State.Standing:
			EndStanding(autoNext);
			break;
		case State.StandJumping:
			EndStandJumping(autoNext);
			break;
		case State.StandCharging:
			break;
		case State.EnteringCheckpoint:
			EndEnteringCheckpoint(autoNext);
			break;
		case State.WaitingCheckpoint:
			break;
		case State.ExitingCheckpoint:
			EndExitingCheckpoint(autoNext);
			break;
		case State.MegaJumping:
			EndMegaJumping(autoNext);
			break;
		case State.Running:
			m_playerSfx.Stop(PlayerSFX.SFX.Steps);
			break;
		case State.HorizontalJumping:
			EndHorizontalJump(autoNext);
			break;
		case State.HorizontalJumpingRoll:
			EndHorizontalJumpRoll(autoNext);
			break;
		case State.RunAttacking:
			EndRunAttack(autoNext);
			break;
		case State.HorizontalJumpAttacking:
			EndHorizontalJumpAttack(autoNext);
			break;
		case State.HorizontalSliding:
			EndHorizontalSlide(autoNext);
			break;
		case State.Grabbed:
			EndGrab(autoNext);
			break;
		case State.EnteringBossCheckpoint:
			EndEnterBossCheckpoint(autoNext);
			break;
		case State.CinematicBossEntrance:
			EndCinematicBossEntrance(autoNext);
			break;
		case State.CinematicBoom:
			EndCinematicBoom(autoNext);
			break;
		case State.CinematicBossEscape:
			EndCinematicBossEscape(autoNext);
			break;
		case State.Stopping:
			EndStop(autoNext);
			break;
		default:
			Debug.LogWarning("Player state " + m_currentState.ToString() + " not handled yet.");
			break;
		}
	}

	public void ChangeState(State state)
	{
		ChangeState(state, new StateArgument());
	}

	/// <summary>
	/// Always ends the current state before entering the new one, so cleanups such as restoring the
	/// slide collider or invoking the platform callback run even when a state is interrupted.
	/// </summary>
	public void ChangeState(State state, StateArgument stateArg)
	{
		EndState(false);
		NextState(state, stateArg);
	}

	public void NextState(State state)
	{
		NextState(state, new StateArgument());
	}

	/// <summary>
	/// The entry methods set m_currentState themselves; this switch only adds sound and unpacks the
	/// StateArgument fields each state needs.
	/// </summary>
	private void NextState(State state, StateArgument stateArg)
	{
		switch (state)
		{
		case State.Idle:
			Idle();
			break;
		case State.Jumping:
			m_playerSfx.Play(PlayerSFX.SFX.VerticalJump);
			Jump(stateArg.floatArg, stateArg.boolArg);
			break;
		case State.JumpingAfterMegaJump:
			m_playerSfx.Play(PlayerSFX.SFX.VerticalJump);
			Jump(stateArg.floatArg, stateArg.boolArg);
			// Jump sets the state to Jumping, so this line overrides it to keep Update and
			// EndState aware that this jump follows a mega jump.
			m_currentState = State.JumpingAfterMegaJump;
			break;
		case State.Climbing:
			m_playerSfx.Play(PlayerSFX.SFX.Climbing);
			Climb();
			break;
		case State.Attacking:
			m_playerSfx.Play(PlayerSFX.SFX.VerticalJumpAttack);
			Attack(stateArg.floatArg);
			break;
		case State.Sliding:
			Slide();
			break;
		case State.Dying:
			Die();
			break;
		case State.Standing:
			StandPlatform();
			break;
		case State.StandJumping:
			m_playerSfx.Play(PlayerSFX.SFX.PlatformJump);
			StandJump();
			break;
		case State.WaitingCheckpoint:
			WaitCheckpoint();
			break;
		case State.MegaJumping:
			MegaJump();
			break;
		case State.StandCharging:
			StandCharge(stateArg.vector2Arg);
			break;
		case State.JumpingToPlatform:
			JumpToPlatform(stateArg.vector3Arg, stateArg.stateFncArg, stateArg.floatArg);
			break;
		case State.EnteringCheckpoint:
			EnterCheckpoint(stateArg.vector3Arg);
			break;
		case State.ExitingCheckpoint:
			ExitCheckpoint();
			break;
		case State.Running:
			m_playerSfx.Play(PlayerSFX.SFX.Steps);
			Run();
			break;
		case State.HorizontalJumping:
			m_playerSfx.Play(PlayerSFX.SFX.HorizontalJump);
			HorizontalJump();
			break;
		case State.HorizontalJumpingRoll:
			HorizontalJumpRoll();
			break;
		case State.RunAttacking:
			m_playerSfx.Play(PlayerSFX.SFX.HorizontalAttack);
			RunAttack();
			break;
		case State.HorizontalJumpAttacking:
			m_playerSfx.Play(PlayerSFX.SFX.HorizontalJumpAttack);
			HorizontalJumpAttack();
			break;
		case State.HorizontalSliding:
			m_playerSfx.Play(PlayerSFX.SFX.Slide);
			HorizontalSlide();
			break;
		case State.Grabbed:
			Grab(stateArg.vector3Arg);
			break;
		case State.EnteringBossCheckpoint:
			EnterBossCheckpoint(stateArg.vector3Arg);
			break;
		case State.CinematicBossEntrance:
			CinematicBossEntrance();
			break;
		case State.CinematicBoom:
			CinematicBoom();
			break;
		case State.CinematicBossEscape:
			CinematicBossEscape();
			break;
		case State.Stopping:
			Stop();
			break;
		default:
			Debug.LogWarning("Player state " + m_currentState.ToString() + " not handled yet.");
			break;
		}
	}

	/// <summary>
	/// Linear interpolation over m_jumpTime. For example, 0.25 s into a 0.5 s jump puts the player
	/// halfway, and at a fraction of 1 or more the player snaps to the destination and goes Idle
	/// through EndJumping.
	/// </summary>
	private void Jumping()
	{
		if ((Time.time - m_originTime) / m_jumpTime >= 1)
		{
			transform.position = m_destination;
			EndState(true);
		}
		else
		{
			transform.position = Vector3.Lerp(m_origin, m_destination, ((Time.time - m_originTime)/m_jumpTime));
		}
	}

	private void Climbing()
	{
		transform.position += Vector3.up * m_climbSpeed * Time.deltaTime;
	}

	private void Attacking()
	{
		if ((Time.time - m_originTime) / m_jumpTime >= 1)
		{
			transform.position = m_destination;
			EndState(true);
		}
		else
		{
			transform.position = Vector3.Lerp(m_origin, m_destination, ((Time.time - m_originTime)/m_jumpTime));
		}
	}

	private void Sliding()
	{
		transform.position += Vector3.down * m_slideSpeed * Time.deltaTime;
	}

	private void Dying()
	{
		if (m_mode == GameMode.Vertical)
		{
			// Vertical deaths fall from rest with an acceleration of 9 units/s².
			m_dieSpeed.y += 9f * Time.deltaTime;
			transform.position += Vector3.down * m_dieSpeed.y * Time.deltaTime;
			if (Camera.main.WorldToViewportPoint(transform.position).y <= OFF_CAMERA_DIE)
			{
				EndState(true);
			}
		}
		else
		{
			// Horizontal deaths start from m_dieSpeed (6, 6) set in Die. The player rises and
			// falls under 18 units/s² while the level root moves right, which pushes the scenery
			// back. On reaching y 0 the player is clamped to the ground and the crash clip plays.
			if (transform.position.y > 0 || m_dieSpeed.y > 0)
			{
				transform.Translate(Vector3.up * Time.deltaTime * m_dieSpeed.y);
				m_blocksRoot.transform.position += Vector3.right * m_dieSpeed.x * Time.deltaTime;
				m_dieSpeed.y -= 18f * Time.deltaTime;
				
				if (transform.position.y <= 0)
				{
					transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
					m_animation.PlayAnimation (HDIE_ANIM);
					m_dieSpeed.y = 0;
				}
			}
			else
			{
				// Speed decays by a factor of 0.03 per second. From 6, it drops below 0.0003 after
				// about ln(20000) / ln(1/0.03) ≈ 2.8 s, which ends the death.
				m_dieSpeed.x *= Mathf.Pow(0.03f, Time.deltaTime);
				m_blocksRoot.transform.position += Vector3.right * m_dieSpeed.x * Time.deltaTime;
				if (m_dieSpeed.x < 0.0003f)
				{
					EndState (true);
				}
			}
		}
	}

	/// <summary>
	/// Follows an arc over m_jumpToPlatformTime. x and z are lerped, while y is the lerped height
	/// plus sin(πt) times m_jumpToPlatformHeight, which peaks at t 0.5.
	/// </summary>
	private void JumpingToPlatform()
	{
		if ((Time.time - m_originTime) / m_jumpToPlatformTime >= 1)
		{
			EndState(true);
		}
		else
		{
			float t = (Time.time - m_originTime) / m_jumpToPlatformTime;
			float x = Mathf.Lerp(m_origin.x, m_destination.x, t);
			float y = Mathf.Sin(Mathf.PI * t) * m_jumpToPlatformHeight + Mathf.Lerp(m_origin.y, m_destination.y, t);
			float z = Mathf.Lerp(m_origin.z, m_destination.z, t);
			
			if (y > m_destination.y)
			{
				// Camera following stops while the arc is above the landing height, so the
				// upward-only camera does not climb to the arc's peak. EndJumpingToPlatform turns
				// following back on.
				m_cameraFollow = false;
			}
			
			transform.position = new Vector3(x, y, z);
		}
	}

	private void Standing()
	{
	}

	private void StandJumping()
	{
		// A ballistic flight with gravity 9 from the speed set in StandJump. It ends when x passes
		// either limit; x is clamped back to that limit and the state goes Idle.
		m_speed.y -= 9f * Time.deltaTime;
		transform.position += m_speed * Time.deltaTime;
		
		if (transform.position.x > m_rightX ||transform.position.x < m_leftX)
		{
			transform.position = new Vector3(Mathf.Clamp(transform.position.x, m_leftX, m_rightX), transform.position.y, transform.position.z);
			EndState(true);
		}
	}

	private void EnteringCheckpoint()
	{
		if (m_mode == GameMode.Vertical)
		{
			if ((Time.time - m_originTime)/m_jumpToPlatformTime >= 1)
			{
				EndState(true);
			}
			else
			{
				float t = (Time.time - m_originTime) / m_jumpToPlatformTime;
				float x = Mathf.Lerp(m_origin.x, m_destination.x, t);
				float y = Mathf.Sin(Mathf.PI * t) * m_jumpToPlatformHeight + Mathf.Lerp(m_origin.y, m_destination.y, t);
				float z = Mathf.Lerp(m_origin.z, m_destination.z, t);
				
				if (y > m_destination.y && m_mode == GameMode.Vertical)
				{
					m_cameraFollow = false;
				}
				
				transform.position = new Vector3(x, y, z);
			}
		}
		else
		{
			// Horizontal entry drops the player to the ground at m_horizontalJumpHeight /
			// m_horizontalJumpTime units per second, and the inner translate cancels any overshoot
			// below y 0.
			if (transform.position.y > 0f)
			{
				transform.Translate(Vector3.down * Time.deltaTime * (m_horizontalJumpHeight / m_horizontalJumpTime));
				if (transform.position.y < 0f)
				{
					transform.Translate(Vector3.down * transform.position.y);
				}
			}
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
			// The scrolled distance is -m_blocksRoot.x. Once it passes the entry block's local x,
			// the level stops scrolling and the checkpoint entry ends.
			if (-m_blocksRoot.transform.position.x > m_destination.x)
			{
				m_blocksRoot.transform.Translate(Vector3.right * (-m_blocksRoot.transform.position.x - m_destination.x)* Time.deltaTime);
				EndState(true);
			}
		}
	}

	private void WaitingCheckpoint()
	{
		// Called every frame. The Skip input is offered only once the level assembler has finished
		// generating, and Skip then leads into ExitingCheckpoint.
		m_inputHandler.m_expectedInput = m_levelAssembler.IsGeneratingLevel() ? InputHandler.ExpectedInput.None : InputHandler.ExpectedInput.Skip;;
	}

	private void ExitingCheckpoint()
	{
		if (m_mode == GameMode.Vertical)
		{
			if ((Time.time - m_originTime)/m_jumpToPlatformTime >= 1)
			{
				EndState(true);
			}
			else
			{
				float t = (Time.time - m_originTime) / m_jumpToPlatformTime;
				// Easing x by t³ keeps the player near the starting wall and swings them across
				// late. At t 0.5, x has covered only 12.5% of the distance while y is halfway.
				float x = Mathf.Lerp(m_origin.x, m_destination.x, Mathf.Pow(t, 3f ));
				float y = Mathf.Lerp(m_origin.y, m_destination.y, t);
				float z = Mathf.Lerp(m_origin.z, m_destination.z, t);
				
				transform.position = new Vector3(x, y, z);
			}
		}
		else
		{
			// The horizontal exit scrolls until the root reaches -m_destination.x, which
			// ExitCheckpoint sets to twice m_rightX.
			if (m_blocksRoot.transform.position.x <= -m_destination.x)
			{
				EndState(true);
			}
			else
			{
				m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
			}
		}
	}

	private void MegaJumping()
	{
		// The duration is multiplied by 1.5 when the LongerMegaJump cheat is on.
		if (Time.time - m_originTime > m_megaJumpTime * (m_longerMegaJump ? 1.5f : 1f))
		{
			EndState (true);
		}
		else
		{
			// Resetting the rotation and then rotating by 360° times the elapsed seconds gives one
			// full spin per second without accumulating rotation between frames.
			transform.rotation = Quaternion.identity;
			transform.Rotate(Vector3.up * 360 * (Time.time - m_originTime));
			Vector3 auxPosition = transform.position;
			auxPosition += Vector3.up * m_megaJumpSpeed * Time.deltaTime;
			// Steering moves x at m_steer.x times m_steerForce units per second, clamped between
			// the wall limits.
			auxPosition += Vector3.right * m_steer.x * m_steerForce * Time.deltaTime;
			auxPosition.x = Mathf.Clamp(auxPosition.x, m_leftX, m_rightX);
			transform.position = auxPosition;
		}
	}

	private void Running()
	{
		// Always move level towards left and process collisions
		m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
	}

	private void HorizontalJumping()
	{
		if (transform.position.y < 0 && (Time.time - m_originTime) / m_horizontalJumpTime >= 1)
		{
			transform.position = Vector3.forward * 5f;
			EndState(true);
		}
		else
		{
			// t is the fraction of m_horizontalJumpTime. At t 0 the curve gives y = origin.y, and
			// it peaks m_horizontalJumpHeight above that at t = sqrt(h/9); for h 1 the peak is at
			// t ≈ 0.33. The state ends only once t reaches 1 with y below 0, and the player then
			// snaps to (0, 0, 5).
			float t = (Time.time - m_originTime) / m_horizontalJumpTime;
			float top = Mathf.Sqrt(m_horizontalJumpHeight / 9f);
			float y = -9 * Mathf.Pow((t - top), 2f) + m_horizontalJumpHeight + m_origin.y;
			
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}
	}

	private void HorizontalJumpRolling()
	{
		// Always move level towards left and process collisions
		if (Time.time > m_originTime + m_horizontalJumpRollTime)
		{
			EndState(true);
		}
		else
		{
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
		}
	}

	private void RunAttacking()
	{
		if (Time.time > m_originTime + m_horizontalAttackTime)
		{
			EndState(true);
		}
		else
		{
			// The level scrolls at the attack speed instead of the run speed for
			// m_horizontalAttackTime seconds.
			m_blocksRoot.transform.Translate(Vector3.left * m_horizontalAttackSpeed * Time.deltaTime);
		}
	}

	private void HorizontalJumpAttacking()
	{
		if (transform.position.y < 0 && (Time.time - m_originTime) / m_horizontalJumpTime >= 1)
		{
			transform.position = Vector3.forward * 5f;
			EndState(true);
		}
		else
		{
			float t = (Time.time - m_originTime) / m_horizontalJumpTime;
			float top = Mathf.Sqrt(m_horizontalJumpHeight / 9f);
			float y = -9 * Mathf.Pow((t - top), 2f) + m_horizontalJumpHeight + m_origin.y;
			
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}
	}

	private void HorizontalSliding()
	{
		if (Time.time > m_originTime + m_horizontalSlideTime)
		{
			EndState(true);
		}
		else
		{
			// Always move level towards left and process collisions
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// For m_grabbingTime seconds both axes are lerped: x as the level root's scroll, y on the
	/// player. Afterwards the root is pinned and y bobs around the destination. For example, with a
	/// period of 2 and an amplitude of 0.5, y peaks 0.5 above the destination every 2 s. Leaving
	/// this state relies on the GrabJump input.
	/// </summary>
	private void Grabbed()
	{
		if (Time.time < m_originTime + m_grabbingTime)
		{
			float x = Mathf.Lerp(m_origin.x, m_destination.x, (Time.time - m_originTime) / m_grabbingTime);
			float y = Mathf.Lerp(m_origin.y, m_destination.y, (Time.time - m_originTime) / m_grabbingTime);
			m_blocksRoot.transform.position = new Vector3(-x, m_blocksRoot.transform.position.y, m_blocksRoot.transform.position.z);
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}
		else
		{
			m_blocksRoot.transform.position = new Vector3(-m_destination.x, m_blocksRoot.transform.position.y, m_blocksRoot.transform.position.z);
			// After the grab lerp the player bobs around destination.y with a vertical period of
			// m_grabbingPeriod.
			transform.position = new Vector3(transform.position.x, m_destination.y + Mathf.Sin(2f * Mathf.PI * (Time.time - m_originTime) / m_grabbingPeriod) * m_grabbingAmplitude, transform.position.z);
		}
	}

	private void EnteringBossCheckpoint()
	{
		if (m_mode == GameMode.Vertical)
		{
			if ((Time.time - m_originTime) / m_jumpToPlatformTime >= 1)
			{
				EndState(true);
			}
			else
			{
				float t = (Time.time - m_originTime) / m_jumpToPlatformTime;
				// The root transform moves to x 0 while the "Model" child slides by destination.x
				// from its saved local x, so the visible body reaches the cinematic spot.
				float x = Mathf.Lerp(m_origin.x, 0f, t);
				float y = Mathf.Sin(Mathf.PI * t) * m_jumpToPlatformHeight + Mathf.Lerp(m_origin.y, m_destination.y, t);
				float z = Mathf.Lerp(m_origin.z, m_destination.z, t);

				if (y > m_destination.y && m_mode == GameMode.Vertical)
				{
					m_cameraFollow = false;
				}

				transform.position = new Vector3(x, y, z);
				transform.Find("Model").localPosition = new Vector3(Mathf.Lerp(m_positionBuffer.x, m_positionBuffer.x + m_destination.x, (Time.time - m_originTime) / m_jumpToPlatformTime), transform.Find("Model").localPosition.y, transform.Find("Model").localPosition.z);
			}
		}
		else
		{
			if (transform.position.y > 0f)
			{
				transform.Translate(Vector3.down * Time.deltaTime * (m_horizontalJumpHeight / m_horizontalJumpTime));
				if (transform.position.y < 0f)
				{
					transform.Translate(Vector3.down * transform.position.y);
				}
			}
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
			// In the horizontal boss entry, the model also walks right at a seventh of the run
			// speed while the level scrolls.
			transform.Find("Model").Translate(Vector3.right * m_runSpeed / 7f * Time.deltaTime);
			if (-m_blocksRoot.transform.position.x > m_destination.x)
			{
				EndState(true);
			}
		}
	}

	private void CinematicBossEntering()
	{ }

	private void CinematicBooming()
	{
		// With no post-boss dialog, the boom is skipped and the state jumps straight to the boss
		// escape.
		if (m_levelAssembler.m_postBossDialog == string.Empty)
		{
			EndState(false);
			NextState(State.CinematicBossEscape);
			return;
		}

		// Normalised by the HUD's boom time. The flash alpha follows sin(πt) and peaks at t 0.5.
		float t = (Time.time - m_originTime) / m_hud.m_boomTime;

		m_hud.m_boomTexture.alpha = Mathf.Sin(Mathf.PI * t);

		GameObject broken = m_lastCheckpoint.transform.Find("BrokenGoldenStatue").gameObject;
		// The activeSelf guard makes the statue swap and the tech blade change happen once, on the
		// first frame past t 0.5.
		if (!broken.activeSelf && t > 0.5f)
		{
			broken.SetActive(true);
			m_lastCheckpoint.transform.Find("GoldenStatue").gameObject.SetActive(false);
			m_characterSelector.SetTechBlade();
			has_techBalde = true;
		}

		if (t >= 1)
		{
			EndState(true);
		}
	}

	private void CinematicBossEscaping()
	{
		// Moves the "Model" child back toward the local x saved in m_positionBuffer, then clamps
		// it there and switches to the waiting loop.
		if (transform.Find("Model").localPosition.x < m_positionBuffer.x)
		{
			transform.Find("Model").Translate(Vector3.left * m_runSpeed * Time.deltaTime);
			if (transform.Find("Model").localPosition.x >= m_positionBuffer.x)
			{
				m_animation.PlayAnimation(HWAIT_ANIM, WrapMode.Loop);
				transform.Find("Model").localPosition = new Vector3(m_positionBuffer.x, transform.Find("Model").localPosition.y, transform.Find("Model").localPosition.z);
			}
		}
	}

	private void Stopping()
	{
		// Overwrites the public m_runSpeed with the same decay factor used in Dying, so any later
		// scrolling uses the reduced value.
		if (m_runSpeed > 0.0003f)
		{
			m_runSpeed *= Mathf.Pow(0.03f, Time.deltaTime);
			m_blocksRoot.transform.Translate(Vector3.left * m_runSpeed * Time.deltaTime);
		}
		else
		{
			// Leaving Stopping through ChangeState runs EndStop, which exports scores and loads
			// the Summary scene before Standing is entered.
			ChangeState(State.Standing);
		}
	}

	/// <summary>
	/// Runs as the JumpingToPlatform landing callback. The spring's distance is added to the
	/// current height, and the jump is not clamped to the usual jump range.
	/// </summary>
	public void JumpSpring()
	{
		m_lastSpring.Trigger();
		Jump(m_nextStateData + transform.position.y, false);
	}

	public void Jump(float destY)
	{
		Jump(destY, true);

	}
	/// <summary>
	/// The target height is a collider-top height. The destination subtracts half the collider
	/// height, and x is the opposite wall's limit: a player on the Left side lands at m_rightX.
	/// </summary>
	public void Jump(float destY, bool clampDistance)
	{
		if (!m_initialized)
		{
			return;
		}
		
		RefreshSide();

		if (clampDistance)
		{
			
			destY = Mathf.Clamp(destY, transform.position.y + (collider as BoxCollider).size.y / 2 - m_maxJumpDownDistance, transform.position.y + (collider as BoxCollider).size.y / 2 + m_maxJumpUpDistance);
		}
		m_currentState = State.Jumping;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_origin = transform.position;
		m_destination = new Vector3(m_side == Side.Left ? m_rightX : m_leftX, destY - (collider as BoxCollider).size.y / 2, 0);
		m_originTime = Time.time;
		m_animation.PlayAnimation(JUMP_ANIM, m_side == Side.Left ? Side.Left : Side.Right);
	}

	public void Climb()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Climbing cannot start while sliding.
		if (m_currentState == State.Sliding)
		{
			return;
		}

		m_currentState = State.Climbing;
		m_animation.PlayAnimation(CLIMB_ANIM, WrapMode.Loop);
	}

	/// <summary>
	/// Same clamp and target as Jump, and Attacking reuses the same lerp. It also resets the kill
	/// count scored by EndAttacking and plays the attack plane on the side the player flies toward.
	/// </summary>
	public void Attack(float destY)
	{
		if (!m_initialized)
		{
			return;
		}
		
		RefreshSide();
		destY = Mathf.Clamp(destY, transform.position.y + (collider as BoxCollider).size.y / 2 - m_maxJumpDownDistance, transform.position.y + (collider as BoxCollider).size.y / 2 + m_maxJumpUpDistance);
		m_killCount = 0;
		m_attacking = true;
		m_origin = transform.position;
		m_destination = new Vector3(m_side == Side.Left ? m_rightX : m_leftX, destY - (collider as BoxCollider).size.y / 2, 0);
		m_originTime = Time.time;
		m_currentState = State.Attacking;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_animation.PlayAnimation(ATTACK_ANIM);
		if (m_side == Side.Left)
		{
			m_rAttackPlaneAnimation.Play();
		}
		else
		{
			m_lAttackPlaneAnimation.Play();
		}
	}

	public void Idle()
	{
		if (!m_initialized)
		{
			return;
		}
		RefreshSide();
		// An origin time of 0 marks the player as resting on a wall; Slide relies on this.
		m_originTime = 0;
		m_cameraFollow = true;
		m_attacking = false;
		m_currentState = State.Idle;
		m_animation.PlayAnimation(GRAB_ANIM);
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.JumpClimb;
	}

	public void Slide()
	{
		if (!m_initialized)
		{
			return;
		}
		RefreshSide();
		// A non-zero origin time means the slide began mid-jump, so the player is snapped onto the
		// wall of their current side before sliding.
		if (m_originTime != 0)
		{
			transform.position = new Vector3(m_side == Side.Left ? m_leftX : m_rightX, transform.position.y, transform.position.z);
			m_originTime = 0;
		}
		m_attacking = false;
		m_currentState = State.Sliding;
		m_animation.PlayAnimation(SLIDE_ANIM, WrapMode.Loop);
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.JumpClimb;
	}

	/// <summary>
	/// Disables the collider so no further triggers fire during the death, and sets invincibility,
	/// which EndDying clears through MakeVulnerable.
	/// </summary>
	public void Die()
	{
		if (!m_initialized)
		{
			return;
		}
		if (m_mode == GameMode.Vertical)
		{
			m_dieSpeed = Vector3.zero;
			m_animation.PlayAnimation (DIE_ANIM);
		}
		else
		{
			m_cameraControl.ZoomIn();
			m_animation.PlayAnimation (HDIEFALL_ANIM);
			m_dieSpeed = new Vector3(6f, 6f, 0f);
		}

		m_died = true;
		EndPowerUp();
		m_originTime = Time.time;
		m_pointCounter.StopCounting();
		m_attacking = false;
		m_invincible = true;
		m_cameraFollow = false;
		m_currentState = State.Dying;
		collider.enabled = false;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}

	/// <summary>
	/// Stores the landing callback and its data. EndJumpingToPlatform invokes them, so a platform
	/// leads to standing and a spring leads to JumpSpring.
	/// </summary>
	public void JumpToPlatform(Vector3 platformPoint, StateFnc nextState, float nextStateData)
	{
		if (!m_initialized)
		{
			return;
		}
		m_invincible = true;
		m_nextState = nextState;
		m_nextStateData = nextStateData;
		m_currentState = State.JumpingToPlatform;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_origin = transform.position;
		m_destination = platformPoint;
		m_originTime = Time.time;
		m_animation.PlayAnimation(PJUMP_ANIM, m_side);
	}
	
	public void StandPlatform()
	{
		if (!m_initialized)
		{
			return;
		}
		RefreshSide();
		m_currentState = State.Standing;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.Sling;
		m_animation.PlayAnimation(STAND_ANIM, WrapMode.Loop);
	}

	/// <summary>
	/// Called repeatedly while the player aims. The first call records the touch origin, which
	/// stays until StandJump resets it to zero.
	/// </summary>
	public void StandCharge(Vector2 touchPos)
	{
		if (!m_initialized)
		{
			return;
		}
		
		if (m_firstTouch == Vector2.zero)
		{
			m_firstTouch = touchPos;
			m_hud.ShowFinger(touchPos);
		}

		m_currentState = State.StandCharging;

		if (Application.isWebPlayer || Application.isEditor)
		{
			// Using the "Mouse" in a Keyboard (WebPlayer) Environment will make the controls as a Pad
			m_magnitude += touchPos.x * SLING_ARROW_MAG_FORCE * Time.deltaTime * (m_side == Side.Left ? 1 : -1);
			// The magnitude is clamped in raw units so that magnitude times
			// m_platformJumpForceFactor stays between the minimum and maximum jump force.
			m_magnitude = Mathf.Clamp(m_magnitude, m_platformMinJumpForce / m_platformJumpForceFactor, m_platformMaxJumpForce / m_platformJumpForceFactor);
			
			// m_angle is kept in radians, so it is converted to degrees for the per-second
			// increment and the clamp, then back to radians.
			m_angle *= Mathf.Rad2Deg;
			m_angle += touchPos.y * SLING_ARROW_ANG_FORCE * Time.deltaTime;
			m_angle = Mathf.Clamp(m_angle, 0f, m_maxPlatformAngle);
			m_angle *= Mathf.Deg2Rad;
		}
		else
		{
			// Using the touch screen in mobile environement completely differs how the pointing arrow behaves
			Vector2 tempMousePos = m_firstTouch - touchPos;
			m_magnitude = tempMousePos.magnitude;
			tempMousePos.y = Mathf.Clamp(tempMousePos.y, 0f, 1f);

			if (m_side == Side.Left)
			{
				tempMousePos.x = Mathf.Clamp(tempMousePos.x, 0f, 1f);
			}
			else
			{
				tempMousePos.x = Mathf.Clamp(-tempMousePos.x, 0f, 1f);
			}
			
			m_angle = Vector2.Angle(tempMousePos, new Vector2(1f, 0f));
			m_angle = Mathf.Deg2Rad * Mathf.Clamp(m_angle, 0f, m_maxPlatformAngle);
		}

		float angle = Mathf.Rad2Deg * m_angle;
		if (m_side == Side.Right)
		{
			// The HUD arrow uses screen angles, so a right-side player's aim is mirrored; for
			// example, 30° becomes 150°.
			angle = 180 - angle;
		}
		m_hud.RefreshJumpArrow(Camera.main.WorldToScreenPoint(transform.position), angle, m_magnitude * m_platformJumpForceFactor, true);

		m_animation.PlayAnimation(CHARGE_ANIM, m_side == Side.Left ? Side.Right : Side.Left);
	}

	public void StandJump()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Remove arrow man
		m_firstTouch = Vector2.zero;
		m_hud.RefreshJumpArrow(Vector2.zero, 0f, 0f, false);
		m_hud.HideFinger();

		// If the force falls short of the minimum, the jump is cancelled and the player goes back
		// to Standing.
		if (m_platformMinJumpForce > m_magnitude * m_platformJumpForceFactor)
		{
			// less than thresold = cancel
			ChangeState(State.Standing);
			return;
		}
		
		// The direction comes from the angle, signed by side, and the strength is capped at the
		// maximum force. For example, at 45° with a force of 12 and a maximum of 10, the speed is
		// about (7.07, 7.07) for a left-side player.
		m_speed =  new Vector3(Mathf.Cos(m_angle) * (m_side == Side.Left ? 1 : -1), Mathf.Sin(m_angle), 0) * Mathf.Clamp(m_magnitude * m_platformJumpForceFactor, 0f, m_platformMaxJumpForce);
		m_currentState = State.StandJumping;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_animation.PlayAnimation(JUMP_ANIM, m_side == Side.Left ? Side.Left : Side.Right);
	}
	
	public void EnterCheckpoint(Vector3 checkpointPosition)
	{
		if (!m_initialized)
		{
			return;
		}
		
		if (m_mode != GameMode.Vertical)
		{
			m_cameraControl.ZoomIn();
		}

		// Exporting here is what lets a later death restore the scores gathered up to this
		// checkpoint.
		m_brickGrabber.ExportPoints();				// Save Lego Bricks score gathered for possible later death
		m_pointCounter.ExportPoints();				// Save points gathered and heigth scored for possible later death
		m_levelAssembler.CheckpointReached();		// Tell the assembler we past a checkpoint (so it doesnt toss away current level)
		if (!m_sceneController.m_historyMode)
		{
			m_summary.m_checkpoints = m_lastCheckpoint.m_checkpointNbr;
		}

		// When this counter reaches zero, WaitCheckpoint tries to unlock the next power-up slot
		// and resets the counter.
		m_remainingCheckpointsForPowerup--;			// Count this checkpoint to the powerups counter
		m_playerSfx.Play(PlayerSFX.SFX.EnterCheckpoint);
		EndPowerUp();								// Leave any power up if we are using it
		m_currentState = State.EnteringCheckpoint;
		m_invincible = true;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_origin = transform.position;
		m_destination = checkpointPosition + Vector3.forward * 5;
		 m_originTime = Time.time;
		m_animation.PlayAnimation(PJUMP_ANIM);
	}

	public void WaitCheckpoint()
	{
		if (!m_initialized)
		{
			return;
		}

		// First, show our checkpoint screen and PowerUp screen, or just the checkpoint screen
		if (m_died)
		{
			// After a death or the initial start, the acquire screen shows no power-up and the
			// unlock counter is left untouched.
			m_died = false;
			m_hud.ShowAquireScreen(PowerUp.None);
		}
		else if (m_remainingCheckpointsForPowerup <= 0)
		{
			m_remainingCheckpointsForPowerup = m_checkpointsPerPowerup;
			if (IncrementAvailablePowerups())
			{
				// IncrementAvailablePowerups has already raised m_maxPowerUp, so this index names
				// the power-up in the newly unlocked slot.
				m_hud.ShowAquireScreen((PowerUp)m_powerups[m_maxPowerUp]);
			}
			else
			{
				m_hud.ShowAquireScreen(PowerUp.None);
			}
		}
		else
		{
			m_hud.ShowAquireScreen(PowerUp.None);
		}

		if (m_sceneController.m_historyMode)
		{
			if (m_sceneController.m_digiverse)
			{
				m_sceneController.SaveSummaryDigiverse();
			}
			else
			{
				m_sceneController.SaveSummaryOverworld();
			}
		}

		// Second, store current level height
		m_pointCounter.StoreHeight();

		// Then, start waiting
		m_currentState = State.WaitingCheckpoint;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_animation.PlayAnimation(WAIT_ANIM, Side.Left, WrapMode.Loop);
	}

	public void ExitCheckpoint()
	{
		if (!m_initialized)
		{
			return;
		}
		if (m_lastCheckpoint != null)
		{
			// The checkpoint decides the next level's mode, so vertical and horizontal play switch
			// here.
			m_mode = m_lastCheckpoint.m_mode;
		}

		if (m_mode != GameMode.Vertical)
		{
			m_cameraControl.ZoomOut();
		}
		m_hud.HideAquireScreen();
		m_currentState = State.ExitingCheckpoint;
		if (m_mode == GameMode.Vertical)
		{
			m_origin = transform.position;
			// The vertical exit jumps to the left wall 30 units above the current height, which is
			// 20 plus NEW_LEVEL_JUMP_HEIGHT, adjusted by half the collider height.
			m_destination = new Vector3(m_leftX, transform.position.y + 20 + NEW_LEVEL_JUMP_HEIGHT - (collider as BoxCollider).size.y / 2, 0);
			 m_originTime = Time.time;
			m_animation.PlayAnimation(JUMP_ANIM, Side.Right);
			m_musicController.Play (MusicController.Music.Vertical);
			m_lastCheckpoint.OpenDoor(GameplayBlock.Direction.Up);
		}
		else
		{
			m_side = Side.Center;
			m_origin = transform.position;
			// In horizontal exits only destination.x matters: ExitingCheckpoint scrolls the root
			// until its x reaches -2 * m_rightX.
			m_destination = new Vector3(m_rightX * 2, 0, 5f);
			m_originTime = Time.time;
			m_animation.PlayAnimation(RUN_ANIM, WrapMode.Loop);
			if (m_mode == GameMode.Horizontal)
			{
				m_musicController.Play (MusicController.Music.Horizontal);
			}
			m_lastCheckpoint.OpenDoor (GameplayBlock.Direction.Right);
		}
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}

	public void MegaJump()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Remove arrow man
		m_hud.RefreshJumpArrow(Vector2.zero, 0f, 0f, false);
		m_hud.HideFinger();

		m_playerFX.ShowMegaJumpFX();
		m_playerSfx.Play(PlayerSFX.SFX.MegaJump);
		// Invincibility lasts through the follow-up jump and is cleared when JumpingAfterMegaJump
		// ends.
		m_invincible = true;
		m_currentState = State.MegaJumping;
		m_originTime = Time.time;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.Steer;
		m_animation.PlayAnimation(JUMP_ANIM, Side.Right);
		m_sceneController.m_activePowerUp = PowerUp.MegaJump;
	}

	public void Magnetism()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_playerFX.ShowMagnetFX();
		m_playerSfx.Play(PlayerSFX.SFX.Magnetism);
		// Only arms the timer. Update calls EndMagnetism when it runs out, and IsMagnetic reports
		// the active window.
		m_magRemainingTime = m_magnetismTime;
		m_sceneController.m_activePowerUp = PowerUp.Magnetism;
	}

	public void Shield()
	{
		if (!m_initialized)
		{
			return;
		}
		m_playerSfx.Play(PlayerSFX.SFX.ShieldActivation);
		m_playerFX.ShowShieldFX();
		// With the DoubleShield cheat the player gets two hits, otherwise one.
		m_shield = m_doubleShield ? 2 : 1;
		m_sceneController.m_activePowerUp = PowerUp.Shield;
	}

	public void Cloak()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Swaps the body for the cloak model. EndCloak swaps the selected character back, and the
		// duration doubles with the LongerCloaking cheat.
		ChangeModelTo(m_characterSelector.m_nindriodModel);
		m_playerFX.ShowCloakFX();
		m_cloakRemainingTime = m_cloakTime *(m_longerCloacking ? 2f : 1f);
	}

	public void Spinjitsu()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_playerSfx.Play(PlayerSFX.SFX.Spinjitsu);
		// The model node is cached here because EndSpinjitsu re-enables it through this reference.
		m_modelNode = transform.Find("Model").gameObject;
		m_modelNode.SetActive(false);
		m_spinjitsuNode.SetActive(true);
		m_spinjitsuRemainingTime = m_spinjitsuTime * (m_longerSpinjitsu ? 1.5f : 1f);
		m_sceneController.m_activePowerUp = PowerUp.Spinjitzu;
	}

	public void GoldenNinja()
	{
		if (!m_initialized)
		{
			return;
		}
		// The spawned object is kept so that EndPowerUp can reach its GoldenNinja component.
		m_goldenNinja = (GameObject) Instantiate(m_goldenNinjaPrefab);
		m_sceneController.m_activePowerUp = PowerUp.GoldenNinja;
	}

	public void Run()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Resets the origin time like Idle, marking the player as not in a timed move.
		m_originTime = 0;
		m_currentState = State.Running;
		m_animation.PlayAnimation(RUN_ANIM, WrapMode.Loop);
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.JumpAttackSlide;
	}

	public void HorizontalJump()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_origin = transform.position;
		m_originTime = Time.time;
		m_currentState = State.HorizontalJumping;
		m_animation.PlayAnimation(HJUMP_ANIM, WrapMode.Loop);
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}

	public void HorizontalJumpRoll()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_originTime = Time.time;
		m_currentState = State.HorizontalJumpingRoll;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}

	public void RunAttack()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_killCount = 0;
		m_attacking = true;
		m_originTime = Time.time;
		m_currentState = State.RunAttacking;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_animation.PlayAnimation(HATTACK_ANIM);
		m_hAttackPlaneAnimation.Play();
	}

	public void HorizontalJumpAttack()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_killCount = 0;
		m_attacking = true;
		m_origin = transform.position;
		m_originTime = Time.time;
		m_currentState = State.HorizontalJumpAttacking;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_animation.PlayAnimation(HJATTACK_ANIM, WrapMode.Loop);
		m_hAttackPlaneAnimation.Play();
	}

	public void HorizontalSlide()
	{
		if (!m_initialized)
		{
			return;
		}
		
		// Shrinks the collider for the slide by halving the center's y and cutting the height to a
		// third; for example, height 3 and center y 1.5 become 1 and 0.75. EndHorizontalSlide
		// applies the exact inverse, and ChangeState always runs it when the state is left.
		Vector3 auxVec = (collider as BoxCollider).center;
		auxVec.y /= 2f;
		(collider as BoxCollider).center = auxVec;
		auxVec = (collider as BoxCollider).size;
		auxVec.y /= 3f;
		(collider as BoxCollider).size = auxVec;

		m_originTime = Time.time;
		m_currentState = State.HorizontalSliding;
		m_animation.PlayAnimation (HSLIDE_ANIM, WrapMode.Loop);
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}

	public void Grab(Vector3 destination)
	{
		if (!m_initialized)
		{
			return;
		}
		
		// The origin's x is the current scroll distance, matching the root-relative destination
		// built in OnTriggerEnter.
		m_origin = new Vector3(-m_blocksRoot.transform.position.x, transform.position.y, transform.position.z);
		m_originTime = Time.time;
		m_destination = destination;
		m_currentState = State.Grabbed;
		m_animation.PlayAnimation(SLOWRUN_ANIM, WrapMode.Loop);
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.GrabJump;
	}

	public void EnterBossCheckpoint(Vector3 cinematicSpot)
	{
		if (!m_initialized)
		{
			return;
		}

		if (m_mode != GameMode.Vertical)
		{
			m_cameraControl.ZoomIn();
		}
		
		// Same bookkeeping as EnterCheckpoint, except that boss checkpoints do not decrement the
		// power-up unlock counter.
		m_brickGrabber.ExportPoints();				// Save Lego Bricks score gathered for possible later death
		m_pointCounter.ExportPoints();				// Save points gathered and heigth scored for possible later death
		m_levelAssembler.CheckpointReached();		// Tell the assembler we past a checkpoint (so it doesnt toss away current level)
		if (!m_sceneController.m_historyMode)
		{
			m_summary.m_checkpoints = m_lastCheckpoint.m_checkpointNbr;
		}

		EndPowerUp();								// Leave any power up if we are using it
		m_currentState = State.EnteringBossCheckpoint;
		m_invincible = true;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		// Saves the model's local position so that the cinematic states can move the model child
		// and later return it there.
		m_positionBuffer = transform.Find("Model").localPosition;
		m_origin = transform.position;
		m_destination = cinematicSpot;
		m_originTime = Time.time;
		m_animation.PlayAnimation(RUN_ANIM, WrapMode.Loop);
	}

	private void CinematicBossEntrance()
	{
		if (!m_initialized)
		{
			return;
		}
		
		m_side = Side.Center;
		m_currentState = State.CinematicBossEntrance;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_originTime = Time.time;
		m_animation.PlayAnimation(HWAIT_ANIM);
		// Started instantiating Cinematic Boss
		m_musicController.Play (MusicController.Music.Boss);
		// Spawns the boss at m_bossSpawnDistance along +x. The per-frame handler for this state is
		// empty, so this class never ends the state by itself.
		GameObject auxCinematicBoss = (GameObject) Instantiate(m_levelAssembler.m_cinematicBoss, Vector3.right * m_levelAssembler.m_bossSpawnDistance, Quaternion.identity);
		m_cinematicBoss = auxCinematicBoss.GetComponent<CinematicBoss>();
	}

	private void CinematicBoom()
	{
		// The pre-boss dialog always starts. The tech blade clip plays only when a post-boss
		// dialog exists, matching the skip in CinematicBooming.
		m_levelAssembler.StartConversation(m_levelAssembler.m_preBossDialog);
		if (m_levelAssembler.m_postBossDialog != string.Empty)
		{ m_animation.PlayAnimation(TECH_ANIM, WrapMode.ClampForever); }
		m_currentState = State.CinematicBoom;
		m_originTime = Time.time;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}

	private void CinematicBossEscape()
	{
		if (m_levelAssembler.m_postBossDialog != string.Empty)
		{ m_levelAssembler.StartConversation(m_levelAssembler.m_postBossDialog); }
		m_currentState = State.CinematicBossEscape;
		m_originTime = Time.time;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
		m_animation.PlayAnimation(RUN_ANIM, WrapMode.Loop);

		m_origin = transform.Find("Model").localPosition;
		m_cinematicBoss.Escape();
	}

	private void Stop()
	{
		m_currentState = State.Stopping;
		m_originTime = Time.time;
		m_inputHandler.m_expectedInput = InputHandler.ExpectedInput.None;
	}
	
	private void EndJumping(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.Idle);
		}
	}
	
	private void EndClimbing(bool autoNext)
	{
	}
	
	private void EndAttacking(bool autoNext)
	{
		ProcessKillCount();
		m_attacking = false;
		if (autoNext)
		{
			NextState(State.Idle);
		}
	}

	private void EndSliding(bool autoNext)
	{
	}

	/// <summary>
	/// Lives are counted only outside history mode. When the last life is lost, the final scores
	/// are exported, the Summary scene is loaded and this component is disabled, which stops
	/// Update. For example, with 3 survival lives, the third death ends the run.
	/// </summary>
	private void EndDying(bool autoNext)
	{
		if (!m_sceneController.m_historyMode)
		{
			m_remainingLives--;
			if (m_remainingLives == 0)
			{
				m_brickGrabber.ExportPoints();			// Last Bonus, "for the road"
				m_pointCounter.ExportPoints();			// Just to send info to Summary
				m_sceneController.m_toOutro = false;
				m_sceneController.LoadScene("Summary");			// Go to summary!
				enabled = false;						// Deactivate this component aka player
				return;
			}
			else
			{
				RestartAtDie();
				m_pointCounter.RestoreHeight();
				m_pointCounter.RefreshPostion();
				m_pointCounter.StartCounting();
			}
		}
		else
		{
			RestartAtDie();
			m_pointCounter.RestoreHeight();
			m_pointCounter.RefreshPostion();
			m_pointCounter.StartCounting();
		}
		m_playerSfx.Play(PlayerSFX.SFX.RestartFromCheckpoint);
		ResetHorizontalScroll();
		MakeVulnerable();
		if (autoNext)
		{
			NextState(State.WaitingCheckpoint);
		}
	}

	/// <summary>
	/// Puts the player back at the start position, regenerates the level and snaps the camera rail
	/// to the player's height, since the camera only follows upward.
	/// </summary>
	private void RestartAtDie()
	{
		collider.enabled = true;
		m_cameraFollow = true;
		transform.position = m_initialPosition;
		
		m_levelAssembler.Regenerate();
		// Force camera y position to start
		Vector3 pointer = m_cameraRail.transform.position;
		pointer.y = gameObject.transform.position.y;
		m_cameraRail.transform.position = pointer;
		
		// Due to magnetism, shield, powers no longer do they...
		m_originTime = 0f;
		m_magRemainingTime = 0f;
		m_cloakRemainingTime = 0f;
		m_shield = 0;
	}

	private void EndJumpingToPlatform(bool autoNext)
	{
		// The landing point is forced exactly, then the callback chosen by the trigger runs. The
		// callback is invoked whatever autoNext is, so even an interrupted platform jump stands or
		// springs first.
		transform.position = m_destination;
		
		m_originTime = 0;
		m_destination = transform.position;
		
		RefreshSide();
		m_invincible = false;
		m_cameraFollow = true;
		
		m_nextState.Invoke();
	}
	
	private void EndStanding(bool autoNext)
	{
		
	}
	
	private void EndStandJumping(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.Idle);
		}
	}

	private void EndEnteringCheckpoint(bool autoNext)
	{
		// Horizontal entries keep the player where they are; only the vertical arc snaps to its
		// computed target.
		if (m_mode != GameMode.Vertical)
		{
			m_destination = transform.position;
		}
		transform.position = m_destination;
		m_originTime = 0;
		
		RefreshSide();
		m_invincible = false;
		m_cameraFollow = true;
		if (m_lastCheckpoint.m_mode == GameMode.Vertical)
		{
			m_pointCounter.RefreshPostion();
		}
		ResetHorizontalScroll();
		// Rounds the root's x to a whole unit before the next level is generated from this
		// checkpoint.
		m_blocksRoot.transform.position = new Vector3(Mathf.Round(m_blocksRoot.transform.position.x), m_blocksRoot.transform.position.y, m_blocksRoot.transform.position.z);
		m_lastCheckpoint.GenerateNextLevel();

		if (autoNext)
		{
			NextState(State.WaitingCheckpoint);
		}
	}

	/// <summary>
	/// Does nothing when interrupted. A completed exit either lands on the vertical wall and idles,
	/// or pins the scroll and starts Running.
	/// </summary>
	private void EndExitingCheckpoint(bool autoNext)
	{
		if (autoNext)
		{
			if (m_mode == GameMode.Vertical)
			{
				transform.position = m_destination;
				NextState(State.Idle);
			}
			else
			{
				m_blocksRoot.transform.position = new Vector3(-m_destination.x, m_blocksRoot.transform.position.y, m_blocksRoot.transform.position.z);
				m_destination = transform.position;
				NextState(State.Running);
			}
		}
	}

	private void EndMegaJumping(bool autoNext)
	{
		m_playerFX.HideMegaJumpFX();
		m_hud.HidePowerUps();
		transform.localRotation = Quaternion.identity;
		m_activePowerUp = PowerUp.None;
		
		StateArgument triggerArg;
		triggerArg = new StateArgument ();
		// The follow-up jump targets the current height plus the normal maximum. boolArg defaults
		// to false, so Jump does not clamp it; for example, at y 50 with an up distance of 6, the
		// collider top lands at 56.
		triggerArg.floatArg = transform.position.y + m_maxJumpUpDistance;
		m_sceneController.m_activePowerUp = PowerUp.None;
		if (autoNext)
		{
			NextState(State.JumpingAfterMegaJump, triggerArg);
		}
	}

	private void EndMagnetism()
	{
		m_magRemainingTime = 0;
		m_playerFX.HideMagnetFX();
		m_hud.HidePowerUps();
		m_activePowerUp = PowerUp.None;
		m_sceneController.m_activePowerUp = PowerUp.None;
	}

	private void EndShield()
	{
		EndShield(false);
	}

	/// <summary>
	/// takeAll clears every shield hit, as EndPowerUp requires. Otherwise one hit is removed, and
	/// with a double shield the first hit leaves 1 with the effect still showing.
	/// </summary>
	private void EndShield(bool takeAll)
	{
		if (takeAll)
		{
			m_shield = 0;
		}
		else { m_shield--; }
		
		if (m_shield <= 0)
		{
			m_shield = 0;
			m_playerFX.HideShieldFX();
			m_hud.HidePowerUps();
			m_activePowerUp = PowerUp.None;
		}
		m_sceneController.m_activePowerUp = PowerUp.None;
	}

	private void EndCloak()
	{
		m_cloakRemainingTime = 0;
		// Rebuilds the selected character's model and reapplies the tech blade if the player had
		// it before cloaking.
		ChangeModelTo(m_characterSelector.m_characters[m_characterSelector.m_selectedCharacter]);
		if (has_techBalde)
		{
			m_characterSelector.SetTechBlade();
		}
		m_playerFX.ShowCloakFX();
		m_hud.HidePowerUps();
		m_activePowerUp = PowerUp.None;
		m_sceneController.m_activePowerUp = PowerUp.None;
	}

	private void EndSpinjitsu()
	{
		m_spinjitsuRemainingTime = 0;
		m_modelNode.SetActive(true);
		m_spinjitsuNode.SetActive(false);
		m_hud.HidePowerUps();
		m_activePowerUp = PowerUp.None;
		m_sceneController.m_activePowerUp = PowerUp.None;
	}

	public void EndGoldenNinja()
	{
		m_goldenNinja = null;
		m_hud.HidePowerUps();
		m_activePowerUp = PowerUp.None;
		m_sceneController.m_activePowerUp = PowerUp.None;
	}
	
	/// <summary>
	/// Horizontal jumps chain into a roll, and the roll chains back into Running.
	/// </summary>
	private void EndHorizontalJump(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.HorizontalJumpingRoll);
		}
	}

	private void EndHorizontalJumpRoll(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.Running);
		}
	}

	private void EndRunAttack(bool autoNext)
	{
		ProcessKillCount();
		m_attacking = false;
		if (autoNext)
		{
			NextState(State.Running);
		}
	}

	/// <summary>
	/// Besides scoring kills, the jump attack snaps the player back to (0, 0, 5) on the ground.
	/// </summary>
	private void EndHorizontalJumpAttack(bool autoNext)
	{
		ProcessKillCount();
		transform.position = Vector3.forward * 5f;
		m_attacking = false;
		if (autoNext)
		{
			NextState(State.Running);
		}
	}

	private void EndHorizontalSlide(bool autoNext)
	{
		Vector3 auxVec = (collider as BoxCollider).center;
		auxVec.y *= 2f;
		(collider as BoxCollider).center = auxVec;
		auxVec = (collider as BoxCollider).size;
		auxVec.y *= 3f;
		(collider as BoxCollider).size = auxVec;

		if (autoNext)
		{
			NextState(State.Running);
		}
	}

	private void EndGrab(bool autoNext)
	{
		m_originTime = 0f;
		if (autoNext)
		{
			NextState(State.Running);
		}
	}

	private void EndEnterBossCheckpoint(bool autoNext)
	{
		m_originTime = 0;
		RefreshSide();
		m_invincible = false;
		m_cameraFollow = true;
		if (m_lastCheckpoint.m_mode == GameMode.Vertical)
		{
			m_pointCounter.RefreshPostion();
		}
		ResetHorizontalScroll();
		m_blocksRoot.transform.position = new Vector3(Mathf.Round(m_blocksRoot.transform.position.x), m_blocksRoot.transform.position.y, m_blocksRoot.transform.position.z);
		m_lastCheckpoint.GenerateNextLevel();
		
		if (autoNext)
		{
			NextState(State.CinematicBossEntrance);
		}
	}

	private void EndCinematicBossEntrance(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.CinematicBoom);
		}
	}

	private void EndCinematicBoom(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.CinematicBossEscape);
		}
	}

	private void EndCinematicBossEscape(bool autoNext)
	{
		if (autoNext)
		{
			NextState(State.WaitingCheckpoint);
		}
	}

	/// <summary>
	/// Reached when Stopping hands over to Standing. It records the boss defeat for the current
	/// world, saves the summary and loads the Summary scene.
	/// </summary>
	private void EndStop(bool autoNext)
	{
		m_brickGrabber.ExportPoints();			// Last Bonus, "for the road"
		m_pointCounter.ExportPoints();			// Just to send info to Summary
		m_sceneController.m_toOutro = true;
		if (m_sceneController.m_digiverse)
		{
			m_sceneController.m_bossDefeatedDigi = true;
			m_sceneController.m_bossDefeatedDigiOnce = true;
			m_sceneController.SaveSummaryDigiverse();
		}
		else
		{
			m_sceneController.m_bossDefeated = true;
			m_sceneController.m_bossDefeatedOnce = true;
			m_sceneController.SaveSummaryOverworld();
		}
		m_sceneController.LoadScene("Summary");
	}
	
	/// <summary>
	/// Only vertical mode moves the camera rail, and only upward, so falls never pull the camera
	/// down.
	/// </summary>
	private void RefreshCameraRail()
	{
		if (m_mode == GameMode.Vertical)
		{
			if (m_cameraFollow)
			{
				if (gameObject.transform.position.y > m_cameraRail.transform.position.y)
				{
					Vector3 pointer = m_cameraRail.transform.position;
					pointer.y = gameObject.transform.position.y;
					m_cameraRail.transform.position = pointer;
				}
			}
		}
		
	}

	public bool IsClimbing()
	{
		return m_currentState == State.Climbing;
	}

	public bool IsAttacking()
	{
		// Counts as attacking during a strike, the whole mega jump and spinjitsu; the spinjitsu
		// and mega jump cases do not depend on m_attacking.
		return m_attacking || m_currentState == State.MegaJumping || IsSpinning();
	}
	
	public void MakeVulnerable()
	{
		m_invincible = false;
	}

	public void Skip()
	{
		if (m_currentState == State.WaitingCheckpoint)
		{
			ChangeState(State.ExitingCheckpoint);
		}
	}

	public void GetPowerUp()
	{
		// Hands ActivatePowerUp to the HUD as a callback, so the HUD decides when the power-up is
		// rolled.
		m_hud.ActivatePowerUp(new Hud.puCallback(ActivatePowerUp));
	}

	private PowerUp ActivatePowerUp()
	{
		if (!m_initialized)
		{
			return PowerUp.None;
		}
		if (m_currentState == State.Dying)
		{
			return PowerUp.None;
		}

		// Leave any power up if we are using it
		if (m_activePowerUp != PowerUp.None)
		{
			EndPowerUp();
		}

		// Random.Range with int bounds excludes its maximum, so this picks a slot from 1 to
		// m_maxPowerUp. For example, with a maximum of 3 in the default order, the result is
		// Magnetism, Shield or Cloak.
		m_activePowerUp = (PowerUp)m_powerups[UnityEngine.Random.Range(1, m_maxPowerUp + 1)];

		// Vertical levels only get power ups up to the Mega Jump, horizontal levels never get the Mega Jump
		if (m_mode == GameMode.Vertical && m_activePowerUp > PowerUp.MegaJump)
		{
			m_activePowerUp = PowerUp.MegaJump;
		}
		if (m_mode != GameMode.Vertical && m_activePowerUp == PowerUp.MegaJump)
		{
			m_activePowerUp = PowerUp.Cloak;
		}

		switch (m_activePowerUp)
		{
		case PowerUp.MegaJump:
			ChangeState(State.MegaJumping);
			break;
		case PowerUp.Magnetism:
			Magnetism();
			break;
		case PowerUp.Shield:
			Shield();
			break;
		case PowerUp.Cloak:
			Cloak();
			break;
		case PowerUp.Spinjitzu:
			Spinjitsu();
			break;
		case PowerUp.GoldenNinja:
			GoldenNinja();
			break;
		}

		m_sceneController.m_activePowerUp = m_activePowerUp;
		return m_activePowerUp;
	}

	private void EndPowerUp()
	{
		if (!m_initialized)
		{
			return;
		}

		// Tells the HUD to stop its power-up display, then runs the matching end routine. A Mega
		// Jump ended this way still chains into its follow-up jump.
		m_hud.InterruptPowerUp();
		switch (m_activePowerUp)
		{
		case PowerUp.MegaJump:
			EndMegaJumping(true);
			break;
		case PowerUp.Magnetism:
			EndMagnetism();
			break;
		case PowerUp.Shield:
			EndShield(true);
			break;
		case PowerUp.Cloak:
			EndCloak();
			break;
		case PowerUp.Spinjitzu:
			EndSpinjitsu();
			break;
		case PowerUp.GoldenNinja:
			m_goldenNinja.GetComponent<GoldenNinja>().ZeroTime();
			EndGoldenNinja();
			break;
		}
		m_sceneController.m_activePowerUp = PowerUp.None;
	}

	public delegate void StateFnc ();
	/// <summary>
	/// Bundles the optional inputs for NextState. Each case reads only the fields its entry method
	/// needs, and unused fields keep their zero or null defaults.
	/// </summary>
	public struct StateArgument
	{
		public float floatArg;
		public Vector2 vector2Arg;
		public bool boolArg;
		public Vector3 vector3Arg;
		public StateFnc stateFncArg;
	}

	private State m_currentState;
	private Vector3 m_origin;
	private Vector3 m_destination;
	private Vector3 m_positionBuffer;
	/// <summary>
	/// Shared by every timed state as the start time. Idle, Run, RestartAtDie and several end
	/// handlers reset it to 0.
	/// </summary>
	private float m_originTime;
	private Vector3 m_speed;
	private int m_remainingLives;
	private Vector2 m_firstTouch;
	private PowerUp m_activePowerUp;
	private int m_maxPowerUp;
	private float m_magRemainingTime;
	private int m_shield;
	private float m_cloakRemainingTime;
	private float m_spinjitsuRemainingTime;
	[NonSerialized]
	public int m_killCount;
	private Spring m_lastSpring;
	private Platform m_lastPlatform;
	private StateFnc m_nextState;
	private float m_nextStateData;
	private float m_angle;
	private float m_magnitude;
	private int m_remainingCheckpointsForPowerup;
	private bool m_died;									// Flag to determine if last touch was caused by an accident or it was the first time reaching a checkpoint
	private Vector3 m_dieSpeed;								// Vector tracking speed while dying
	private bool m_cameraFollow;							// Flag to determine if camera is to follow or not the target Y axis
	private bool m_invincible;								// Flag to determine if a late collision can actually interrupt gameplay
	private bool has_techBalde;								// Flag to determine if it is necessary to update shape to techBlade on cloak deactivating
	private bool m_initialized;

	public bool IsPowerUpActive()
	{
		return m_activePowerUp != PowerUp.None;
	}

	private void ChangeModelTo (GameObject model)
	{
		m_animation.SaveTime ();
		Transform orModel = transform.Find("Model");
		// The new model is created at the old model's pose and parented to the player. The old one
		// is renamed before Destroy, which only takes effect at the end of the frame, so
		// transform.Find("Model") finds the new node straight away.
		GameObject auxModel = (GameObject)Instantiate (model, orModel.position, orModel.rotation);
		auxModel.transform.parent = transform;
		orModel.gameObject.name = "OldModel";
		Destroy (orModel.gameObject);
		auxModel.gameObject.name = "Model";
		m_playerFX.GetSpine ();
		m_animation.ReGetAnimator ();
	}

	private void ProcessKillCount()
	{
		// Exactly two kills award the dual bonus and three or more award the multi bonus, each
		// with a combo; zero or one kill scores nothing. The count is then reset.
		if (m_killCount == 2)
		{ 
			m_pointCounter.AddDestructionPoints(m_dualKillPoints);
			m_pointCounter.AddCombo();
		}
		if (m_killCount > 2)
		{
			m_pointCounter.AddDestructionPoints(m_multiKillPoints);
			m_pointCounter.AddCombo();
		}
		m_killCount = 0;
	}

	private bool IncrementAvailablePowerups()
	{
		// Slots run up to 6, since PowerUpCount is 7. At 6 the call returns false and nothing more
		// is unlocked.
		if (m_maxPowerUp + 1 < (int)PowerUp.PowerUpCount)
		{
			m_maxPowerUp++;
			m_summary.m_powerups = m_maxPowerUp;
			return true;
		}
		else
		{
			return false;
		}
	}

	public int GetPowerUpsAmount()
	{
		return m_maxPowerUp;
	}

	public void SetCheckpoint(GameplayBlock cp)
	{
		m_lastCheckpoint = cp;
	}
	public void ResetHorizontalScroll()
	{
		// Moving down to ground horizontally
		if (transform.position.y > 0f)
		{
			Debug.Log (transform.position + " " + m_cameraRail.transform.position + " " + m_blocksRoot.transform.position);
			m_blocksRoot.transform.Translate(Vector3.down * transform.position.y);
			m_cameraRail.transform.Translate(Vector3.down * transform.position.y);
			transform.Translate(Vector3.down * transform.position.y);
			Debug.Log (transform.position + " " + m_cameraRail.transform.position + " " + m_blocksRoot.transform.position);
		}

		// Shifts every block left by the checkpoint block's local x and then moves the root to x
		// 0, which puts the checkpoint block at the world origin.
		float relX = m_lastCheckpoint.transform.localPosition.x;
		for (int i = 0; i < m_blocksRoot.transform.childCount; i++)
		{
			m_blocksRoot.transform.GetChild(i).Translate(Vector3.left * relX);
		}
		
		// Make sure we put our level container at left wall (the end of gameplay block)
		m_blocksRoot.transform.Translate(Vector3.left * m_blocksRoot.transform.position.x);
		
		// Make sure we dont loose the meter
		m_pointCounter.RefreshPostion ();
	}

	/// <summary>
	/// Each cheat either sets a flag read elsewhere or unlocks a power-up slot, and every cheat is
	/// reported through LogCheat.
	/// </summary>
	public void DoCheat(Cheat cheat)
	{
		switch (cheat)
		{
		case Cheat.DoubleBricks:
			m_moreBricks = true;
			LogCheat("Double Lego Brick score value");
			break;
		case Cheat.DoubleShield:
			m_doubleShield = true;
			LogCheat("Double Shield");
			break;
		case Cheat.LongerCloaking:
			m_longerCloacking = true;
			LogCheat("Double length Cloaking power up");
			break;
		case Cheat.LongerMegaJump:
			m_longerMegaJump = true;
			LogCheat("50% longer Mega Jump");
			break;
		case Cheat.LongerSpinjitsu:
			m_longerSpinjitsu = true;
			LogCheat("50% longer Spinjitzu");
			break;
		case Cheat.UnlockCloacking:
			UnlockByCheat(PowerUp.Cloak);
			LogCheat("Unlock Cloaking Device");
			break;
		case Cheat.UnlockGoldenNinja:
			UnlockByCheat(PowerUp.GoldenNinja);
			LogCheat("Unlock Green Ninja");
			break;
		case Cheat.UnlockMagnetism:
			UnlockByCheat(PowerUp.Magnetism);
			LogCheat("Unlock Magnetism");
			break;
		case Cheat.UnlockMegaJump:
			UnlockByCheat(PowerUp.MegaJump);
			LogCheat("Unlock Mega Jump");
			break;
		case Cheat.UnlockSpinjitsu:
			UnlockByCheat(PowerUp.Spinjitzu);
			LogCheat("Unlock Spinjitzu Attack");
			break;
		}
	}

	public void UnlockByCheat (PowerUp powerup)
	{
		int i;
		// Finds the power-up's current slot by linear search.
		for (i = 0; m_powerups [i] != (int)powerup; i++) {}
		// Only a power-up past the unlocked range is moved. One already unlocked leaves the order
		// and m_maxPowerUp unchanged.
		if (i > m_maxPowerUp)
		{
			// Grows the unlocked range by one, shifts the entries between that slot and the found
			// one up by one, and drops the power-up into the new slot. For example, unlocking
			// Spinjitzu (5) with a maximum of 1 turns {0,1,2,3,4,5,6} into {0,1,5,2,3,4,6}.
			m_maxPowerUp++;
			int temp = m_powerups [i];
			for (int j = i - 1; j >= m_maxPowerUp; j--)
			{
				m_powerups [j + 1] = m_powerups[j];
			}
			m_powerups [m_maxPowerUp] = temp;
		}
	}

	public void LogCheat (string cheat)
	{ 
		// Sends a "Cheat Used" event to Tracking.instance with the cheat's description as its
		// single "cheat" parameter.
		Dictionary <string, string> parameters = new Dictionary<string, string>();
		parameters.Add("cheat", cheat);
		Tracking.instance.Log("Cheat Used", parameters); 
	}

	public bool IsMagnetic()
	{
		return m_magRemainingTime > 0;
	}

	public bool IsCloaked()
	{
		return m_cloakRemainingTime > 0;
	}

	public bool IsSpinning()
	{
		return m_spinjitsuRemainingTime > 0;
	}

	public bool IsDoublingBricks()
	{
		return m_moreBricks;
	}
}
