/*
 * Builds small widget scenes with World.Load, where the builder runs before Awake as on a scene
 * load, then steps frames through Host and checks positions, draw order, colours, sounds and
 * opened URLs. Slide, Button and Label are factories shared by several tests. Tests that time
 * animations set Host.Step so that each frame advances time by an exact amount. Sounds start off
 * after each World.Load because World.Reset turns them off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetTests
{
	/// <summary>
	/// A one-second animation that slides x from 0 to 100 and fades alpha from 1 to 0. Easing 2 on
	/// the first position key bends the slide: halfway, alpha is 0.5 while x is only 25.
	/// </summary>
	static VAnimation Slide(bool loop) => new VAnimation
	{
		name = "default", length = 1, loop = loop,
		positionKeys = new[] { new VVector2Key { time = 0, keyValue = Vector2.zero, easing = 2 }, new VVector2Key { time = 1, keyValue = new Vector2(100, 0) } },
		scaleKeys = new VVector2Key[0], rotationKeys = new VFloatKey[0],
		alphaKeys = new[] { new VFloatKey { time = 0, keyValue = 1 }, new VFloatKey { time = 1, keyValue = 0 } },
	};

	[Fact]
	public void WidgetTreeIsPlacedByAnchorsDrawnInZOrderAndRelaidOnResize()
	{
		VWidget root = null;
		World.Load(() =>
		{
			root = World.Widget<VWidget>("Root", null, new Rect(0, 0, 0, 0));
			// Anchored lower-right to lower-right with an offset of -10 on a 1024 by 768 screen: x
			// = 1024 - 100 - 10 = 914 and y = 768 - 50 - 10 = 708.
			VTexture top = World.Widget<VTexture>("Top", root, new Rect(-10, -10, 100, 50), TextAnchor.LowerRight, TextAnchor.LowerRight);
			top.texture = World.Texture("top");
			top.zOrder = 5;
			// Centred on the centre: x = (1024 - 200) / 2 = 412 and y = (768 - 100) / 2 = 334.
			VTexture bottom = World.Widget<VTexture>("Bottom", root, new Rect(0, 0, 200, 100), TextAnchor.MiddleCenter, TextAnchor.MiddleCenter);
			bottom.texture = World.Texture("bottom");
			bottom.zOrder = 1;
		});
		Host.Frame();

		// The root widget gets an OnGUIHandler without the builder adding one.
		Assert.NotNull(root.GetComponent<OnGUIHandler>());
		// Draws follow zOrder upward, so bottom (1) comes before top (5) even though top was
		// created first.
		Assert.Equal(new[] { "bottom", "top" }, Host.Draws.Select(d => d.Texture));
		Assert.Equal(new Rect(412, 334, 200, 100), World.Drawn("bottom")[0].Rect);
		Assert.Equal(new Rect(914, 708, 100, 50), World.Drawn("top")[0].Rect);

		Host.ScreenWidth = 800;
		Host.Frames(2);
		// With width 800 the lower-right widget moves to 800 - 100 - 10 = 690, while its y stays
		// at 708.
		Assert.Equal(new Rect(690, 708, 100, 50), World.Drawn("top")[0].Rect);
	}

	[Fact]
	public void DefaultAnimationPlaysOnceWithEasingAndStops()
	{
		VTexture w = null;
		World.Load(() =>
		{
			w = World.Widget<VTexture>("Anim", null, new Rect(0, 0, 10, 10));
			w.animations = new[] { Slide(false) };
			w.gameObject.AddComponent<AutoPlayDefaultAnimation>();
		});
		Host.Step = 0.25f;
		Host.Frames(4);
		Assert.True(w.IsPlaying());
		Assert.Equal(25f, w.screenLocation.x);
		Assert.Equal(0.5f, w.alpha);
		// AutoPlayDefaultAnimation switches itself off once it has started the default animation.
		Assert.False(w.GetComponent<AutoPlayDefaultAnimation>().enabled);

		// A non-looping animation stops on its last keys: x 100 and alpha 0.
		Host.Frames(6);
		Assert.False(w.IsPlaying());
		Assert.Equal(100f, w.screenLocation.x);
		Assert.Equal(0f, w.alpha);
	}

	[Fact]
	public void LoopingAnimationWrapsAndUnknownNameIsIgnored()
	{
		VTexture w = null;
		World.Load(() =>
		{
			w = World.Widget<VTexture>("Anim", null, new Rect(0, 0, 10, 10));
			w.animations = new[] { Slide(true) };
			// Three position keys at times 0, 0.5 and 1 for x values 0, 50 and 100 replace the
			// two-key slide.
			w.animations[0].positionKeys = new[] { 0f, 50f, 100f }.Select((x, i) => new VVector2Key { time = i / 2f, keyValue = new Vector2(x, 0) }).ToArray();
		});
		Host.Step = 0.25f;
		Host.Frame();
		// Playing a name with no matching animation starts nothing and does not throw.
		w.Play("missing");
		Assert.False(w.IsPlaying());
		w.Play("default");
		float[] xs = Enumerable.Range(0, 9).Select(i => { Host.Frame(); return w.screenLocation.x; }).ToArray();
		Assert.True(w.IsPlaying());
		// Nine frames of 0.25 s cover more than two one-second loops. After the first 0, the
		// sampled x repeats every four frames, one loop length, dropping back from 100 to 25.
		Assert.Equal(new[] { 0f, 25, 50, 50, 100, 25, 50, 50, 100 }, xs);
	}

	/// <summary>
	/// The id becomes the end of the LinkButton URL, so OpenedUrls shows which button fired. Only
	/// the first text layer has a font and hover colour.
	/// </summary>
	static VButton Button(string id)
	{
		VButton b = World.Widget<VButton>("Button", null, new Rect(100, 100, 200, 50));
		b.buttonId = id;
		b.text = "Select";
		b.textFonts = new[] { World.Font("front"), null, null };
		b.textColors = new[] { new Color(1, 1, 1), new Color(0, 0, 0), new Color(0, 0, 0) };
		b.hoverTextColors = new[] { new Color(1, 0, 0), new Color(0, 0, 0), new Color(0, 0, 0) };
		b.hoverActive = new[] { true, false, false };
		b.clickSound = World.Clip("click");
		b.gameObject.AddComponent<LinkButton>().m_url = "http://example.test/" + id;
		return b;
	}

	[Fact]
	public void ButtonClickSendsOnClickAndPlaysItsSound()
	{
		VButton b = null;
		World.Load(() => b = Button("go"));
		// Sounds are switched on so the click sound is recorded; World.Load leaves them off.
		SoundPlayer.soundsOn = true;
		Host.Frame();
		Host.Click(World.Center(b));
		Host.Frame();

		Assert.Equal(new[] { "http://example.test/go" }, Host.OpenedUrls);
		Assert.Equal(new[] { "click" }, Host.Sounds);
		Assert.Equal("Select", World.Drawn("Select")[0].Text);
	}

	[Fact]
	public void GreyedButtonIgnoresClicksAndSoundsOffStaySilent()
	{
		VButton b = null;
		World.Load(() => b = Button("go"));
		Host.Frame();
		Host.Click(World.Center(b));
		Host.Frame();
		Assert.Single(Host.OpenedUrls);
		Assert.Empty(Host.Sounds);
		// With sounds off, the click still opens the URL, but no sound is recorded and the audio
		// listener is paused.
		Assert.True(AudioListener.pause);

		// A greyed button ignores the click, so the URL count stays at one.
		b.greyed = true;
		Host.Frame();
		Host.Click(World.Center(b));
		Host.Frame();
		Assert.Single(Host.OpenedUrls);
	}

	[Fact]
	public void HoverSwapsTextColourAndSendsEnterAndExit()
	{
		VButton b = null;
		World.Load(() => b = Button("go"));
		Receiver r = b.gameObject.AddComponent<Receiver>();
		Host.Frame();
		Assert.Equal(new Color(1, 1, 1), World.Drawn("Select")[0].Color);

		Host.MoveMouse(World.Center(b));
		// Three frames let the hover register before the red hover colour is checked.
		Host.Frames(3);
		Assert.Equal(new Color(1, 0, 0), World.Drawn("Select")[0].Color);

		Host.MoveMouse(new Vector2(5, 5));
		Host.Frames(3);
		Assert.Equal(new Color(1, 1, 1), World.Drawn("Select")[0].Color);
		// Moving onto and then off the button sends exactly one enter and one exit message, in
		// that order.
		Assert.Equal(new[] { "enter", "exit" }, r.got);
	}

	[Fact]
	public void RepeatButtonFiresEveryFrameWhileHeld()
	{
		VButton b = null;
		World.Load(() => { b = Button("hold"); b.repeat = true; });
		Host.Frame();
		Host.MouseDown(0, World.Center(b));
		Host.Frames(3);
		// A repeat button fires on each of the three held frames and stops once the mouse is
		// released.
		Assert.Equal(3, Host.OpenedUrls.Count);
		Host.MouseUp(0, World.Center(b));
		Host.Frames(2);
		Assert.Equal(3, Host.OpenedUrls.Count);
	}

	static VLabel Label(string text)
	{
		VLabel l = World.Widget<VLabel>("Label", null, new Rect(10, 10, 300, 40));
		l.text = text;
		// Fonts and colours are given in layer order: text, border, shadow. The fallback font
		// takes over for Russian.
		l.textFonts = new[] { World.Font("text"), World.Font("border"), World.Font("shadow") };
		l.textColors = new[] { new Color(1, 1, 1), new Color(0, 0, 1), new Color(0, 0, 0) };
		l.fallbackFont = World.Font("fallback");
		l.shadowDisplacement = new Vector2(3, 4);
		l.borderActive = true;
		l.shadowActive = true;
		return l;
	}

	[Fact]
	public void LabelDrawsShadowBorderAndTranslatedText()
	{
		World.Load(() => Label("Zane"));
		Host.Frame();
		Draw[] drawn = World.Drawn("Zane");
		// Layers are drawn back to front. The shadow is offset by the displacement (3, 4), so 10 +
		// 3 = 13 and 10 + 4 = 14.
		Assert.Equal(new[] { "shadow", "border", "text" }, drawn.Select(d => d.Font));
		Assert.Equal(new Rect(13, 14, 300, 40), drawn[0].Rect);
		Assert.Equal(new Rect(10, 10, 300, 40), drawn[2].Rect);
	}

	[Fact]
	public void HiddenBorderAndShadowAreDrawnTransparent()
	{
		VLabel label = null;
		World.Load(() => { label = Label("Kai"); label.borderActive = false; label.shadowActive = false; });
		Host.Frame();
		// Inactive border and shadow layers are still drawn, but with alpha 0; only the text stays
		// opaque.
		Assert.Equal(new[] { 0f, 0f, 1f }, World.Drawn("Kai").Select(d => d.Color.a));
	}

	[Fact]
	public void FallbackFontIsUsedForRussianAndLabelUtilsSkipsMissingLayers()
	{
		World.Load(() => Label("Jay"));
		Locale.init("ru");
		Host.Frame();
		// With Russian selected, the label draws once in the fallback font and draws no border or
		// shadow layers.
		Assert.Equal(new[] { "fallback" }, World.Drawn("Jay").Select(d => d.Font));

		Host.Draws.Clear();
		// Event.current is set to Repaint so DrawLabel would draw. Neither call draws anything:
		// one has fonts but no colours, the other colours but no fonts.
		Event.current = new Event { type = EventType.Repaint };
		LabelUtils.DrawLabel(new Rect(0, 0, 10, 10), "x", new Font[] { World.Font("a") }, new Color[0], Vector2.zero);
		LabelUtils.DrawLabel(new Rect(0, 0, 10, 10), "y", null, new[] { Color.white }, Vector2.zero);
		Assert.Empty(Host.Draws);
	}

	[Fact]
	public void FillingBarFillsByValueClampsAndEmptiesRightWhenInverted()
	{
		VFillingBar bar = null, inverted = null;
		World.Load(() =>
		{
			bar = World.Widget<VFillingBar>("Bar", null, new Rect(100, 100, 120, 20));
			bar.fill = World.Texture("fill");
			bar.fillSize = new Vector2(120, 20);
			bar.max = 200;
			bar.currentValue = 50;
			inverted = World.Widget<VFillingBar>("Inverted", null, new Rect(0, 100, 120, 20));
			inverted.fill = World.Texture("fill2");
			inverted.fillSize = new Vector2(120, 20);
			inverted.max = 200;
			inverted.invertedFillingSide = true;
		});
		Host.Frame();
		// 50 of 200 is a quarter of 120, so 30 px are filled from the left edge at x 100.
		Assert.Equal(new Rect(100, 100, 30, 20), World.Drawn("fill")[0].Rect);
		inverted.currentValue = 50;
		Host.Frames(2);
		// The inverted bar puts the same 30 px against its right edge: 0 + 120 - 30 = 90.
		Assert.Equal(new Rect(90, 100, 30, 20), World.Drawn("fill2")[0].Rect);

		bar.currentValue = 500;
		Host.Frames(2);
		// A value of 500 is clamped to the max of 200, and the fill then covers the full 120 px.
		Assert.Equal(200f, bar.currentValue);
		Assert.Equal(new Rect(100, 100, 120, 20), World.Drawn("fill")[0].Rect);
	}

	[Fact]
	public void TextureDrawsAndAnimatedTextureCyclesAtItsSpeed()
	{
		VAnimatedTexture anim = null;
		World.Load(() =>
		{
			VTexture still = World.Widget<VTexture>("Still", null, new Rect(5, 6, 7, 8));
			still.texture = World.Texture("still");
			anim = World.Widget<VAnimatedTexture>("Anim", still, new Rect(1, 1, 10, 10));
			anim.frames = new[] { World.Texture("f0"), World.Texture("f1"), World.Texture("f2") };
			anim.texture = anim.frames[0];
			anim.speed = 4;
		});
		// Frames of 0.125 s with a speed of 4 drive the frame changes checked below. Each check
		// expects exactly one draw of the named frame.
		Host.Step = 0.125f;
		Host.Frame();
		Assert.Equal(new Rect(5, 6, 7, 8), World.Drawn("still")[0].Rect);
		// A child widget is placed relative to its parent: (5 + 1, 6 + 1) gives (6, 7).
		Assert.Equal(new Rect(6, 7, 10, 10), World.Drawn("f0").Single().Rect);
		Host.Frames(2);
		Assert.Single(World.Drawn("f1"));
		Host.Frames(6);
		Assert.Single(World.Drawn("f0"));
	}

	[Fact]
	public void ThreeDLabelsFaceTheCameraAndGuiTextIsSplitInLayers()
	{
		World.Load(() =>
		{
			GameObject text = World.Object("Title");
			text.AddComponent<GUIText>();
			LabelUtils split = text.AddComponent<LabelUtils>();
			split.insideFont = World.Font("in");
			split.outsideFont = World.Font("out");
			split.shadowFont = World.Font("shade");
			split.shadowDirection = new Vector2(2, -2);
		});
		GameObject single = LabelUtils.Create3DLabel(new Vector3(0, 0, 10), Quaternion.identity, "+5", World.Font("f"), new Color(1, 0, 0));
		GameObject border = LabelUtils.Create3DBorderLabel(new Vector3(0, 0, 10), Quaternion.identity, "+7", World.Font("a"), World.Font("b"), null, new Color(0, 1, 0));
		Host.Frames(2);

		Assert.Equal("+5", single.GetComponent<TextMesh>().text);
		Assert.Equal(new Color(1, 0, 0), single.renderer.material.color);
		// The label faces the camera at z -30, so its forward axis points along -z.
		Assert.True(Vector3.Dot(single.transform.forward, new Vector3(0, 0, -1)) > 0.99f);
		Assert.Equal("+7", border.transform.Find("Back").GetComponent<TextMesh>().text);
		// The border label's Back child carries the text and the colour; its third font is left
		// null.
		Assert.Equal(new Color(0, 1, 0), border.transform.Find("Back").renderer.material.color);

		Transform title = GameObject.Find("Title").transform;
		// LabelUtils on a GUIText object creates three generated children in the order inside,
		// outside, shadow.
		Assert.Equal(new[] { "Inside - Generated", "Outside - Generated", "Shadow - Generated" }, title.Cast<Transform>().Select(t => t.name));
		GUIText shadow = title.Find("Shadow - Generated").GetComponent<GUIText>();
		Assert.Equal("shade", shadow.font.name);
		Assert.Equal(new Vector2(2, -2), shadow.pixelOffset);
		// The generated children carry no LabelUtils of their own.
		Assert.Null(title.Find("Shadow - Generated").GetComponent<LabelUtils>());
	}

	[Fact]
	public void TreeWalkerFindsTaggedAncestorsAndComponents()
	{
		World.Load(() => { });
		GameObject root = World.Object("root");
		root.tag = "HUD";
		GameObject mid = World.Object("mid", root);
		mid.AddComponent<Rotate>();
		GameObject leaf = World.Object("leaf", mid);

		Assert.Same(root, TreeWalker.FindParentWithTag(leaf, "HUD"));
		// The search starts at the parent, so an object never matches its own tag.
		Assert.Null(TreeWalker.FindParentWithTag(root, "HUD"));
		Assert.Same(root, TreeWalker.FirstTaggedParent(leaf));
		// An object with no tagged parent gives "Untagged".
		Assert.Equal("Untagged", TreeWalker.FirstParentTag(World.Object("alone")));
		Assert.Same(mid, TreeWalker.FindParentWithComponent<Rotate>(leaf));
		Assert.Null(TreeWalker.FindParentWithComponent<Camera>(leaf));
	}

	[Fact]
	public void SoundPlayerPlaysOnlyWhileSoundsAreOn()
	{
		World.Load(() => { });
		AudioSource source = World.Add<AudioSource>("Speaker");
		SoundPlayer.PlayMusic(source, World.Clip("theme"));
		SoundPlayer.PlaySound(source, World.Clip("hit"));
		Assert.Empty(Host.Sounds);
		// While sounds are off, nothing is recorded and the audio listener stays paused.
		Assert.True(AudioListener.pause);

		SoundPlayer.soundsOn = true;
		SoundPlayer.PlayMusic(source, World.Clip("theme"), false);
		SoundPlayer.PlaySound(source, World.Clip("hit"));
		Assert.Equal(new[] { "theme", "hit" }, Host.Sounds);
		Assert.True(source.isPlaying);
		// Passing false to PlayMusic leaves the source not looping.
		Assert.False(source.loop);
		Assert.False(AudioListener.pause);
		SoundPlayer.StopMusic(source);
		Assert.False(source.isPlaying);
	}
}
