/*
 * Covers the main menu and the scene controller that persists across scenes: saving and loading
 * progress through a PlayerPrefs file, older save versions, deleting the save, loading through the
 * Loading scene, low-memory scenes, mode choice, menu windows, the Digiverse lock, the long press
 * for the terms, and help pages. SceneControllerObject builds the tagged object with controller,
 * summary collector and menu music; Controller finds it by tag on each use, so it follows
 * whichever instance is current.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static SceneController Controller => GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();

	/// <summary>The object every scene finds by its tag: SceneController, SummaryCollector, MusicController.</summary>
	static GameObject SceneControllerObject(string name = "SceneController")
	{
		GameObject go = World.Object(name);
		go.tag = "SceneController";
		go.AddComponent<SceneController>();
		go.AddComponent<SummaryCollector>();
		go.AddComponent<MusicController>().m_mainMenu = World.Clip("menu");
		return go;
	}

	[Fact]
	public void SceneControllerWakesOnceAndSavedProgressComesBack()
	{
		string prefs = Path.GetTempFileName();
		World.Load(() => SceneControllerObject());
		Host.PlayerPrefsFile = prefs;
		// After a scene load there is still exactly one controller, and it is the first one.
		SceneController first = Controller;
		Host.LoadScene("Test");
		Host.Frame();
		Assert.Same(first, GameObject.FindGameObjectsWithTag("SceneController").Single().GetComponent<SceneController>());
		// Sets progress and saves it; after World.Reset, a Menu scene with a fresh controller
		// reads the same prefs file back.
		first.m_lastCheckpointReached = 4; first.m_lastSeed = 99; first.m_lastCheckpointReachedDigi = 2; first.m_lastSeedDigi = 77;
		first.m_bossDefeated = true; first.m_bossDefeatedOnce = true; first.m_bossDefeatedDigi = true; first.m_bossDefeatedDigiOnce = true;
		first.m_selectedCharacter = 3;
		first.GetComponent<SummaryCollector>().m_bricksCollected = 21;
		first.SaveSummaryOverworld();

		World.Reset();
		Host.PlayerPrefsFile = prefs;
		Host.AbsoluteURL = "http://localhost/?lang=de";
		Host.Register("Menu", () => { World.Camera(); SceneControllerObject(); });
		Host.LoadScene("Menu");
		SceneController loaded = Controller;
		Assert.Equal((4, 99, 2, 77), (loaded.m_lastCheckpointReached, loaded.m_lastSeed, loaded.m_lastCheckpointReachedDigi, loaded.m_lastSeedDigi));
		Assert.True(loaded.m_bossDefeated && loaded.m_bossDefeatedOnce && loaded.m_bossDefeatedDigi && loaded.m_bossDefeatedDigiOnce);
		loaded.LoadSummaryOverworld();
		Assert.Equal(21, loaded.GetComponent<SummaryCollector>().m_bricksCollected);
		// Loading the summary restores the bricks and sets checkpoints to the saved last
		// checkpoint of 4, and the language comes from the URL's lang value.
		Assert.Equal(4, loaded.GetComponent<SummaryCollector>().m_checkpoints);
		Assert.Equal(3, loaded.m_selectedCharacter);
		Assert.True(loaded.m_historyMode);
		Assert.Equal("de", Locale.Instance.GetLanguageString());
		File.Delete(prefs);
	}

	[Fact]
	public void OlderSaveVersionsReadOnlyTheirKeysAndDeletingTheSaveLastsPastQuitting()
	{
		string prefs = Path.GetTempFileName();
		// A version 2 save: LastCheckpoint is read, while the digiverse checkpoint, the boss flag
		// and digiverse bricks keep their defaults.
		File.WriteAllLines(prefs, new[] { "Version\t2", "LastCheckpoint\t5", "LastCheckpointDigiverse\t6", "BossDefeatedOnce\t1", "BricksDigi\t8" });
		Play.Menu(null, prefs);
		Assert.Equal(5, Controller.m_lastCheckpointReached);
		Assert.Equal(0, Controller.m_lastCheckpointReachedDigi);
		Assert.False(Controller.m_bossDefeatedOnce);
		Assert.Equal("http://legal.example/go/7/cookie", Controller.GetURL(SceneController.LegalTextType.Cookies));
		Controller.LoadSummaryDigiverse();
		Assert.Equal(0, Controller.GetComponent<SummaryCollector>().m_bricksCollected);

		Host.Frame();
		Play.Click("OptionsButton");
		// Deleting the save sets Version to 0 in prefs, and after quitting and reopening, progress
		// is 0.
		Play.Click("DelSave");
		Assert.Equal(0, PlayerPrefs.GetInt("Version"));
		Host.Quit();
		Play.Menu(null, prefs);
		Assert.Equal(0, Controller.m_lastCheckpointReached);
		File.Delete(prefs);
	}

	[Fact]
	public void DigiverseSummaryRoundTripsAndMuteReachesHeroMusicAndLevel()
	{
		Play.Menu();
		SummaryCollector run = Play.Controller.GetComponent<SummaryCollector>();
		run.m_totalPoints = 500; run.m_powerups = 4;
		Play.Controller.m_lastCheckpointReachedDigi = 2;
		Play.Controller.SaveSummaryDigiverse();
		// Clear resets power-ups to 1, not 0; loading the digiverse summary brings back the saved
		// 500 points, 4 power-ups and checkpoint 2.
		run.Clear();
		Assert.Equal(1, run.m_powerups);
		Play.Controller.LoadSummaryDigiverse();
		Assert.Equal((500, 4, 2), (run.m_totalPoints, run.m_powerups, run.m_checkpoints));

		Play.Gameplay(11);
		// Mute clears m_sound and mutes every audio source on the hero, on the controller and on
		// the level's active objects.
		Play.Controller.Mute(true);
		Assert.False(Play.Controller.m_sound);
		Assert.All(World.All<AudioSource>(Play.Hero.gameObject), s => Assert.True(s.mute));
		Assert.All(World.All<AudioSource>(Play.Controller.gameObject), s => Assert.True(s.mute));
		AudioSource[] level = World.All<AudioSource>(GameObject.FindGameObjectWithTag("BlockRoot")).Where(s => s.gameObject.activeInHierarchy).ToArray();
		Assert.NotEmpty(level);
		Assert.All(level, s => Assert.True(s.mute));
	}

	[Fact]
	public void LoadSceneGoesThroughLoadingWhichShowsProgress()
	{
		Play.Menu();
		// LoadScene passes through Loading for one frame; progress reads 1 on arrival and 0 one
		// frame later.
		Play.Controller.LoadScene("Summary");
		Host.Frame();
		Assert.Equal("Loading", Application.loadedLevelName);
		Host.Frame();
		Assert.Equal("Summary", Application.loadedLevelName);
		Assert.Equal(1f, Play.Controller.GetProgress());
		Host.Frame();
		Assert.Equal(0f, Play.Controller.GetProgress());
	}

	[Fact]
	public void LowQualityLoadsTheLowScenesAndTheInfiniteIntroWaitsItsTimeOrAKey()
	{
		// The game started afresh on a device with little memory.
		Play.Menu();
		// Destroying the controller lets a fresh one wake in MainMenu on a 256 MB device: no high
		// quality and quality level 0.
		UnityEngine.Object.Destroy(Controller.gameObject);
		Host.Frame();
		Host.SystemMemorySize = 256;
		Host.LoadScene("MainMenu");
		Host.Frame();
		Assert.False(Controller.m_hq);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		// Infinite waits at least one frame before loading the low selector; its intro lasts 2 to
		// 2.1 s and then leads to GameplayLow.
		Play.Click("Infinite");
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Play.Until(() => Application.loadedLevelName == "CharacterSelectorLow");
		Host.Frames(20);
		Play.Click("Select");
		Play.Until(() => Application.loadedLevelName == "DummyIntro");
		float start = Time.time;
		Play.Until(() => Application.loadedLevelName != "DummyIntro");
		Assert.InRange(Time.time - start, 2f, 2.1f);
		Play.Until(() => Application.loadedLevelName == "GameplayLow");
		Play.Click("Resume");
		Assert.NotEmpty(World.Drawn("Pause"));
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);

		Play.Menu();
		// The infinite intro also ends early on a key.
		Controller.LoadScene("DummyIntro");
		Play.Until(() => Application.loadedLevelName == "DummyIntro");
		Host.Frame();
		Assert.NotEmpty(World.Drawn("Get ready"));
		Host.Press(KeyCode.Space);
		Play.Until(() => Application.loadedLevelName == "Gameplay", 5);
	}

	[Fact]
	public void SkipSelectionIntroRewritesTheTargetOnlyWithSavedProgress()
	{
		Play.Menu();
		GameObject story = GameObject.Find("Story");
		// With no checkpoint reached, Story still targets character selection; with checkpoint 2
		// it goes straight to Gameplay.
		Play.Controller.m_lastCheckpointReached = 0;
		Play.Click("Story");
		Assert.Equal("CharacterSelector", story.GetComponent<SceneChangerButton>().m_newScene);
		Play.Controller.m_lastCheckpointReached = 2;
		Play.Click("Story");
		Assert.Equal("Gameplay", story.GetComponent<SceneChangerButton>().m_newScene);
	}

	[Fact]
	public void ModeSelectResetsAfterABeatenBossLoadsSavedProgressOtherwiseAndInfiniteClears()
	{
		Play.Menu();
		SummaryCollector run = Play.Controller.GetComponent<SummaryCollector>();
		run.m_bricksCollected = 30;
		Play.Controller.m_lastCheckpointReached = 3;
		// Story with saved progress reloads the saved summary, so 30 bricks replace 99.
		Play.Controller.SaveSummaryOverworld();
		run.m_bricksCollected = 99;
		Play.Click("Story");
		Assert.True(Play.Controller.m_historyMode);
		Assert.Equal(30, run.m_bricksCollected);

		Play.Menu();
		// After a beaten boss, Story resets the checkpoint, the boss flag, the bricks and the
		// LastCheckpoint pref, and writes Version 5.
		Play.Controller.m_bossDefeated = true;
		Play.Controller.m_lastCheckpointReached = 3;
		Play.Controller.GetComponent<SummaryCollector>().m_bricksCollected = 30;
		Play.Click("Story");
		Assert.Equal(0, Play.Controller.m_lastCheckpointReached);
		Assert.False(Play.Controller.m_bossDefeated);
		Assert.Equal(0, Play.Controller.GetComponent<SummaryCollector>().m_bricksCollected);
		Assert.Equal(0, PlayerPrefs.GetInt("LastCheckpoint"));
		Assert.Equal(5, PlayerPrefs.GetInt("Version"));

		Play.Menu();
		Play.Controller.GetComponent<SummaryCollector>().m_bricksCollected = 30;
		// Infinite turns off history mode and clears bricks.
		Play.Click("Infinite");
		Assert.False(Play.Controller.m_historyMode);
		Assert.Equal(0, Play.Controller.GetComponent<SummaryCollector>().m_bricksCollected);
	}

	static VWidget Widget(string name) => GameObject.Find(name).GetComponent<VWidget>();
	static bool Greyed(string name) => GameObject.Find(name).GetComponent<VButton>().greyed;

	[Fact]
	public void WindowsGreyTheOthersButtonsAndGoBack()
	{
		Play.Menu();
		// On the main window the delete-save button is greyed; Options greys the main buttons and
		// ungreys it, and Back undoes both.
		Assert.True(Greyed("DelSave"));
		Assert.False(Greyed("Story"));
		Assert.False(Widget("Options").active);

		Play.Click("OptionsButton");
		Assert.False(Greyed("DelSave"));
		Assert.True(Greyed("Story"));
		Assert.False(Widget("Main").active);
		Assert.True(Widget("Options").active);

		Play.Click("OptionsBack");
		Assert.True(Widget("Main").active);
		Assert.False(Widget("Options").active);
		Assert.False(Greyed("Story"));
		Assert.True(Greyed("DelSave"));
	}

	[Fact]
	public void TheDigiverseOpensOnceASavedBossWinAndItsStoryReachesItsLevel()
	{
		string prefs = Path.GetTempFileName();
		Play.Menu(null, prefs);
		// With a fresh prefs file the Digiverse is locked; saving a first boss win and reopening
		// the menu unlocks it.
		Play.Click("Digiverse");
		Assert.True(Widget("LockedLabel").active);
		Assert.False(Widget("DigiverseWindow").active);

		Controller.m_bossDefeatedOnce = true;
		Controller.SaveData();
		Play.Menu(null, prefs);
		Play.Click("Digiverse");
		Assert.False(Widget("Main").active);
		// DigiStory sets both digiverse and history mode, then runs through selection and three
		// dialog keys into the Digiverse gameplay.
		Play.Click("DigiStory");
		Assert.True(Controller.m_digiverse && Controller.m_historyMode);
		Play.Until(() => Application.loadedLevelName == "CharacterSelector");
		Host.Frames(20);
		Play.Click("Select");
		Play.Until(() => Application.loadedLevelName == "IntroDigiverse");
		for (int i = 0; i < 3; i++) { Host.Press(KeyCode.Space); Host.Frames(5); }
		Play.Until(() => Application.loadedLevelName == "GameplayDigiverso");
		File.Delete(prefs);
	}

	[Fact]
	public void LongPressOpensTheTermsAndHelpPagesWrapAndHideTheirArrows()
	{
		Play.Menu();
		HelpController help = GameObject.Find("HelpWindow").GetComponent<HelpController>();
		// Help opens on its first page with the previous arrow hidden.
		Assert.False(help.prevButton.active);
		Assert.True(help.nextButton.active);

		Vector2 hold = World.Center(Widget("Parents"));
		// A 10-frame press on Parents leaves the main window up; a 40-frame press opens the terms.
		Host.MouseDown(0, hold);
		Host.Frames(10);
		Host.MouseUp(0, hold);
		Host.Frame();
		Assert.True(Widget("Main").active);
		Host.MouseDown(0, hold);
		Host.Frames(40);
		Host.MouseUp(0, hold);
		Host.Frame();
		Assert.False(Widget("Main").active);
		Assert.True(Widget("Terms").active);
		Play.Click("TermsBack");

		Play.Click("Help");
		// Two Next clicks reach Page3 and hide the next arrow; Next wraps to Page1 and Prev wraps
		// back to Page3.
		Play.Click("Next");
		Play.Click("Next");
		Assert.True(Widget("Page3").active);
		Assert.False(help.nextButton.active);
		help.Next();
		Assert.True(Widget("Page1").active);
		help.Prev();
		Assert.True(Widget("Page3").active);
		Play.Click("Exit");
		Assert.False(Widget("HelpWindow").active);
		Assert.True(Widget("Main").active);
	}
}
