/*
 * Plays whole scenes end to end: character selection, dialog, level layout, climbing and running
 * moves, obstacles, enemies, bricks and power-ups, checkpoints, the boss, cheats, pause, summary
 * and camera zoom. Each test starts a scene through Play, moves frames with Host, and reads
 * results from named scene objects and UI widgets. ModelAnimation, Bricks, Score and BlockRoot
 * look their object up again on each use, so they always see the current scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = PlayerController.State;

public class GameTests
{
	static Animation ModelAnimation => Play.Hero.transform.Find("Model").GetComponent<Animation>();
	/// <summary>
	/// The bar's float value is cut to an int, so a partly filled bar below 1 reads as 0.
	/// </summary>
	static int Bricks => (int)GameObject.Find("Bricks").GetComponent<VFillingBar>().currentValue;
	static string Score => GameObject.Find("Points").GetComponent<VLabel>().text;

	[Fact]
	public void CharacterSelectionTurnsTheCameraAndLoadsTheIntro()
	{
		Play.Menu();
		Play.Click("Story");
		Play.Until(() => Application.loadedLevelName == "CharacterSelector");
		Transform pivot = GameObject.Find("CameraPivot").transform;

		// Within two frames of pressing right, the Select button names the next character and the
		// pivot has begun turning; the test then waits until it rests at exactly -90 degrees
		// around the up axis.
		Host.Press(KeyCode.RightArrow);
		Host.Frames(2);
		Assert.Equal("Select\nKai", GameObject.Find("Select").GetComponent<VButton>().text);
		Assert.NotEqual(Quaternion.identity, pivot.localRotation);
		Play.Until(() => pivot.localRotation == Quaternion.AngleAxis(-90, Vector3.up));
		Host.Frame();

		// Return confirms the choice, stores character index 1 and loads the Intro scene.
		Host.Press(KeyCode.Return);
		Play.Until(() => Application.loadedLevelName == "Intro");
		Assert.Equal(1, Play.Controller.m_selectedCharacter);
	}

	[Fact]
	public void DialogPausesTheGameUntilAKeyPassesTheLastNode()
	{
		Play.Menu();
		Play.Controller.m_selectedCharacter = 3;
		// With character 3 chosen, the Intro dialog freezes time (timeScale 0) and shows the first
		// node on the left with that character's name and face.
		Host.LoadScene("Intro");
		Host.Frame();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Intro1", GameObject.Find("LeftText").GetComponent<VLabel>().text);
		Assert.Equal("Cole", GameObject.Find("LeftName").GetComponent<VLabel>().text);
		Assert.Equal("FaceCole", GameObject.Find("LeftPicture").GetComponent<VTexture>().texture.name);

		// Each Space moves on one node: the second node speaks from the right, and the scene stays
		// Intro.
		Host.Press(KeyCode.Space);
		Host.Frame();
		Assert.Equal("Intro2", GameObject.Find("RightText").GetComponent<VLabel>().text);
		Assert.Equal("FaceCole", GameObject.Find("RightPicture").GetComponent<VTexture>().texture.name);
		Assert.Equal("Intro", Application.loadedLevelName);

		// A Space on the last node loads Gameplay and restores time scale 1.
		Host.Press(KeyCode.Space);
		Play.Until(() => Application.loadedLevelName == "Gameplay");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheSelectedHeroIsBuiltWithItsMaterialsAndPlaysSideClips()
	{
		Play.Menu();
		Play.Controller.m_selectedCharacter = 2;
		Play.Controller.m_digiverse = true;
		Play.Controller.m_lastSeed = 10;
		// Character 2 in the Digiverse on seed 10; the built hero must have one Model child, the
		// selector index copied, its own slash texture, its particles on, one weapon under the
		// spine bone and the Cylinder001 renderer off.
		Host.LoadScene("GameplayDigiverso");
		Host.Frame();
		Transform hero = Play.Hero.transform;
		Assert.Single(hero.Cast<Transform>(), t => t.name == "Model");
		Assert.Equal(2, hero.GetComponent<CharacterSelector>().m_selectedCharacter);
		Assert.Equal("SlashJay", hero.Find("LeftAttackPlane").renderer.material.mainTexture.name);
		Assert.True(hero.Find("Spinjitsu/Particles2").gameObject.activeSelf);
		Assert.Single(hero.Find("Model/Armature/base/root/Spine_01/weapon").Cast<Transform>());
		Assert.False(hero.Find("Model/Cylinder001").renderer.enabled);

		Play.Click("Resume");
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		Play.Leave();
		Host.Frame();
		// On the first frame after leaving, only the left grab clip has advanced, because the hero
		// starts on the left wall.
		Assert.True(ModelAnimation["grab_left"].time > 0);
		Assert.Equal(0f, ModelAnimation["grab_right"].time);
	}

	[Fact]
	public void LevelIsLaidFromTheSeedWithMocksSwappedAndRegeneratesTheSame()
	{
		Play.Gameplay(10);
		Transform root = GameObject.FindGameObjectWithTag("BlockRoot").transform;
		// A snapshot of each child's name and position, compared later to prove that regenerating
		// gives the same layout.
		string[] layout = root.Cast<Transform>().Select(t => t.name + t.position).ToArray();
		// Seed 10 lays out a checkpoint, two climbing blocks and a checkpoint, with the top
		// checkpoint at y 100.
		Assert.Equal(new[] { "Checkpoint(Clone)", "ClimbBlock(Clone)", "ClimbBlock(Clone)", "Checkpoint(Clone)" }, root.Cast<Transform>().Select(t => t.name));
		Assert.Equal(100f, root.GetChild(3).position.y);
		Transform block = root.GetChild(1);
		Assert.NotNull(block.Find("Brick(Clone)"));
		// The mock Brick child has been swapped for a spawned clone.
		Assert.Null(block.Find("Brick"));
		Assert.Equal(2, block.Cast<Transform>().Where(t => t.GetComponent<GraphicBlock>() != null).Sum(t => t.GetComponent<GraphicBlock>().m_size));
		Assert.False(Play.Level.IsGeneratingLevel());
		Transform rail = GameObject.FindGameObjectWithTag("CameraRail").transform;
		// Moving the camera rail 200 up deactivates the brick, and moving it back reactivates it,
		// so blocks far from the camera are switched off.
		rail.position += Vector3.up * 200;
		Host.Frame();
		Assert.False(block.Find("Brick(Clone)").gameObject.activeSelf);
		rail.position -= Vector3.up * 200;
		Host.Frame();
		Assert.True(block.Find("Brick(Clone)").gameObject.activeSelf);

		// Regenerate with the same seed needs some frames to finish, then reproduces the snapshot
		// exactly; PreCache leaves no Cache object behind and does not change the layout.
		Play.Level.Regenerate();
		Host.Frames(10);
		Assert.Equal(layout, root.Cast<Transform>().Select(t => t.name + t.position).ToArray());
		Play.Level.PreCache();
		Assert.Null(GameObject.Find("Cache"));
		Assert.Equal(layout, root.Cast<Transform>().Select(t => t.name + t.position).ToArray());

		Transform brick = root.GetChild(1).Find("Brick(Clone)");
		// Next frame, the position fixer snaps the registered brick to local (0, 15, 0).
		Play.Level.GetComponent<ObjectPositionFixer>().AddObject(brick.gameObject);
		Host.Frame();
		Assert.Equal(new Vector3(0, 15, 0), brick.localPosition);
	}

	[Fact]
	public void ClimbingJumpingAndAttackingOnTheWalls()
	{
		Play.Gameplay(10);
		Play.Leave();
		Assert.Equal(new Vector3(-4, 29, 0), Play.Position);
		Transform rail = GameObject.FindGameObjectWithTag("CameraRail").transform;

		// Fifteen frames of up lift both the hero and the camera rail above y 31; one frame after
		// release, the hero is Idle.
		Host.Hold(KeyCode.UpArrow);
		Host.Frames(15);
		Assert.Equal(State.Climbing, Play.State);
		Assert.True(Play.Position.y > 31);
		Assert.True(rail.position.y > 31);
		Host.Release(KeyCode.UpArrow);
		Host.Frame();
		Assert.Equal(State.Idle, Play.State);

		// Right jumps across to the far wall at x 4; left control then attacks and carries the
		// hero back to x -4, and the attack has ended by Idle.
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.Jumping, Play.State);
		Play.Until(() => Play.State == State.Idle);
		Assert.Equal(4f, Play.Position.x);

		Host.Press(KeyCode.LeftControl);
		Host.Frame();
		Assert.True(Play.Hero.IsAttacking());
		Play.Until(() => Play.State == State.Idle);
		Assert.Equal(-4f, Play.Position.x);
		Assert.False(Play.Hero.IsAttacking());
	}

	static Transform BlockRoot => GameObject.FindGameObjectWithTag("BlockRoot").transform;

	[Fact]
	public void RunningJumpingRollingAndSlidingWithCooldowns()
	{
		Play.Gameplay(11);
		Play.Leave();
		Assert.Equal(State.Running, Play.State);
		// In running mode the world moves rather than the hero: the block root's x drops each
		// frame.
		float x = BlockRoot.position.x;
		Host.Frame();
		Assert.True(BlockRoot.position.x < x);

		// Up gives a horizontal jump that is above y 1 after five frames; the roll begins on the
		// ground at y 0.
		Host.Press(KeyCode.UpArrow);
		Host.Frames(5);
		Assert.Equal(State.HorizontalJumping, Play.State);
		Assert.True(Play.Position.y > 1);
		Play.Until(() => Play.State == State.HorizontalJumpingRoll);
		Assert.Equal(0f, Play.Position.y);
		Play.Until(() => Play.State == State.Running);

		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.RunAttacking, Play.State);
		Play.Until(() => Play.State == State.Running);
		// A second run attack right after the first one ends is ignored, but one three frames
		// later goes through, which shows a short cooldown.
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.Running, Play.State);
		Host.Frames(3);
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.RunAttacking, Play.State);
		Play.Until(() => Play.State == State.Running);

		// Sliding cuts the box collider's height from 2 to 2/3, and it is restored once the hero
		// runs again.
		Host.Press(KeyCode.DownArrow);
		Host.Frame();
		Assert.Equal(State.HorizontalSliding, Play.State);
		Assert.Equal(2f / 3, ((BoxCollider)Play.Hero.collider).size.y, 4);
		Play.Until(() => Play.State == State.Running);
		Assert.Equal(2f, ((BoxCollider)Play.Hero.collider).size.y, 4);

		Host.Frames(10);
		// Left control while running gives a jump attack that ends back at (0, 0, 5).
		Host.Press(KeyCode.LeftControl);
		Host.Frame();
		Assert.Equal(State.HorizontalJumpAttacking, Play.State);
		Assert.True(Play.Hero.IsAttacking());
		Play.Until(() => Play.State == State.Running);
		Assert.Equal(new Vector3(0, 0, 5), Play.Position);

		// A running stretch after a climbing one lies on the hero's level.
		Play.Gameplay(191062);
		Play.Leave();
		// Placed just below the top checkpoint at y 100, the climb soon reaches checkpoint 1 and
		// the next stretch is a running one.
		Play.Hero.transform.position = new Vector3(-4, 94, 0);
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Play.Controller.m_lastCheckpointReached == 1);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		Play.Leave();
		Assert.Equal(State.Running, Play.State);
		// Bricks only rise if the hero runs into that stretch's bricks, which needs the stretch to
		// lie at the hero's height.
		Play.Until(() => Bricks > 0);
	}

	[Fact]
	public void RunAttackBreaksObstaclesForPointsAndGrabbersHoldTheHero()
	{
		Play.Gameplay(11);
		// Muting before play starts is what the grabber's audio source must reflect later.
		Play.Controller.Mute(true);
		Play.Leave();
		Play.Until(() => BlockRoot.position.x < -35);
		int before = int.Parse(Score);
		// Refreshing the counter's position may change the score by at most one point over two
		// frames; the run attack then adds at least 25.
		Play.Hero.GetComponent<PointCounter>().RefreshPostion();
		Host.Frames(2);
		Assert.InRange(int.Parse(Score), before, before + 1);
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.RunAttacking, Play.State);
		Play.Until(() => Play.State == State.Running);
		Assert.True(int.Parse(Score) >= before + 25);

		// A grabber holds the hero: GrabJump is expected, 60 frames pass with no escape, and up
		// frees the hero with a horizontal jump.
		Play.Until(() => Play.State == State.Grabbed);
		Assert.Equal(InputHandler.ExpectedInput.GrabJump, Play.Input.m_expectedInput);
		Assert.True(GameObject.Find("Grabber(Clone)").GetComponent<AudioSource>().mute);
		Host.Frames(60);
		Assert.Equal(State.Grabbed, Play.State);
		Host.Press(KeyCode.UpArrow);
		Host.Frame();
		Assert.Equal(State.HorizontalJumping, Play.State);
	}

	[Fact]
	public void HarmfulObstacleKillsAndTheHeroRestartsAtTheCheckpoint()
	{
		Play.Gameplay(10);
		Play.Leave();
		Obstacle thrower = BlockRoot.GetChild(1).Find("OilyObstacle(Clone)").GetComponent<Obstacle>();
		// Turns the oily obstacle into a thrower that spawns a bare Missile object from its own
		// position every 0.2 s; one must exist within eight frames.
		thrower.m_throwingObject = new GameObject("Missile");
		thrower.m_throwingPosition = thrower.transform;
		thrower.m_throwingTime = 0.2f;
		Host.Frames(8);
		Assert.NotNull(GameObject.Find("Missile(Clone)"));
		Host.Hold(KeyCode.UpArrow);
		// Climbing into it kills the hero between y 47 and 50, who then waits at the checkpoint at
		// (0, 0, 5) until Skip is expected.
		Play.Until(() => Play.State == State.Dying);
		Assert.InRange(Play.Position.y, 47f, 50f);
		Play.Until(() => Play.State == State.WaitingCheckpoint);
		Assert.Equal(new Vector3(0, 0, 5), Play.Position);
		Assert.Equal(State.WaitingCheckpoint, Play.State);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
	}

	[Fact]
	public void EnemyKillsAnUnarmedRunnerAndFallingOffScreenKillsAClimber()
	{
		Play.Gameplay(11);
		Play.Leave();
		GameObject enemy = BlockRoot.GetChild(1).Find("Enemy(Clone)").gameObject;
		// An enemy moved to x 3 lies on the runner's path, and running into it unarmed kills the
		// hero.
		enemy.transform.position = new Vector3(3, 0, 0);
		Play.Until(() => Play.State == State.Dying);

		Play.Gameplay(10);
		Play.Leave();
		// A climber placed at y 0 dies in the same frame.
		Play.Hero.transform.position = new Vector3(-4, 0, 0);
		Host.Frame();
		Assert.Equal(State.Dying, Play.State);
	}

	[Fact]
	public void BricksFillTheBarAndAFullBarGrantsAPowerUp()
	{
		Play.Gameplay(10);
		// With one brick per power-up, the first brick fills the bar, which empties as a power-up
		// starts.
		Play.Hero.GetComponent<BrickGrabber>().bricksToPowerUp = 1;
		Play.Leave();
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Bricks == 0 && Play.Hero.IsPowerUpActive());
		Host.Release(KeyCode.UpArrow);
		// The grant is magnetism: its icon and label show, and its effect is attached under the
		// spine bone and removed once the power-up ends.
		Play.Until(() => Play.Hero.IsMagnetic());
		Host.Frame();
		Assert.True(GameObject.Find("IconMagnetism").GetComponent<VWidget>().active);
		Assert.False(GameObject.Find("IconShield").GetComponent<VWidget>().active);
		Assert.Equal("Magnetism", GameObject.Find("PowerLabel").GetComponent<VLabel>().text);
		Assert.NotNull(Play.Hero.transform.Find("Model/Armature/base/root/Spine_01/Spine_02/MagnetFX(Clone)"));
		Assert.Equal(PlayerController.PowerUp.Magnetism, Play.Controller.m_activePowerUp);
		Play.Until(() => !Play.Hero.IsMagnetic());
		Host.Frame();
		Assert.Null(Play.Hero.transform.Find("Model/Armature/base/root/Spine_01/Spine_02/MagnetFX(Clone)"));
	}

	[Fact]
	public void CheckpointSavesProgressOffersAPowerUpAndWaitsForAnyKey()
	{
		Play.Gameplay(10);
		Play.Leave();
		Play.Hero.transform.position = new Vector3(-4, 94, 0);
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.EnteringCheckpoint);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.WaitingCheckpoint);
		// Reaching the checkpoint saves checkpoint 1, the level's seed and the LastCheckpoint
		// pref, and offers a shield.
		Assert.Equal(1, Play.Controller.m_lastCheckpointReached);
		Assert.Equal(Play.Level.m_lastSeed, Play.Controller.m_lastSeed);
		Assert.Equal(1, PlayerPrefs.GetInt("LastCheckpoint"));
		Assert.True(GameObject.Find("Aquire").GetComponent<VWidget>().active);
		Assert.Equal("Checkpoint 1/3", GameObject.Find("CheckpointLabel").GetComponent<VLabel>().text);
		Assert.Equal("Shield", GameObject.Find("PowerName").GetComponent<VLabel>().text);

		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		// After Skip is expected, any key (here A) leaves the checkpoint and hides the offer.
		Host.Press(KeyCode.A);
		Host.Frame();
		Assert.Equal(State.ExitingCheckpoint, Play.State);
		Assert.False(GameObject.Find("Aquire").GetComponent<VWidget>().active);
	}

	[Fact]
	public void LastLifeInInfiniteModeEndsInTheSummary()
	{
		Play.Gameplay(10, story: false);
		// Three lives, each lost by climbing into harm; each wait ends either when the scene
		// leaves Gameplay or when Skip is expected, and after the last death the Summary opens
		// with no outro.
		for (int life = 3; life > 0; life--)
		{
			Assert.Equal(life.ToString(), GameObject.Find("LivesLabel").GetComponent<VLabel>().text);
			Play.Leave();
			Host.Hold(KeyCode.UpArrow);
			Play.Until(() => Play.State == State.Dying);
			Host.Release(KeyCode.UpArrow);
			Play.Until(() => Application.loadedLevelName != "Gameplay" || Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		}
		Play.Until(() => Application.loadedLevelName == "Summary");
		Assert.Equal("Summary", Application.loadedLevelName);
		Assert.False(Play.Controller.m_toOutro);
	}

	[Fact]
	public void BeatingTheBossStopsTheHeroSavesTheWinAndShowsTheSummary()
	{
		Play.Menu();
		// The cheat button sets the boss flag and relabels itself.
		Play.Click("BossCheat");
		Assert.True(Play.Controller.m_bossCheat);
		Assert.Equal("Deact. Boss", GameObject.Find("BossCheat").GetComponent<VButton>().text);
		Host.LoadScene("Gameplay");
		Host.Frame();
		Play.Click("Resume");
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		Play.Leave();
		Boss boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Boss>();
		bool jumpedOver = false, returned = false;
		float fled = float.MinValue, lastX = float.MaxValue;
		// A bot runs for up to 3000 frames: while running, it jumps over any boss attack right of
		// x 0, and otherwise it run-attacks a boss that is closing in below x 4.
		for (int i = 0; i < 3000 && Play.State != State.Stopping; i++)
		{
			GameObject attack = GameObject.Find("BossAttack(Clone)");
			float bossX = boss.transform.position.x;
			if (Play.State == State.Running && attack != null && attack.transform.position.x > 0) { Host.Press(KeyCode.LeftControl); jumpedOver = true; }
			else if (Play.State == State.Running && bossX < 4 && bossX < lastX) Host.Press(KeyCode.RightArrow);
			lastX = bossX;
			Host.Frame();
			// While the boss has one hit left, fled tracks its furthest x; it counts as returned
			// once it comes more than one unit back.
			if (boss.m_hits == 1) fled = Mathf.Max(fled, boss.transform.position.x);
			if (boss.m_hits == 1 && boss.transform.position.x < fled - 1) returned = true;
		}
		Assert.True(jumpedOver);
		Assert.True(returned);
		Assert.Equal(0, boss.m_hits);
		Play.Until(() => Application.loadedLevelName == "Summary");
		Assert.True(Play.Controller.m_bossDefeated);
		Assert.True(Play.Controller.m_toOutro);
		// The win is stored in the pref, and the summary leads on to the outro.
		Assert.Equal(1, PlayerPrefs.GetInt("BossDefeatedOnce"));
	}

	[Fact]
	public void BossCheckpointPlaysTheCinematicWithItsDialogsThenWaits()
	{
		Play.Gameplay(10);
		// No checkpoints before the fight, so after regenerating, the first checkpoint is the boss
		// one; y 93 puts the hero just below it.
		Play.Level.m_checkpointsToBossfight = 0;
		Play.Level.Regenerate();
		Host.Frames(5);
		Play.Leave();
		Play.Hero.transform.position = new Vector3(-4, 93, 0);
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.EnteringBossCheckpoint);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.CinematicBossEntrance);
		Assert.NotNull(GameObject.Find("CinematicBoss(Clone)"));
		Play.Until(() => Play.State == State.CinematicBoom);
		// At the boom, time is frozen and the taunt shows; each Space moves the cinematic on, and
		// at the end the cinematic boss is gone and the fight is on.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("BossTaunt", GameObject.Find("LeftText").GetComponent<VLabel>().text);
		Host.Press(KeyCode.Space);
		Play.Until(() => Play.State == State.CinematicBossEscape);
		Assert.True(GameObject.Find("BrokenGoldenStatue") != null);
		Assert.Equal("BossFlees", GameObject.Find("RightText").GetComponent<VLabel>().text);
		Host.Press(KeyCode.Space);
		Play.Until(() => Play.State == State.WaitingCheckpoint);
		Assert.Null(GameObject.Find("CinematicBoss(Clone)"));
		Assert.True(Play.Level.InBossFight());
	}

	[Fact]
	public void CheatFacesSpellACodeThatActivatesItsCheat()
	{
		Play.Gameplay(10);
		// Clicking a face cycles its picture; that code makes TryCheat double bricks, and two more
		// clicks give a code that matches nothing, shown as ---.
		Play.Click("Face0");
		Assert.Equal("Face1", GameObject.Find("Face0").GetComponent<VButton>().style.normal.background.name);
		Play.Click("TryCheat");
		Assert.True(Play.Hero.IsDoublingBricks());
		Assert.Equal("DoubleBricks", GameObject.Find("CheatStatus").GetComponent<VLabel>().text);

		Play.Click("Face0");
		Play.Click("Face0");
		Play.Click("TryCheat");
		Assert.Equal("---", GameObject.Find("CheatStatus").GetComponent<VLabel>().text);

		Play.Leave();
		Play.Input.m_cheats = true;
		// With cheats on, P starts a power-up.
		Host.Press(KeyCode.P);
		Play.Until(() => Play.Hero.IsPowerUpActive());
	}

	[Fact]
	public void PauseStopsTimeAndInputUntilResumed()
	{
		Play.Gameplay(11);
		Play.Leave();
		// Pause freezes time, turns off input and holds the block root still for five frames;
		// Resume restores all three and hides Help.
		Play.Click("Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Play.Input.enabled);
		float x = BlockRoot.position.x;
		Host.Frames(5);
		Assert.Equal(x, BlockRoot.position.x);

		Play.Click("Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Play.Input.enabled);
		Assert.False(GameObject.Find("Help").GetComponent<VWidget>().active);
		Host.Frame();
		Assert.True(BlockRoot.position.x < x);
	}

	[Fact]
	public void SummaryShowsTheRunAndAnyKeyLeaves()
	{
		Play.Menu();
		SummaryCollector run = Play.Controller.GetComponent<SummaryCollector>();
		// Values set on the collector must appear as drawn text, with the face texture of
		// character 1.
		run.m_bricksCollected = 12; run.m_checkpoints = 3; run.m_combosMade = 2; run.m_destructionPoints = 40; run.m_distanceTravelled = 250; run.m_totalPoints = 290;
		Play.Controller.m_selectedCharacter = 1;
		Host.LoadScene("Summary");
		Host.Frame();
		string[] shown = { "Kai", "12", "2", "40", "250", "290" };
		Assert.All(shown, text => Assert.NotEmpty(World.Drawn(text)));
		Assert.Equal("SummaryKai", GameObject.Find("Face").GetComponent<VTexture>().texture.name);

		// With m_toOutro set, Space goes to the Outro, and a further Space goes to MainMenu.
		Play.Controller.m_toOutro = true;
		Host.Press(KeyCode.Space);
		Play.Until(() => Application.loadedLevelName == "Outro");
		Host.Frame();
		Host.Press(KeyCode.Space);
		Play.Until(() => Application.loadedLevelName == "MainMenu");
	}

	[Fact]
	public void CameraZoomsOutToRunAndInAtTheCheckpointOnceEachWay()
	{
		Play.Gameplay(11);
		Animation zoom = Camera.main.GetComponent<Animation>();
		// Space starts play and the zoom-out; a second ZoomOut only logs a warning, ZoomIn plays
		// its clip, and a second ZoomIn warns again.
		Host.Press(KeyCode.Space);
		Host.Frames(2);
		Assert.True(zoom["Camera_ZoomOut"].time > 0);
		CameraControl control = GameObject.FindGameObjectWithTag("CameraRail").GetComponent<CameraControl>();
		control.ZoomOut();
		Assert.True(World.Logged("Warning", "Camera already zoomed out"));
		control.ZoomIn();
		Host.Frame();
		Assert.True(zoom["Camera_ZoomIn"].time > 0);
		control.ZoomIn();
		Assert.True(World.Logged("Warning", "Camera already zoomed in"));
	}
}
