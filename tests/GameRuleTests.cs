/*
 * Drives the game scenes through the Play and Host helpers to check gameplay rules: each test
 * loads a level from a seed, steps frames, feeds keys, touches or tilt, and asserts the hero's
 * state, position and counters. ClimbFrom places the hero and holds the up key, so a test starts
 * climbing at a chosen height. Granted repeatedly fires the power-up cheat and collects which
 * power-ups became active. Touch sets one touch for some frames and then clears all touches. In
 * these tests, seed 10 gives a climbing level and seed 11 a running one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = PlayerController.State;
using PowerUp = PlayerController.PowerUp;

public class GameRuleTests
{
	/// <summary>
	/// Moves the hero to (x, y) and leaves the up key held, so the next frames climb from there;
	/// each caller releases the key itself when it needs to.
	/// </summary>
	static void ClimbFrom(float x, float y)
	{
		Play.Hero.transform.position = new Vector3(x, y, 0);
		Host.Hold(KeyCode.UpArrow);
	}

	[Fact]
	public void PlatformHoldsTheHeroUntilASlingJumpToTheOtherWall()
	{
		Play.Gameplay(10);
		Play.Leave();
		// From y 52 the climb reaches the platform: the hero stops at y 57 in StandCharging, and
		// the input handler then waits for a sling.
		ClimbFrom(4, 52);
		Play.Until(() => Play.State == State.StandCharging);
		Assert.Equal(InputHandler.ExpectedInput.Sling, Play.Input.m_expectedInput);
		Assert.Equal(new Vector3(4, 57, 0), Play.Position);
		Host.Frames(10);
		Assert.True(GameObject.Find("JumpArrow").GetComponent<VWidget>().active);
		// Releasing up and pressing left control starts the sling in the very next frame; the hero
		// lands on the opposite wall at x -4.
		Host.Release(KeyCode.UpArrow);
		Host.Press(KeyCode.LeftControl);
		Host.Frame();
		Assert.Equal(State.StandJumping, Play.State);
		Play.Until(() => Play.State == State.Idle);
		Assert.Equal(-4f, Play.Position.x);
	}

	[Fact]
	public void SpringThrowsTheHeroToTheOtherWallBeyondTheJumpLimit()
	{
		Play.Gameplay(10);
		Play.Leave();
		// From y 41 the spring throws the hero with no extra key; the landing must be on the other
		// wall and above y 54 (44 + 10).
		ClimbFrom(4, 41);
		Play.Until(() => Play.State == State.Jumping);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.Idle);
		Assert.Equal(-4f, Play.Position.x);
		Assert.True(Play.Position.y > 44 + 10);
	}

	[Fact]
	public void OilMakesTheHeroSlideAndClimbingCannotStopIt()
	{
		Play.Gameplay(10);
		Play.Leave();
		ClimbFrom(4, 29);
		Play.Until(() => Play.State == State.Sliding);
		// Keeps the height at which the slide began, so the test can show that pressing up again
		// during the slide still lets the hero drop.
		float y = Play.Position.y;
		Host.Release(KeyCode.UpArrow);
		Host.Frame();
		Host.Press(KeyCode.UpArrow);
		Host.Frames(3);
		Assert.Equal(State.Sliding, Play.State);
		Assert.True(Play.Position.y < y);

		Play.Gameplay(10);
		Play.Leave();
		// Same level again, but the oily obstacle is flagged as harmful; the wait accepts either
		// state, and three frames later the hero must be Dying, not sliding.
		GameObject.Find("OilyObstacle(Clone)").GetComponent<Obstacle>().m_doesHarm = true;
		ClimbFrom(4, 29);
		Play.Until(() => Play.State == State.Dying || Play.State == State.Sliding);
		Host.Frames(3);
		Assert.Equal(State.Dying, Play.State);
	}

	[Fact]
	public void TwoKillsInOneAttackMakeACombo()
	{
		Play.Gameplay(11);
		Play.Leave();
		Transform root = GameObject.FindGameObjectWithTag("BlockRoot").transform;
		Transform block = root.GetChild(1);
		// Puts the second block's enemy two units right of its obstacle, so that one run attack
		// hits both.
		block.Find("Enemy(Clone)").position = block.Find("Obstacle(Clone)").position + Vector3.right * 2;
		// Running levels scroll the block root leftward; past x -35 the attack reaches that block.
		Play.Until(() => root.position.x < -35);
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Play.Until(() => Play.State == State.Running);
		PointCounter points = Play.Hero.GetComponent<PointCounter>();
		Assert.Equal(1, points.m_combos);
		Assert.Equal(0, Play.Hero.m_killCount);
	}

	/// <summary>
	/// The generated blocks between checkpoints: every child of the block root whose GameplayBlock
	/// is not a checkpoint.
	/// </summary>
	static Transform[] Stretch => GameObject.FindGameObjectWithTag("BlockRoot").transform.Cast<Transform>().Where(t => !t.GetComponent<GameplayBlock>().m_isCheckpoint).ToArray();

	[Fact]
	public void CheckpointGapsGrowByTheirStepUpToTheCapAndLateTiersKeepTheStretchsKind()
	{
		Play.Gameplay(10, story: false);
		Transform root = GameObject.FindGameObjectWithTag("BlockRoot").transform;
		int lateClimbs = 0;
		// For each of 30 checkpoints, the last child is reached by calling GenerateNextLevel; it
		// must become the first child, and the stretch holds min(2 + checkpoint, 4) blocks (3 at
		// checkpoint 1, then 4 from checkpoint 2 on), all of the kind that matches the
		// checkpoint's mode.
		for (int checkpoint = 1; checkpoint <= 30; checkpoint++)
		{
			GameplayBlock reached = root.GetChild(root.childCount - 1).GetComponent<GameplayBlock>();
			reached.GenerateNextLevel();
			Host.Frames(8);
			Assert.Same(reached.transform, root.GetChild(0));
			Assert.Equal(System.Math.Min(2 + checkpoint, 4), Stretch.Length);
			Assert.All(Stretch, t => Assert.Equal(reached.m_mode == PlayerController.GameMode.Vertical ? "ClimbBlock(Clone)" : "RunBlock(Clone)", t.name));
			// Counts vertical stretches from checkpoint 14 on; at least one must appear, so late
			// tiers still produce climbing stretches.
			if (checkpoint >= 14 && reached.m_mode == PlayerController.GameMode.Vertical) lateClimbs++;
		}
		Assert.True(lateClimbs > 0);

		// A saved game resumes with the gap it had at its checkpoint, with any step and no tiers set.
		Play.Menu();
		Play.TuneLevel(l => { l.m_stepCheckpointGap = 2; l.m_checkpointsPerDifficulty = 0; });
		Play.Controller.m_lastCheckpointReached = 1;
		Play.Controller.m_lastSeed = 10;
		Host.LoadScene("Gameplay");
		Host.Frames(8);
		Assert.Equal(4, Stretch.Length);
	}

	/// <summary>
	/// Loads the seed with six saved power-ups and cheats on, presses P once every 60 frames for
	/// `times` presses (8 gives up to 480 frames), and records the active power-up each frame. It
	/// stops early if the scene leaves Gameplay and drops None, so only the granted kinds remain.
	/// </summary>
	static HashSet<PowerUp> Granted(int seed, int times)
	{
		Play.Gameplay(seed, savedPowerups: 6);
		Play.Leave();
		Play.Input.m_cheats = true;
		HashSet<PowerUp> seen = new HashSet<PowerUp>();
		for (int i = 0; i < times * 60; i++)
		{
			if (i % 60 == 0) Host.Press(KeyCode.P);
			Host.Frame();
			if (Application.loadedLevelName != "Gameplay") break;
			seen.Add(Play.Controller.m_activePowerUp);
		}
		seen.Remove(PowerUp.None);
		return seen;
	}

	[Fact]
	public void ClimbingLevelsGrantNothingAboveTheMegaJumpAndRunningLevelsNoMegaJump()
	{
		HashSet<PowerUp> climbing = Granted(10, 8);
		Assert.Contains(PowerUp.MegaJump, climbing);
		// Compares by enum order: no power-up declared after MegaJump may be granted on a climbing
		// level.
		Assert.DoesNotContain(climbing, p => p > PowerUp.MegaJump);
		HashSet<PowerUp> running = Granted(11, 8);
		Assert.DoesNotContain(PowerUp.MegaJump, running);
		Assert.True(running.Count > 1);
	}

	/// <summary>The first touch at a screen point (pixels, y up) in that phase, for one frame.</summary>
	static void Touch(TouchPhase phase, float x, float y = 300, int frames = 1)
	{
		// The touch is cleared after its frames, so the next call starts with no touch down;
		// passing frames repeats the same phase over them.
		Host.SetTouches(new Touch { phase = phase, position = new Vector2(x, y) });
		Host.Frames(frames);
		Host.SetTouches();
	}

	[Fact]
	public void OnATouchscreenAHeldTouchClimbsATapJumpsAndTheTiltSteersAMegaJump()
	{
		Play.Gameplay(10, savedPowerups: 6);
		Host.IsWebPlayer = false;
		Play.Leave();
		// A touch held at x 100 climbs, and ending it returns to Idle; a short tap at x 900 jumps.
		Touch(TouchPhase.Began, 100);
		Touch(TouchPhase.Stationary, 100, frames: 10);
		Assert.Equal(State.Climbing, Play.State);
		Touch(TouchPhase.Ended, 100);
		Assert.Equal(State.Idle, Play.State);
		Touch(TouchPhase.Began, 900);
		Touch(TouchPhase.Ended, 900);
		Assert.Equal(State.Jumping, Play.State);
		Play.Until(() => Play.State == State.Idle);

		Play.Input.m_cheats = true;
		// Presses P every 60 frames, for at most 600 frames, until a cheat grant starts a
		// MegaJump.
		for (int i = 0; i < 600 && Play.State != State.MegaJumping; i++)
		{
			if (i % 60 == 0) Host.Press(KeyCode.P);
			Host.Frame();
		}
		Assert.Equal(4f, Play.Position.x);
		Host.SetAcceleration(new Vector3(-0.6f, 0, 0));
		Host.Frames(6);
		// The steer moves a sixth of the way to the full tilt each frame, times the steer force of 10, from the second
		// frame: the hero moves before its input is read.
		Assert.Equal(4 - 10f / 30 * Enumerable.Range(1, 5).Sum(k => 1 - Mathf.Pow(5f / 6, k)), Play.Position.x, 3);

		Play.Gameplay(11);
		Host.IsWebPlayer = false;
		Play.Leave();
		// On the running seed, a tap at x 500 gives a horizontal jump.
		Touch(TouchPhase.Began, 500);
		Touch(TouchPhase.Ended, 500);
		Assert.Equal(State.HorizontalJumping, Play.State);
	}
}
