using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Drives the example's scenes with keys, clicks and frames.</summary>
static class Play
{
	/// <summary>The example's program started afresh, with the world and its language reset first.</summary>
	public static void Menu(string lang = null, string prefs = null)
	{
		World.Reset();
		Program.Setup(lang, prefs);
		Host.Seed(7);
		SoundPlayer.soundsOn = false;
		Host.Frame();
	}

	public static SceneController Controller => GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
	public static PlayerController Hero => GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
	public static InputHandler Input => Hero.GetComponent<InputHandler>();
	public static LevelAssembler Level => GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelAssembler>();
	public static Vector3 Position => Hero.transform.position;

	/// <summary>The hero's state, which the game keeps to itself.</summary>
	public static PlayerController.State State =>
		(PlayerController.State)typeof(PlayerController).GetField("m_currentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Hero);

	public static void Until(Func<bool> condition, int frames = 900)
	{
		for (int i = 0; i < frames && !condition(); i++) Host.Frame();
		Assert.True(condition(), "condition not reached by t=" + Time.time);
	}

	public static void Click(string name)
	{
		Host.Click(GameObject.Find(name).GetComponent<VWidget>().GetAbsoluteLocation().center);
		Host.Frame();
	}

	/// <summary>Gameplay in story mode from a saved seed, whose parity picks climbing (even) or running (odd);
	/// unlocked power-ups are saved as a story run saves them and loaded by the Story button.</summary>
	public static void Gameplay(int seed, bool story = true, int savedPowerups = 0)
	{
		Menu();
		if (savedPowerups > 0)
		{
			Controller.GetComponent<SummaryCollector>().m_powerups = savedPowerups;
			Controller.SaveSummaryOverworld();
			Click("Story");
		}
		Controller.m_historyMode = story;
		Controller.m_lastSeed = seed;
		Host.LoadScene("Gameplay");
		Host.Frame();
		Click("Resume");
		Until(() => Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
	}

	/// <summary>The example's Gameplay scene with the level controller's tuning changed before Awake, as in the inspector.</summary>
	public static void TuneLevel(Action<LevelAssembler> tune)
	{
		MethodInfo build = typeof(Scenes).GetMethod("Gameplay", BindingFlags.NonPublic | BindingFlags.Static);
		Host.Register("Gameplay", () => { build.Invoke(null, null); tune(Level); });
	}

	/// <summary>Any key leaves the checkpoint; the hero then waits for input of the level's kind.</summary>
	public static void Leave()
	{
		Host.Press(KeyCode.Space);
		Until(() => State == PlayerController.State.Idle || State == PlayerController.State.Running);
	}
}
