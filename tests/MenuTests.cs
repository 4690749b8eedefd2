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

	static VButton Button(string name, GameObject parent = null, float x = 0)
	{
		VButton b = World.Widget<VButton>(name, parent?.GetComponent<VWidget>(), new Rect(x, 0, 100, 40));
		b.textColors = new Color[3]; b.hoverTextColors = new Color[3]; b.hoverActive = new bool[3]; b.textFonts = new Font[3];
		b.buttonId = name;
		return b;
	}

	[Fact]
	public void SceneControllerWakesOnceAndSavedProgressComesBack()
	{
		string prefs = Path.GetTempFileName();
		World.Load(() => SceneControllerObject());
		Host.PlayerPrefsFile = prefs;
		SceneController first = Controller;
		Host.LoadScene("Test");
		Host.Frame();
		Assert.Same(first, GameObject.FindGameObjectsWithTag("SceneController").Single().GetComponent<SceneController>());
		first.m_lastCheckpointReached = 4; first.m_lastSeed = 99; first.m_lastCheckpointReachedDigi = 2; first.m_lastSeedDigi = 77;
		first.m_bossDefeated = true; first.m_bossDefeatedOnce = true; first.m_bossDefeatedDigi = true; first.m_bossDefeatedDigiOnce = true;
		first.m_selectedCharacter = 3;
		first.GetComponent<SummaryCollector>().m_bricksCollected = 21;
		first.SaveSummaryOverworld();

		World.Reset();
		Host.PlayerPrefsFile = prefs;
		Host.Register("Menu", () => { World.Camera(); SceneControllerObject(); });
		Host.LoadScene("Menu");
		SceneController loaded = Controller;
		Assert.NotSame(first, loaded);
		Assert.Equal((4, 99, 2, 77), (loaded.m_lastCheckpointReached, loaded.m_lastSeed, loaded.m_lastCheckpointReachedDigi, loaded.m_lastSeedDigi));
		Assert.True(loaded.m_bossDefeated && loaded.m_bossDefeatedOnce && loaded.m_bossDefeatedDigi && loaded.m_bossDefeatedDigiOnce);
		loaded.LoadSummaryOverworld();
		Assert.Equal(21, loaded.GetComponent<SummaryCollector>().m_bricksCollected);
		Assert.Equal(4, loaded.GetComponent<SummaryCollector>().m_checkpoints);
		Assert.Equal(3, loaded.m_selectedCharacter);
		Assert.True(loaded.m_historyMode);
		Assert.Equal("en", Locale.Instance.GetLanguageString());
		File.Delete(prefs);
	}

	[Fact]
	public void OlderSaveVersionsReadOnlyTheirKeysAndErasingForgetsEverything()
	{
		World.Reset();
		PlayerPrefs.SetInt("Version", 2);
		PlayerPrefs.SetInt("LastCheckpoint", 5);
		PlayerPrefs.SetInt("LastCheckpointDigiverse", 6);
		PlayerPrefs.SetInt("BossDefeatedOnce", 1);
		PlayerPrefs.SetInt("BricksDigi", 8);
		Host.Register("Menu", () =>
		{
			World.Camera();
			SceneControllerObject();
			Button("Delete").gameObject.AddComponent<DelSaveButton>();
		});
		Host.LoadScene("Menu");
		Assert.Equal(5, Controller.m_lastCheckpointReached);
		Assert.Equal(0, Controller.m_lastCheckpointReachedDigi);
		Assert.False(Controller.m_bossDefeatedOnce);
		Assert.Equal("http://legal.example/go/7/cookie", Controller.GetURL(SceneController.LegalTextType.Cookies));
		Controller.LoadSummaryDigiverse();
		Assert.Equal(0, Controller.GetComponent<SummaryCollector>().m_bricksCollected);

		Host.Frame();
		Host.Click(World.Center(GameObject.Find("Delete").GetComponent<VWidget>()));
		Host.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("Version"));
		Assert.Equal(0, PlayerPrefs.GetInt("LastCheckpoint"));
	}

	[Fact]
	public void DigiverseSummaryRoundTripsAndMuteReachesHeroMusicAndLevel()
	{
		Play.Menu();
		SummaryCollector run = Play.Controller.GetComponent<SummaryCollector>();
		run.m_totalPoints = 500; run.m_powerups = 4;
		Play.Controller.m_lastCheckpointReachedDigi = 2;
		Play.Controller.SaveSummaryDigiverse();
		run.Clear();
		Assert.Equal(1, run.m_powerups);
		Play.Controller.LoadSummaryDigiverse();
		Assert.Equal((500, 4, 2), (run.m_totalPoints, run.m_powerups, run.m_checkpoints));

		Play.Gameplay(11);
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
	public void LowQualityLoadsTheLowScenesAndTimersAndButtonsWaitTheirDelay()
	{
		World.Reset();
		Host.SystemMemorySize = 256;
		Host.QualityNames = new[] { "PC-LOW", "PC-MED" };
		Host.Register("Menu", () => SceneControllerObject());
		Host.LoadScene("Menu");
		Assert.False(Controller.m_hq);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Controller.LoadScene("CharacterSelector");
		Host.Frames(2);
		Assert.Equal("CharacterSelectorLow", Application.loadedLevelName);

		Host.Register("Timed", () => World.Add<SceneChangerTimer>("Timer").m_newScene = "Intro");
		Host.LoadScene("Timed");
		GameObject.Find("Timer").GetComponent<SceneChangerTimer>().m_time = 1;
		Host.Frames(20);
		Assert.Equal("Timed", Application.loadedLevelName);
		Host.Frames(15);
		Assert.Equal("Intro", Application.loadedLevelName);

		Host.Register("Any", () =>
		{
			SceneChangerButton any = World.Add<SceneChangerButton>("Any");
			any.m_newScene = "Summary"; any.m_clickAnywhere = true; any.m_dealy = 0.5f;
		});
		Host.LoadScene("Any");
		Host.Frames(20);
		Assert.Equal("Any", Application.loadedLevelName);
		Host.Press(KeyCode.Space);
		Host.Frames(12);
		Assert.Equal("Any", Application.loadedLevelName);
		Host.Frames(8);
		Assert.Equal("Summary", Application.loadedLevelName);
	}

	[Fact]
	public void SkipSelectionIntroRewritesTheTargetOnlyWithSavedProgress()
	{
		Play.Menu();
		GameObject story = GameObject.Find("Story");
		SkipSelectionIntro skip = story.AddComponent<SkipSelectionIntro>();
		skip.m_sceneOnLoad = "Gameplay";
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
		Play.Controller.SaveSummaryOverworld();
		run.m_bricksCollected = 99;
		Play.Click("Story");
		Assert.True(Play.Controller.m_historyMode);
		Assert.Equal(30, run.m_bricksCollected);

		Play.Menu();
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
		Play.Click("Infinite");
		Assert.False(Play.Controller.m_historyMode);
		Assert.Equal(0, Play.Controller.GetComponent<SummaryCollector>().m_bricksCollected);
	}

	static Window WindowWith(string name, float x, params string[] buttons)
	{
		VWidget w = World.Widget<VWidget>(name, null, new Rect(x, 0, 300, 300));
		foreach (string b in buttons) Button(b, w.gameObject, buttons.ToList().IndexOf(b) * 110);
		return w.gameObject.AddComponent<Window>();
	}

	[Fact]
	public void WindowsGreyTheOthersButtonsAndOpenOnlyWhenAllowed()
	{
		Window menu = null, extra = null;
		World.Load(() =>
		{
			SceneControllerObject();
			menu = WindowWith("Menu", 0, "Open", "Digi", "Show");
			menu.m_beginActive = true;
			extra = WindowWith("Extra", 400, "Back");
			OpenWindow open = GameObject.Find("Open").AddComponent<OpenWindow>();
			open.m_openWindow = extra; open.m_closeWindow = menu; open.m_changeOpenActive = true;
			OpenWindowClickButton digi = GameObject.Find("Digi").AddComponent<OpenWindowClickButton>();
			digi.m_openWindow = extra; digi.m_closeWindow = menu; digi.m_buttonToClick = GameObject.Find("Show").GetComponent<VButton>();
			ShowWidget show = GameObject.Find("Show").AddComponent<ShowWidget>();
			show.m_widget = extra.GetComponent<VWidget>(); show.show = false;
		});
		Host.Frame();
		Assert.True(GameObject.Find("Back").GetComponent<VButton>().greyed);
		Assert.False(GameObject.Find("Open").GetComponent<VButton>().greyed);

		Play.Click("Open");
		Assert.False(GameObject.Find("Back").GetComponent<VButton>().greyed);
		Assert.True(GameObject.Find("Open").GetComponent<VButton>().greyed);
		Assert.False(menu.GetComponent<VWidget>().active);
		Assert.True(extra.GetComponent<VWidget>().active);

		menu.Activate();
		menu.GetComponent<VWidget>().active = true;
		Host.Frame();
		Play.Click("Digi");
		Assert.False(extra.GetComponent<VWidget>().active);
		Controller.m_bossDefeatedOnce = true;
		Play.Click("Digi");
		Assert.False(menu.GetComponent<VWidget>().active);
		Assert.False(GameObject.Find("Back").GetComponent<VButton>().greyed);
	}

	[Fact]
	public void LongPressOpensItsWindowAndHelpPagesWrapAndHideTheirArrows()
	{
		HelpController help = null;
		World.Load(() =>
		{
			SceneControllerObject();
			Window start = WindowWith("Start", 0, "Hold");
			start.m_beginActive = true;
			Window helpWindow = WindowWith("HelpWindow", 400);
			GameObject pages = World.Widget<VWidget>("Pages", helpWindow.GetComponent<VWidget>(), new Rect(0, 0, 300, 300)).gameObject;
			GameObject arrows = World.Widget<VWidget>("Arrows", pages.GetComponent<VWidget>(), new Rect(0, 0, 300, 40)).gameObject;
			VButton prev = Button("prev", arrows, 0), next = Button("next", arrows, 110);
			foreach (int i in new[] { 1, 2, 3 }) World.Widget<VWidget>("Page" + i, pages.GetComponent<VWidget>(), new Rect(0, 50, 10, 10));
			foreach (VButton b in new[] { prev, next }) b.gameObject.AddComponent<HelpButton>();
			help = pages.AddComponent<HelpController>();
			help.prevButton = prev; help.nextButton = next; help.m_backWindow = start;
			PressWhileButton hold = GameObject.Find("Hold").AddComponent<PressWhileButton>();
			hold.m_seconds = 1; hold.m_action = PressWhileButton.Action.OpenWindow; hold.m_closeWindow = start; hold.m_openWindow = helpWindow;
		});
		Host.Frame();
		Assert.False(help.prevButton.active);
		Assert.True(help.nextButton.active);

		Vector2 hold = World.Center(GameObject.Find("Hold").GetComponent<VWidget>());
		Host.MouseDown(0, hold);
		Host.Frames(10);
		Host.MouseUp(0, hold);
		Host.Frame();
		Assert.True(GameObject.Find("Start").GetComponent<VWidget>().active);
		Host.MouseDown(0, hold);
		Host.Frames(40);
		Host.MouseUp(0, hold);
		Host.Frame();
		Assert.False(GameObject.Find("Start").GetComponent<VWidget>().active);
		Assert.True(GameObject.Find("HelpWindow").GetComponent<VWidget>().active);

		Play.Click("next");
		Play.Click("next");
		Assert.True(GameObject.Find("Page3").GetComponent<VWidget>().active);
		Assert.False(help.nextButton.active);
		help.Next();
		Assert.True(GameObject.Find("Page1").GetComponent<VWidget>().active);
		help.Prev();
		Assert.True(GameObject.Find("Page3").GetComponent<VWidget>().active);
		help.Hide();
		Assert.True(GameObject.Find("Start").GetComponent<VWidget>().active);
	}
}
