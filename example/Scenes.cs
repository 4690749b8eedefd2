// The host's scenes: each builder makes only the objects that the scene's scripts look up, from the
// game's own components, with blank placeholder art and plain tuning values.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code when the host loads it by name. The methods read no state of
/// their own except the hero names and the cached holder for inactive prefabs.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The order here is shared by every per-hero array built from it: faces, summary names, hero
	/// models, tech blades and selector poses. Reordering it reorders all of them together, so they
	/// stay parallel by index.
	/// </summary>
	static readonly string[] Heroes = { "Zane", "Kai", "Jay", "Cole" };
	/// <summary>
	/// Holder for prefab objects. It is created lazily by Prefab and reused by every later Prefab
	/// call until it is gone.
	/// </summary>
	static GameObject prefabs;

	/// <summary>
	/// Maps each scene name the game's scripts may load to the method that builds it. Program calls
	/// it once during setup, before MainMenu is loaded.
	/// </summary>
	public static void Register()
	{
		Host.Register("MainMenu", MainMenu);
		Host.Register("Loading", Loading);
		Host.Register("CharacterSelector", CharacterSelector);
		// The dialog string is handed unchanged to the scene's IntroOutroController, together with
		// the scene to load when the dialog ends.
		Host.Register("Intro", () => Dialog("Intro", "1$Intro1$Zane/-2$Intro2$Sensei", "Gameplay"));
		Host.Register("IntroDigiverse", () => Dialog("IntroDigiverse", "1$Digi1$Zane/-2$Digi2$Sensei", "GameplayDigiverso"));
		Host.Register("DummyIntro", DummyIntro);
		// Both gameplay names use one builder. Gameplay itself checks the loaded name to add the
		// Digiverse camera effects. Program's report matches any name starting with "Gameplay", so
		// both show the hero line.
		Host.Register("Gameplay", Gameplay);
		Host.Register("GameplayDigiverso", Gameplay);
		// Low quality loads the Low copies, which here are the same scenes.
		Host.Register("CharacterSelectorLow", CharacterSelector);
		// The Low copies share the builder, but Gameplay's effect check compares the exact name
		// "GameplayDigiverso", so "GameplayDigiversoLow" is built without the two camera effects.
		Host.Register("GameplayLow", Gameplay);
		Host.Register("GameplayDigiversoLow", Gameplay);
		// The Summary scene builds labels named "Bricks" and "Points" too. Program's report reads
		// those names only while a Gameplay scene is loaded.
		Host.Register("Summary", Summary);
		Host.Register("Outro", () => Dialog("Outro", "1$Outro1$Zane", "MainMenu"));
		Host.Register("OutroDigiverse", () => Dialog("OutroDigiverse", "1$Outro2$Zane", "MainMenu"));
	}

	// Helpers.

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null)
	{
		// Tagging happens before parenting. Position is always local to the parent, or to the
		// world when there is no parent, with z forced to 0.
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The optional setter runs right after the component is added and before the caller builds
	/// anything else, so every field is filled by the time the builder returns.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	/// <summary>
	/// A 1×1 placeholder. Only its name tells one texture from another.
	/// </summary>
	static Texture2D Tex(string name) => new Texture2D(1, 1) { name = name };
	/// <summary>
	/// Every placeholder clip is half a second long, whatever its name.
	/// </summary>
	static AudioClip Sound(string name) => new AudioClip { name = name, length = 0.5f };
	/// <summary>
	/// One texture per hero in Heroes order. For example, Faces("Face") yields FaceZane, FaceKai,
	/// FaceJay, FaceCole.
	/// </summary>
	static Texture2D[] Faces(string kind) => Heroes.Select(h => Tex(kind + h)).ToArray();

	static Animation Anim(GameObject go, float length, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		// Every clip on this Animation gets the same length and is registered under its own name,
		// which is the name scripts play it by.
		foreach (string c in clips) a.AddClip(new AnimationClip { name = c, length = length }, c);
		return a;
	}

	/// <summary>
	/// Depth defaults to 20, so a collider is deep along z unless the caller passes a smaller z, as
	/// the hero does with 1.
	/// </summary>
	static BoxCollider Box(GameObject go, float x, float y, float z = 20)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		return box;
	}

	static MeshRenderer Mesh(GameObject go)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		// Each renderer gets its own new material rather than a shared one.
		r.sharedMaterial = new Material(Shader.Find("Diffuse"));
		return r;
	}

	/// <summary>Prefabs sit under an inactive holder, so they never wake.</summary>
	static GameObject Prefab(string name)
	{
		// The second test catches a holder that has been destroyed while the static field still
		// refers to it. Because the holder is inactive, everything parented under it stays
		// inactive too.
		if (prefabs == null || !prefabs) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
		return Obj(name, prefabs);
	}

	static Camera Camera(GameObject parent = null, float z = -30)
	{
		// Obj places the camera at the origin and tags it MainCamera. The next line then overrides
		// only its depth, -30 by default.
		GameObject go = Obj("Camera", parent, 0, 0, "MainCamera");
		go.transform.localPosition = new Vector3(0, 0, z);
		return go.AddComponent<Camera>();
	}

	static T Widget<T>(string name, GameObject parent, float x, float y, float w, float h, TextAnchor anchor = TextAnchor.UpperLeft) where T : VWidget
	{
		T widget = Obj(name, parent).AddComponent<T>();
		// Parent and widget anchors are set to the same value. With the default UpperLeft, (x, y)
		// is measured from the parent's top-left corner.
		widget.screenLocation = new Rect(x, y, w, h);
		widget.parentAnchor = anchor;
		widget.widgetAnchor = anchor;
		return widget;
	}

	/// <summary>
	/// A parentless, zero-sized widget that serves as the top of a screen's widget tree.
	/// </summary>
	static VWidget Root(string name) => Widget<VWidget>(name, null, 0, 0, 0, 0);

	static VLabel Label(string name, GameObject parent, float x, float y, string text = "")
	{
		VLabel label = Widget<VLabel>(name, parent, x, y, 300, 30);
		label.text = text;
		// Three slots are filled but only the first holds a font. The colour arrays use three
		// entries as well.
		label.textFonts = new[] { new Font("Text"), null, null };
		label.textColors = new[] { Color.white, Color.white, Color.white };
		return label;
	}

	static VButton Button(string name, GameObject parent, float x, float y, string text = null)
	{
		VButton button = Widget<VButton>(name, parent, x, y, 200, 50);
		// Without explicit text, the button shows its object name. buttonId is always the name
		// here; the help arrows overwrite it afterwards.
		button.text = text ?? name;
		button.buttonId = name;
		button.textFonts = new[] { new Font("Button"), null, null };
		button.textColors = new[] { Color.white, Color.white, Color.white };
		button.hoverTextColors = new[] { Color.white, Color.white, Color.white };
		// Three entries, all false.
		button.hoverActive = new bool[3];
		button.style.normal.background = Tex(name);
		button.clickSound = Sound("click");
		return button;
	}

	// Scenes.

	static void MainMenu()
	{
		Camera();
		// The controller object is made only when none tagged SceneController exists. A later load
		// of MainMenu that still finds one skips this block and keeps a single controller.
		if (GameObject.FindGameObjectWithTag("SceneController") == null)
		{
			GameObject sc = Obj("SceneController", null, 0, 0, "SceneController");
			Add<SceneController>(sc);
			Add<SummaryCollector>(sc);
			Add<MusicController>(sc, m =>
			{
				m.m_mainMenu = Sound("MainMenuMusic"); m.m_boss = Sound("BossMusic"); m.m_horizontal = Sound("HorizontalMusic");
				m.m_vertical = Sound("VerticalMusic"); m.m_goldenNinja = Sound("GoldenNinjaMusic");
			});
		}
		VWidget menu = Root("Menu");
		Add<PlayMusic>(menu.gameObject, p => p.m_music = MusicController.Music.MainMenu);
		Add<LocaleDebug>(menu.gameObject);
		VTexture background = Widget<VTexture>("Background", menu.gameObject, 0, 0, 1024, 768);
		background.texture = Tex("Background");
		// Negative z order puts the background beneath the menu's other widgets.
		background.zOrder = -1;
		Add<TextureStretch>(background.gameObject, t => { t.m_mode = TextureStretch.StrechMode.RelativeHeight; t.m_height = 1; });
		VLabel title = Label("Title", menu.gameObject, -300, 60, "Title");
		// A one-second "default" animation that fades alpha from 0 to 1, with no position, scale
		// or rotation keys. AutoPlayDefaultAnimation is added on the next line.
		title.animations = new[] { new VAnimation { name = "default", length = 1, positionKeys = new VVector2Key[0], scaleKeys = new VVector2Key[0],
			rotationKeys = new VFloatKey[0], alphaKeys = new[] { new VFloatKey { time = 0, keyValue = 0 }, new VFloatKey { time = 1, keyValue = 1 } } } };
		Add<AutoPlayDefaultAnimation>(title.gameObject);
		// The title starts at x -300 and is given a final position of (362, 60) with a time of 1
		// alongside the fade.
		Add<MoveWidget>(title.gameObject, m => { m.m_finalPosition = new Vector2(362, 60); m.m_time = 1; });

		// Only Main begins active. The other four windows are built hidden.
		Window main = Window("Main", menu.gameObject, true);
		Window digiverse = Window("DigiverseWindow", menu.gameObject), options = Window("Options", menu.gameObject);
		Window help = Window("HelpWindow", menu.gameObject), terms = Window("Terms", menu.gameObject);
		// Four mode buttons with the flags each ModeSelect receives. The menu y places Story at
		// 160 and Infinite at 280 in Main, and the Digi pair at 200 and 260 in the Digiverse
		// window.
		foreach ((string name, Window window, bool story, bool digi, float y) in new[] { ("Story", main, true, false, 160f), ("Infinite", main, false, false, 280f),
			("DigiStory", digiverse, true, true, 200f), ("DigiInfinite", digiverse, false, true, 260f) })
		{
			// Removing "Digi" gives DigiStory the label "Story" and DigiInfinite the label
			// "Infinite". The object names, and so the button ids, keep the prefix.
			VButton b = Button(name, window.gameObject, 412, y, name.Replace("Digi", string.Empty));
			Add<ModeSelect>(b.gameObject, m => { m.m_historyMode = story; m.m_digiverse = digi; });
			// Every mode button leads to CharacterSelector after a 0.1 delay. The two story
			// buttons also get SkipSelectionIntro just below.
			Add<SceneChangerButton>(b.gameObject, s => { s.m_newScene = "CharacterSelector"; s.m_dealy = 0.1f; });
		}
		// The button is found by the name the loop just gave it. The Digi variant also sets its
		// digiverse flag and its own gameplay scene.
		Add<SkipSelectionIntro>(GameObject.Find("Story"), s => s.m_sceneOnLoad = "Gameplay");
		Add<SkipSelectionIntro>(GameObject.Find("DigiStory"), s => { s.digiverse = true; s.m_sceneOnLoad = "GameplayDigiverso"; });
		VButton locked = Button("Locked", main.gameObject, 620, 220, "Locked");
		VLabel lockedLabel = Label("LockedLabel", main.gameObject, 680, 230, "Beat the boss first");
		// The hint label starts hidden. ShowWidget on the Locked button is set to show it.
		lockedLabel.active = false;
		Add<ShowWidget>(locked.gameObject, s => { s.m_widget = lockedLabel; s.show = true; });
		Add<OpenWindowClickButton>(Button("Digiverse", main.gameObject, 412, 220).gameObject, o =>
		{
			// DigiverseAvailable is the comparison this button uses. It opens the Digiverse window
			// in place of Main and is handed the Locked button as the one to click.
			o.m_comparisonType = OpenWindowClickButton.BoolType.DigiverseAvailable; o.m_openWindow = digiverse; o.m_changeOpenActive = true;
			o.m_closeWindow = main; o.m_buttonToClick = locked;
		});
		// The Open helper pairs the window to open with the one to close, so each menu window is
		// reached from Main and returns to it.
		Open(Button("OptionsButton", main.gameObject, 412, 340, "Options"), options, main);
		Open(Button("Help", main.gameObject, 412, 400), help, main);
		Add<BossCheatButton>(Button("BossCheat", main.gameObject, 412, 460, "Act. Boss").gameObject);
		// The two link buttons carry these fixed values in m_url, exactly as written.
		Add<OpenURLButton>(Button("Cookies", main.gameObject, 20, 700).gameObject, o => o.m_url = "CookiesPolicy");
		Add<OpenURLButton>(Button("Privacy", main.gameObject, 240, 700).gameObject, o => o.m_url = "PrivacyPolicy");
		// Both are marked visible on web. Setup runs the host as a web player.
		foreach (string name in new[] { "Cookies", "Privacy" }) Add<WebVisible>(GameObject.Find(name), w => w.m_visibleOnWeb = true);
		VButton site = Button("Site", main.gameObject, 460, 700);
		Add<LinkButton>(site.gameObject, l => l.m_url = "http://localhost/site");
		// The site link is limited to the three desktop player platforms.
		Add<PlatformVisible>(site.gameObject, p => p.m_platforms = new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer, RuntimePlatform.LinuxPlayer });
		VButton parents = Button("Parents", main.gameObject, 680, 700);
		// Pressing Parents for one second is set to close Main and open Terms.
		Add<PressWhileButton>(parents.gameObject, p => { p.m_seconds = 1; p.m_action = PressWhileButton.Action.OpenWindow; p.m_closeWindow = main; p.m_openWindow = terms; });
		// Marked not visible on Android.
		Add<AndroidVisible>(parents.gameObject, a => a.m_visibleOnAndroid = false);

		Open(Button("DigiBack", digiverse.gameObject, 412, 320, "Back"), main, digiverse);

		VButton sound = Button("Sound", options.gameObject, 412, 200);
		// The speaker icon is a child of the Sound button, so SoundButton's speaker textures have
		// a widget under it.
		Widget<VTexture>("Speaker", sound.gameObject, 0, 0, 40, 40);
		Add<SoundButton>(sound.gameObject, s =>
		{
			s.m_onButtonTexture = Tex("SoundOn"); s.m_offButtonTexture = Tex("SoundOff");
			s.m_onSpeakerTexture = Tex("SpeakerOn"); s.m_offSpeakerTexture = Tex("SpeakerOff");
			s.m_soundOn = "Sound on"; s.m_soundOff = "Sound off";
		});
		Add<Mute>(Button("Mute", options.gameObject, 412, 260).gameObject, m => { m.m_normalMute = Tex("Muted"); m.m_hoverMute = Tex("MutedHover"); m.m_activeMute = Tex("MutedActive"); });
		VButton hq = Button("HQ", options.gameObject, 412, 320);
		Add<HQSwitch>(hq.gameObject, h => { h.m_hqText = "High quality"; h.m_lqText = "Low quality"; h.m_onButtonTexture = Tex("HQOn"); h.m_offButtonTexture = Tex("HQOff"); });
		// Setup gives the host 1024 of system memory, which this component can read for the HQ
		// button.
		Add<MemoryVisible>(hq.gameObject);
		Add<DelSaveButton>(Button("DelSave", options.gameObject, 412, 380, "Delete save").gameObject);
		Open(Button("OptionsBack", options.gameObject, 412, 440, "Back"), main, options);

		GameObject arrows = Widget<VWidget>("Arrows", help.gameObject, 0, 0, 0, 0).gameObject;
		// All three help pages sit at the same spot. HelpController is left to choose which one
		// shows.
		foreach (int page in new[] { 1, 2, 3 }) Label("Page" + page, help.gameObject, 362, 200, "Help" + page);
		VButton prev = Button("Prev", arrows, 112, 600), next = Button("Next", arrows, 712, 600), exit = Button("Exit", arrows, 412, 600);
		// Lower-casing replaces the default ids, so the three buttons report "prev", "next" and
		// "exit".
		foreach (VButton b in new[] { prev, next, exit }) { b.buttonId = b.name.ToLower(); Add<HelpButton>(b.gameObject); }
		Add<HelpController>(help.gameObject, h => { h.prevButton = prev; h.nextButton = next; h.m_backWindow = main; });

		VLabel termsText = Label("TermsText", terms.gameObject, 212, 100);
		Add<TermsText>(termsText.gameObject, t => t.m_baseName = "terms_");
		// The terms label is the widget moved by scrolling, up to 200 at speed 1.
		Add<Scroll>(terms.gameObject, s => { s.m_widgetToMove = termsText; s.m_maxScroll = 200; s.m_speed = 1; });
		Open(Button("TermsBack", terms.gameObject, 412, 650, "Back"), main, terms);
	}

	/// <summary>A window of the menu: tagged as the engine's scene keeps it, hidden unless it begins active.</summary>
	static Window Window(string name, GameObject parent, bool beginActive = false)
	{
		VWidget widget = Widget<VWidget>(name, parent, 0, 0, 0, 0);
		// The tag and the widget's active flag follow beginActive. The Window component gets the
		// same flag, so the two agree from the start.
		widget.tag = "VisualGUI";
		widget.active = beginActive;
		return Add<Window>(widget.gameObject, w => w.m_beginActive = beginActive);
	}

	/// <summary>
	/// Every menu link made this way both closes the given window and opens the other, with
	/// m_changeOpenActive set.
	/// </summary>
	static void Open(VButton button, Window open, Window close) =>
		Add<OpenWindow>(button.gameObject, o => { o.m_openWindow = open; o.m_closeWindow = close; o.m_changeOpenActive = true; });

	static void Loading()
	{
		Camera();
		VWidget root = Root("Loading");
		VFillingBar bar = Widget<VFillingBar>("LoadingBar", root.gameObject, 312, 600, 400, 20);
		bar.fill = Tex("LoadingFill");
		bar.fillSize = new Vector2(400, 20);
		// The bar's maximum is 1, so its value reads as a fraction.
		bar.max = 1;
		Add<LoadingBar>(bar.gameObject);
		VTexture spinner = Widget<VTexture>("Spinner", root.gameObject, 472, 300, 80, 80);
		spinner.texture = Tex("Spinner");
		Add<RotateTexture>(spinner.gameObject, r => r.speed = 180);
		VAnimatedTexture runner = Widget<VAnimatedTexture>("Runner", root.gameObject, 472, 450, 80, 80);
		runner.frames = Enumerable.Range(0, 4).Select(i => Tex("Run" + i)).ToArray();
		// The first frame is shown before the animation's first step. At speed 8, the four frames
		// loop twice per second if speed counts frames per second.
		runner.texture = runner.frames[0];
		runner.speed = 8;
	}

	static void CharacterSelector()
	{
		GameObject pivot = Obj("CameraPivot");
		Camera(pivot, -10);
		// The four heroes stand 3 apart on x, at 0, 3, 6 and 9, each with both selection clips one
		// second long. The emblem at 4.5 sits midway between the outermost two.
		Animation[] poses = Heroes.Select((h, i) => Anim(Obj(h, null, i * 3), 1, "selection_screen_focus", "selection_screen")).ToArray();
		foreach (Animation pose in poses)
		{
			Obj("Model", pose.gameObject);
			// Each pose object gets a Model child and spins 30 degrees per second about y if
			// RotateModel reads the speed per second.
			Add<RotateModel>(pose.gameObject, r => r.m_rotationSpeed = new Vector3(0, 30, 0));
		}
		Add<Rotate>(Obj("Emblem", null, 4.5f, 3), r => r.m_rotationSpeed = new Vector3(0, 0, 45));
		VWidget ui = Root("Selection");
		VButton select = Button("Select", ui.gameObject, 412, 650);
		Add<SelectionController>(Obj("SelectionController"), s =>
		{
			// The camera sits 10 in front of the pivot. The pivot is what the controller turns,
			// and it receives the four pose animations in hero order.
			s.m_cameraPivot = pivot; s.m_rotationSpeed = 10; s.m_selectButton = select; s.m_charAnimation = poses;
			s.m_changeCharacter = Sound("Change"); s.m_selectCharacter = Sound("Choose");
		});
		// Select, Left and Right share one component type and differ only in the enum value they
		// carry.
		Add<SelectionButton>(select.gameObject, b => b.m_button = SelectionButton.Button.Select);
		Add<SelectionButton>(Button("Left", ui.gameObject, 100, 650).gameObject, b => b.m_button = SelectionButton.Button.Left);
		Add<SelectionButton>(Button("Right", ui.gameObject, 724, 650).gameObject, b => b.m_button = SelectionButton.Button.Right);
	}

	/// <summary>The dialog window's widgets, handed to the controller.</summary>
	static void DialogWidgets(DialogController d)
	{
		VWidget root = Root("DialogWindow");
		// The dialog is built as its own root widget. Both the intro scenes and the gameplay level
		// controller call this, each in its own scene.
		d.m_dialogWidget = root;
		d.m_leftPicture = Widget<VTexture>("LeftPicture", root.gameObject, 20, 500, 128, 128);
		d.m_rightPicture = Widget<VTexture>("RightPicture", root.gameObject, 876, 500, 128, 128);
		d.m_leftText = Label("LeftText", root.gameObject, 160, 520);
		d.m_rightText = Label("RightText", root.gameObject, 560, 520);
		d.m_centerText = Label("CenterText", root.gameObject, 362, 520);
		d.m_leftName = Label("LeftName", root.gameObject, 160, 490);
		d.m_rightName = Label("RightName", root.gameObject, 560, 490);
		// Four character pictures and one background picture. A dialog string can only refer to
		// entries that exist in these arrays.
		d.m_characterPictures = new[] { Tex("Nobody"), Tex("FaceZane"), Tex("Sensei"), Tex("Boss") };
		d.m_backgroundPictures = new[] { Tex("NoBackground") };
	}

	static void Dialog(string name, string dialog, string next)
	{
		Camera();
		GameObject go = Obj(name);
		// The DialogController is filled before the other two components are added to the same
		// object.
		DialogWidgets(Add<DialogController>(go));
		// The same per-hero faces go to both components, and m_reeplaceNinjas is turned on.
		Add<IntroOutroController>(go, c => { c.m_dialog = dialog; c.m_nextScene = next; c.m_ninjas = Faces("Face"); c.m_reeplaceNinjas = true; });
		Add<DialogProtagonistChanger>(go, c => c.m_ninjas = Faces("Face"));
	}

	/// <summary>The infinite mode's intro: a wait that goes on by itself, or at once on a key.</summary>
	static void DummyIntro()
	{
		Camera();
		VWidget root = Root("DummyIntro");
		Label("GetReady", root.gameObject, 412, 360, "Get ready");
		// The timer and the click-anywhere button both lead to Gameplay, so whichever fires first,
		// after two seconds or on a click, changes the scene.
		Add<SceneChangerTimer>(root.gameObject, t => { t.m_newScene = "Gameplay"; t.m_time = 2; });
		Add<SceneChangerButton>(root.gameObject, b => { b.m_newScene = "Gameplay"; b.m_clickAnywhere = true; });
	}

	static void Summary()
	{
		Camera();
		GameObject root = Root("Summary").gameObject;
		Add<SummaryScreen>(root, s =>
		{
			// Each statistic gets its own label, 40 apart down the left, with the name above them
			// and the face picture to the right.
			s.m_bricks = Label("Bricks", root, 100, 100); s.m_combos = Label("Combos", root, 100, 140);
			s.m_destruction = Label("Destruction", root, 100, 180); s.m_distance = Label("Distance", root, 100, 220);
			s.m_points = Label("Points", root, 100, 260); s.m_name = Label("Name", root, 100, 60);
			s.m_face = Widget<VTexture>("Face", root, 600, 60, 128, 128);
			// Names and faces come from Heroes in the same order, so index n pairs a name with its
			// face.
			s.m_names = Heroes; s.m_faces = Faces("Summary");
		});
	}

	// Gameplay.

	static readonly string[] HeroClips = { "jump", "grab", "idle", "climb", "airattack", "die", "platform", "prejump", "slide", "run",
		"run_jump", "run_attack", "run_airattack", "run_slide", "run_death_crash_2", "run_death_crash_1", "run_trap_old", "idle_left", "techblade" };

	/// <summary>A hero model carrying every clip the game plays, with each side's suffix.</summary>
	static GameObject HeroModel(string name)
	{
		GameObject model = Prefab(name);
		// Three forms per base clip give 57 clips of half a second each, including doubled forms
		// such as idle_left_left.
		Anim(model, 0.5f, HeroClips.SelectMany(c => new[] { c, c + "_left", c + "_right" }).ToArray());
		// Each Obj call returns its new child, so the nesting reads inside out: Armature under the
		// model, then base, root and Spine_01. Spine_02 and weapon both hang from Spine_01.
		GameObject spine = Obj("Spine_01", Obj("root", Obj("base", Obj("Armature", model))));
		Obj("Spine_02", spine);
		Obj("weapon", spine);
		Mesh(Obj("Cylinder001", model));
		return model;
	}

	static GameObject Solid(string name, string tag, float sx = 1, float sy = 1)
	{
		GameObject go = Prefab(name);
		go.tag = tag;
		// A box of sx by sy with the default depth of 20, plus a Model child carrying the
		// renderer. Later code finds that child by the name "Model".
		Box(go, sx, sy);
		Mesh(Obj("Model", go));
		return go;
	}

	static GameObject Block(string name, int size, bool vertical, params (string mock, float x, float y)[] mocks)
	{
		GameObject block = Prefab(name);
		block.tag = "GameplayBlock";
		Add<GameplayBlock>(block, b => b.m_size = size);
		Obj("PrevPoint", block);
		// The exit point lies 20 per size unit along the block's direction. A vertical block of
		// size 2 gets NextPoint at (0, 40); a horizontal one of size 3 gets (60, 0).
		Obj("NextPoint", block, vertical ? 0 : 20 * size, vertical ? 20 * size : 0);
		Obj("MockModel", block);
		// Each placeholder child is named after one of the gameplay prefabs and placed inside the
		// block's length.
		foreach ((string mock, float x, float y) in mocks) Obj(mock, block, x, y);
		return block;
	}

	static GameObject Decoration(string name, int size, bool vertical)
	{
		GameObject deco = Prefab(name);
		Add<GraphicBlock>(deco, g => g.m_size = size);
		Obj("PrevPoint", deco);
		// Same entry and exit points as a gameplay block, but with GraphicBlock instead of
		// GameplayBlock and no placeholders.
		Obj("NextPoint", deco, vertical ? 0 : 20 * size, vertical ? 20 * size : 0);
		return deco;
	}

	static GameObject Checkpoint(string name, bool boss)
	{
		GameObject block = Prefab(name);
		GameplayBlock g = Add<GameplayBlock>(block, b => { b.m_size = 1; b.m_isCheckpoint = true; });
		Obj("PrevPointV", block); Obj("PrevPointH", block);
		// Separate entry and exit points for each direction, each one block of 20 away.
		Obj("NextPointV", block, 0, 20); Obj("NextPointH", block, 20, 0);
		string entry = boss ? "BossCheckpointEntry" : "CheckpointEntry";
		// A vertical entry is 12 wide and 1 high, its centre moved 3 below the object. A
		// horizontal entry sits 20 to the left and is 1 wide and 12 high. Both carry the entry tag
		// chosen just above.
		Box(Obj("EntryV", block, 0, 0, entry), 12, 1).center = new Vector3(0, -3, 0);
		Box(Obj("EntryH", block, -20, 0, entry), 1, 12);
		foreach (string door in new[] { "Up", "Down", "Left", "Right" }) Anim(Obj("Door" + door, block), 0.5f, "open");
		// The door animations are found by the names the loop above just created. Renaming a door
		// breaks the lookup.
		g.m_upDoorAnimation = block.transform.Find("DoorUp").animation; g.m_downDoorAnimation = block.transform.Find("DoorDown").animation;
		g.m_leftDoorAnimation = block.transform.Find("DoorLeft").animation; g.m_rightDoorAnimation = block.transform.Find("DoorRight").animation;
		if (boss)
		{
			Obj("CinematicPoint", block, 0, 2);
			Obj("GoldenStatue", block, 2, 0);
			// The broken statue is built inactive beside the whole one.
			Obj("BrokenGoldenStatue", block, 2, 0).SetActive(false);
		}
		return block;
	}

	static void Gameplay()
	{
		// The camera is a child of the tagged rail, so moving the rail moves the camera and both
		// wall colliders with it.
		GameObject rail = Obj("CameraRail", null, 0, 0, "CameraRail");
		Add<CameraControl>(rail);
		Camera camera = Camera(rail);
		Anim(camera.gameObject, 0.5f, "Camera_ZoomIn", "Camera_ZoomOut");
		// Only the exact name "GameplayDigiverso" gets the edge and colour effects on the camera.
		if (Application.loadedLevelName == "GameplayDigiverso")
		{
			Add<EdgeDetectEffect>(camera.gameObject, e => { e.shader = Shader.Find("EdgeDetect"); e.threshold = 0.2f; });
			Add<ColorCorrectionEffect>(camera.gameObject, c => { c.shader = Shader.Find("ColorCorrection"); c.textureRamp = Tex("Ramp"); });
		}
		// Walls stand at x -5 and +5 relative to the rail, each 1 wide and 100 high.
		Box(Obj("LeftWallCollider", rail, -5, 0, "WallCollider"), 1, 100);
		Box(Obj("RightWallCollider", rail, 5, 0, "WallCollider"), 1, 100);
		Obj("BlockRoot", null, 0, 0, "BlockRoot");

		// Prefabs the level is made of.
		GameObject points = Prefab("Points");
		// The score popup prefab. Lifetime is set to 1.
		Add<TextMesh>(points);
		Add<Lifetime>(points, l => l.m_lifetime = 1);
		GameObject brick = Solid("Brick", "Brick");
		// A brick is worth 10 points and a value of 1, and it spawns the popup prefab when its
		// points are shown.
		Add<Brick>(brick, b => { b.m_points = 10; b.m_value = 1; b.m_pointPrefab = points; b.m_grabSound = Sound("Brick"); });
		GameObject rock = Solid("Obstacle", "Obstacle");
		Add<DeathAnimation>(rock, d => { d.m_deathAnim = "break"; d.m_dieSpeed = new Vector3(0, -10, 0); d.m_dieSound = Sound("Break"); });
		// The break clip goes on the Model child that Solid made, not on the prefab's root.
		Anim(rock.transform.Find("Model").gameObject, 0.5f, "break");
		Add<Obstacle>(rock, o => { o.m_doesHarm = true; o.m_isDestructable = true; o.m_destructionPoints = 25; });
		GameObject oil = Solid("OilyObstacle", "Obstacle");
		Add<Obstacle>(oil, o => o.m_isOily = true);
		GameObject platform = Solid("Platform", "Platform");
		Obj("JumpPoint", platform, 0, 1);
		// The jump point is looked up by the name of the child created just before, as the spring
		// and grabber also do.
		Add<Platform>(platform, p => p.m_jumpPoint = platform.transform.Find("JumpPoint"));
		GameObject spring = Solid("Spring", "Spring");
		Obj("JumpPoint", spring, 0, 1);
		Anim(spring.transform.Find("Model").gameObject, 0.3f, "Trigger");
		Add<Spring>(spring, s => { s.m_jumpPoint = spring.transform.Find("JumpPoint"); s.m_jumpDistance = 12; s.m_hitSound = Sound("Spring"); });
		GameObject grabber = Solid("Grabber", "Grabber");
		Obj("GrabbingPoint", grabber, 6, 3);
		// The grab point is placed at (6, 3) from the grabber. Destroying a grabber is worth 30.
		Add<Grabber>(grabber, g => { g.m_grabbingPoint = grabber.transform.Find("GrabbingPoint"); g.m_isDestructable = true; g.m_destructionPoints = 30; });
		GameObject enemy = Solid("Enemy", "HNindroid");
		Anim(enemy.transform.Find("Model").gameObject, 0.5f, "run_nindroid", "run_airattack_nindroid");
		GameObject explosion = Prefab("Explosion");
		Add<Lifetime>(explosion, l => l.m_lifetime = 1);
		Add<DeathPrefab>(enemy, d => { d.prefab = explosion; d.m_dieSound = Sound("Explode"); });
		// The enemy is tagged "HNindroid", moves sideways at 2 and is worth 40 when destroyed.
		Add<HorizontalNindroid>(enemy, h => { h.m_sideSpeed = 2; h.m_destructionPoints = 40; h.m_runSound = Sound("NindroidRun"); });

		GameObject climb = Block("ClimbBlock", 2, true, ("Brick", -4, 15), ("OilyObstacle", 4, 12), ("Platform", 4, 36), ("Spring", 4, 24), ("Obstacle", -4, 30));
		GameObject run = Block("RunBlock", 3, false, ("Brick", 6, 0), ("Obstacle", 20, 0), ("Grabber", 35, 0), ("Enemy", 55, 0));
		// Size 4 puts the arena's exit at (80, 0). The boss stands at x 25 inside it.
		GameObject arena = Block("BossBlock", 4, false);
		GameObject bossModel = Obj("BossModel", arena);
		Anim(bossModel, 0.5f, "run", "run_attack", "run_hit", "run_die");
		GameObject boss = Obj("Boss", arena, 25, 0, "Boss");
		// The model is created under the arena and then moved under Boss, so the boss's Animation
		// lives one level below its collider.
		bossModel.transform.parent = boss.transform;
		Box(boss, 2, 3);
		Obj("AttackSpawn", boss, -1, 1);
		GameObject bossAttack = Solid("BossAttack", "Obstacle");
		// The boss's projectile is a harmful obstacle for horizontal mode with a side speed of -5.
		Add<Obstacle>(bossAttack, o => { o.m_doesHarm = true; o.m_mode = PlayerController.GameMode.Horizontal; o.m_sideSpeed = -5; });
		Add<Boss>(boss, b =>
		{
			// Two hits, running at 4 and fleeing at 16 between x -50 and 10, attacking every 3
			// with a 0.2 spawn delay.
			b.m_hits = 2; b.m_runSpeed = 4; b.m_fleeSpeed = 16; b.m_minX = -50; b.m_maxX = 10; b.m_attackInterval = 3; b.m_attackSpawnDelay = 0.2f;
			b.m_attackPrefab = bossAttack; b.m_attackSpawnPoint = boss.transform.Find("AttackSpawn");
			b.m_runSound = Sound("BossRun"); b.m_attackSound = Sound("BossAttack"); b.m_damageSound = Sound("BossHit");
		});

		GameObject cinematic = Prefab("CinematicBoss");
		Anim(Obj("Model", cinematic), 0.5f, "run", "run_left", "scared", "idle_right");
		Add<CinematicBoss>(cinematic, c => { c.m_sideSpeed = 20; c.m_runSound = Sound("BossRun"); c.m_scareSound = Sound("BossScare"); });
		GameObject golden = Prefab("GoldenNinja");
		Anim(Obj("Model", golden), 0.5f, "run");
		GameObject plane = Obj("ForwardPlane", golden, 2, 0);
		Add<GoldenNinjaForwardPlane>(plane);
		BoxCollider planeBox = Box(plane, 2, 4);
		// The forward plane's collider starts disabled and is handed to GoldenNinja, which holds
		// the only reference to it here.
		planeBox.enabled = false;
		Add<GoldenNinja>(golden, g =>
		{
			// The golden ninja goes from x -10 to 2, stays for 3, then leaves toward 40.
			g.m_initialX = -10; g.m_finalX = 2; g.m_escapeX = 40; g.m_forwardSpeed = 10; g.m_escapeSpeed = 20; g.m_stayTime = 3;
			g.m_forwardPlaneCollider = planeBox;
		});

		// The HUD.
		GameObject hudObject = Obj("HUD", null, 0, 0, "HUD");
		// The HUD tree is HUD, then HUD_GUI, then Root. The tagged HUD object later gets the Hud
		// component that receives these widgets.
		GameObject root = Widget<VWidget>("Root", Obj("HUD_GUI", hudObject), 0, 0, 0, 0).gameObject;
		GameObject power = Widget<VWidget>("Power", root, 20, 20, 300, 80).gameObject;
		GameObject icons = Widget<VWidget>("Icons", Widget<VWidget>("PowerBar", power, 0, 0, 300, 40).gameObject, 0, 0, 300, 40).gameObject;
		// One icon per power-up, leaving out the count entry. The foreach variable is fresh on
		// each pass, so each lambda keeps its own value.
		foreach (PlayerController.PowerUp p in Enum.GetValues(typeof(PlayerController.PowerUp)).Cast<PlayerController.PowerUp>().Where(p => p != PlayerController.PowerUp.PowerUpCount))
		{
			// Icons are spaced 40 apart by enum value; a value of 2 gives x 80.
			VTexture icon = Widget<VTexture>("Icon" + p, icons, 40 * (int)p, 0, 32, 32);
			icon.texture = Tex("Icon" + p);
			Add<PowerShow>(icon.gameObject, s => s.m_powerUp = p);
		}
		VTexture powerBg = Widget<VTexture>("PowerBg", power, 0, 0, 300, 40);
		powerBg.texture = Tex("PowerBg");
		Add<PowerBgShow>(powerBg.gameObject, b => { b.m_blinkTime = 1; b.m_blinkFreq = 4; });
		VLabel powerLabel = Label("PowerLabel", power, 0, 44);
		// Program's report reads this bar's currentValue as the brick count.
		VFillingBar bricks = Widget<VFillingBar>("Bricks", root, 20, 110, 200, 20);
		bricks.fill = Tex("BricksFill");
		bricks.fillSize = new Vector2(200, 20);
		Add<BricksUI>(bricks.gameObject);
		// Program's report reads the text of this label, named "Points", as the score.
		Add<PointsUI>(Label("Points", root, 800, 20).gameObject);
		VTexture blur = Widget<VTexture>("Blur", root, 0, 0, 1024, 768);
		Add<VGFX>(blur.gameObject, g => { g.m_fx = VGFX.FX.Blur; g.m_duration = 0.3f; });
		VTexture circle = Widget<VTexture>("Circle", root, 412, 284, 200, 200);
		Add<VGFX>(circle.gameObject, g => { g.m_fx = VGFX.FX.Circle; g.m_duration = 0.5f; });
		VWidget lives = Widget<VWidget>("Lives", root, 800, 60, 100, 30);
		// Program's report reads this label's text as the lives count.
		VLabel livesLabel = Label("LivesLabel", lives.gameObject, 0, 0);
		Add<BlinkLoading>(Label("Generating", root, 412, 740, "Loading").gameObject, b => b.m_blinkSpeed = 2);
		VButton pause = Button("Pause", root, 900, 700);
		// Pause sets pauseValue to true, and below it also opens the help window. Resume sets it
		// back to false and hides the same widget.
		Add<PauseButton>(pause.gameObject, p => p.pauseValue = true);

		VWidget aquire = Widget<VWidget>("Aquire", root, 312, 200, 400, 300);
		Add<PowerUpAquireScreen>(aquire.gameObject, a =>
		{
			a.m_megaJumpIcon = Tex("MegaJump"); a.m_magnetismIcon = Tex("Magnetism"); a.m_shieldIcon = Tex("Shield");
			a.m_cloakIcon = Tex("Cloak"); a.m_spinjitsuIcon = Tex("Spinjitzu"); a.m_goldenIcon = Tex("GoldenNinja");
			a.m_aquiredLabel = Label("Aquired", aquire.gameObject, 0, 0, "New power"); a.m_name = Label("PowerName", aquire.gameObject, 0, 40);
			a.m_checkpointLabel = Label("CheckpointLabel", aquire.gameObject, 0, 80);
			a.m_texture = Widget<VTexture>("PowerIcon", aquire.gameObject, 0, 120, 64, 64);
			a.m_powerupBg = Widget<VTexture>("PowerIconBg", aquire.gameObject, 0, 120, 64, 64);
		});

		VWidget help = Widget<VWidget>("Help", root, 212, 100, 600, 500);
		// No setter is passed, so this Window keeps its default m_beginActive. The widget is
		// hidden explicitly a few lines down.
		Window helpWindow = Add<Window>(help.gameObject);
		VButton resume = Button("Resume", help.gameObject, 200, 420, "Play");
		Add<PauseButton>(resume.gameObject, p => p.pauseValue = false);
		Add<ShowWidget>(resume.gameObject, s => { s.m_widget = help; s.show = false; });
		help.active = false;
		Add<OpenWindow>(pause.gameObject, o => { o.m_openWindow = helpWindow; o.m_changeOpenActive = true; });

		VWidget cheats = Widget<VWidget>("Cheats", root, 20, 600, 640, 100);
		CheatFace[] faces = Enumerable.Range(0, 2).Select(i =>
		{
			// Two face buttons with empty text, 210 apart. Each cycles over its own four face
			// textures.
			CheatFace f = Add<CheatFace>(Button("Face" + i, cheats.gameObject, 210 * i, 0, string.Empty).gameObject);
			f.m_faces = Enumerable.Range(0, 4).Select(n => Tex("Face" + n)).ToArray();
			return f;
		}).ToArray();
		VLabel status = Label("CheatStatus", cheats.gameObject, 0, 60);
		Add<ActivateCheatButton>(Button("TryCheat", cheats.gameObject, 420, 0, "Try").gameObject, a =>
		{
			// Ten values from the formula: i from 0 to 3 gives 11 to 14, 4 to 7 gives 21 to 24,
			// and 8 and 9 give 31 and 32.
			a.m_buttons = faces; a.m_statusLabel = status; a.m_cheats = Enumerable.Range(0, 10).Select(i => 11 + i % 4 + 10 * (i / 4)).ToArray();
		});

		Add<Hud>(hudObject, h =>
		{
			h.m_blurBar = blur.gameObject; h.m_circleBar = circle.gameObject; h.m_blinkTime = 0.1f;
			h.m_jumpArrow = Widget<VTexture>("JumpArrow", root, 0, 0, 64, 16); h.m_finger = Widget<VTexture>("Finger", root, 0, 0, 32, 32);
			// This fetches the PowerUpAquireScreen that was added to the Aquire widget above.
			h.m_aquireScreen = aquire.GetComponent<PowerUpAquireScreen>(); h.m_powerUpLabel = powerLabel;
			h.m_cloakName = "Cloak"; h.m_goldenName = "Golden Ninja"; h.m_magnetismName = "Magnetism"; h.m_megaJumpName = "Mega Jump";
			h.m_shieldName = "Shield"; h.m_spinjitsuName = "Spinjitzu";
			h.m_boomTexture = Widget<VTexture>("Boom", root, 0, 0, 1024, 768); h.m_boomTime = 0.5f;
			h.m_lifeCounterWnd = lives; h.m_lifeCounter = livesLabel;
		});

		// The level controller.
		GameObject level = Obj("LevelController", null, 0, 0, "LevelController");
		// The seven gameplay prefabs go to the factory. Their names match the placeholder children
		// inside the blocks.
		Add<PrefabFactory>(level, f => f.m_obstacles = new[] { brick, rock, oil, platform, spring, grabber, enemy });
		Add<ObjectPositionFixer>(level);
		DialogWidgets(Add<DialogController>(level));
		// One array instance is shared by all four difficulty fields, so every difficulty draws
		// from the same single block.
		GameObject[] climbs = { climb }, runs = { run };
		Add<LevelAssembler>(level, l =>
		{
			l.m_gameplayBlocks = new[] { climb, run };
			l.m_gameplayEasyVBlocks = climbs; l.m_gameplayNormalVBlocks = climbs; l.m_gameplayHardVBlocks = climbs; l.m_gameplayVeryHardVBlocks = climbs;
			l.m_gameplayEasyHBlocks = runs; l.m_gameplayNormalHBlocks = runs; l.m_gameplayHardHBlocks = runs; l.m_gameplayVeryHardHBlocks = runs;
			l.m_gameplayBossBlocks = new[] { arena };
			l.m_checkpointsPerDifficulty = 2;
			// Decorations come in sizes 1 and 2 for each direction, matching the 20-per-unit
			// spacing of the gameplay blocks.
			l.m_graphicBlocks = new[] { Decoration("Wall1", 1, true), Decoration("Wall2", 2, true) };
			l.m_horizontalGraphicBlocks = new[] { Decoration("Street1", 1, false), Decoration("Street2", 2, false) };
			l.m_checkpointBlock = Checkpoint("Checkpoint", false);
			l.m_bossCheckpointBlock = Checkpoint("BossCheckpoint", true);
			// Checkpoint gaps start at 2 and end at 4 in steps of 1, with 3 checkpoints before the
			// boss fight and 2 per difficulty.
			l.m_initialCheckpointGap = 2; l.m_finalCheckpointGap = 4; l.m_stepCheckpointGap = 1; l.m_checkpointsToBossfight = 3;
			l.m_levelTypes = LevelAssembler.LevelTypes.Both;
			l.m_cinematicBoss = cinematic; l.m_boss = boss; l.m_bossSpawnDistance = 30;
			l.m_preBossDialog = "1$BossTaunt$Zane"; l.m_postBossDialog = "-3$BossFlees$Boss";
			// The help window built above is also the one the level assembler opens first.
			l.m_initialHelpWindow = helpWindow;
		});

		// The hero.
		GameObject hero = Obj("Player", null, 0, 0, "Player");
		// The hero is tagged Player, which is how Program's report finds it.
		Add<PlayerController>(hero, p =>
		{
			p.m_jumpTime = 0.5f; p.m_maxJumpUpDistance = 15; p.m_maxJumpDownDistance = 10;
			p.m_horizontalJumpTime = 0.6f; p.m_horizontalJumpHeight = 4; p.m_horizontalJumpRollTime = 0.3f;
			p.m_horizontalAttackTime = 0.5f; p.m_horizontalAttackSpeed = 20; p.m_climbSpeed = 8; p.m_slideSpeed = 4;
			p.m_horizontalSlideTime = 0.6f; p.m_invincibilityTime = 1; p.m_jumpToPlatformTime = 0.5f; p.m_jumpToPlatformHeight = 0.5f;
			p.m_maxPlatformAngle = 80; p.m_platformJumpForceFactor = 1; p.m_platformMaxJumpForce = 30; p.m_platformMinJumpForce = 10;
			p.m_megaJumpTime = 2; p.m_megaJumpSpeed = 20; p.m_steerForce = 10; p.m_magnetismTime = 5; p.m_magneticDistance = 10;
			p.m_magneticSpeed = 20; p.m_cloakTime = 5; p.m_spinjitsuTime = 5; p.m_dualKillPoints = 50; p.m_multiKillPoints = 100;
			p.m_survivalLife = 3; p.m_checkpointsPerPowerup = 1; p.m_runSpeed = 10;
			p.m_grabbingTime = 1; p.m_grabbingPeriod = 1; p.m_grabbingAmplitude = 1; p.m_goldenNinjaPrefab = golden;
			// The cheat names are taken straight from the enum, so they follow its declaration
			// order.
			p.m_cheatNames = Enum.GetNames(typeof(PlayerController.Cheat));
		});
		Add<CharacterSelector>(hero, c =>
		{
			// Each hero gets its own inactive model prefab in Heroes order, and the Nindroid model
			// is built the same way.
			c.m_characters = Heroes.Select(HeroModel).ToArray();
			c.m_nindriodModel = HeroModel("Nindroid");
			c.m_techBlades = Heroes.Select(h => Prefab("TechBlade" + h)).ToArray();
			c.m_slashMaterials = Faces("Slash"); c.m_spinjitsuMaterials = Faces("Spin");
		});
		Add<InputHandler>(hero, i =>
		{
			i.m_minSlideDistance = 0.1f; i.m_minClimbTime = 0.2f; i.m_horizontalCooldown = 0.1f; i.m_deadzone = 0.8f; i.maxSteerAngle = 0.6f;
		});
		Add<AnimationController>(hero);
		Add<PointCounter>(hero, p => { p.m_climbFactor = 1; p.m_climbEasing = 1; });
		Add<BrickGrabber>(hero, b => b.bricksToPowerUp = 3);
		Add<PlayerFX>(hero, f => { f.m_cloakFX = Prefab("CloakFX"); f.m_magnetFX = Prefab("MagnetFX"); f.m_shieldFX = Prefab("ShieldFX"); f.m_megaJumpFX = Prefab("MegaJumpFX"); });
		Add<PlayerSFX>(hero, s =>
		{
			// Every public AudioClip field gets a clip named after the field without its first two
			// characters; a field named m_x would get a clip named x.
			foreach (var f in typeof(PlayerSFX).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(s, Sound(f.Name.Substring(2)));
		});
		// The hero's box is 1 by 2 and only 1 deep, unlike the default depth of 20.
		Box(hero, 1, 2, 1);
		Obj("Model", hero);
		foreach (string slash in new[] { "HorizontalAttackPlane", "LeftAttackPlane", "RightAttackPlane" })
		{
			GameObject go = Obj(slash, hero);
			// Each attack plane gets a 0.3-second slash clip and a renderer.
			Anim(go, 0.3f, "slash");
			Mesh(go);
		}
		GameObject spin = Obj("Spinjitsu", hero);
		Mesh(Obj("Model", spin));
		// The four particle objects under Spinjitsu are built inactive.
		for (int i = 0; i < 4; i++) Obj("Particles" + i, spin).SetActive(false);
	}
}
