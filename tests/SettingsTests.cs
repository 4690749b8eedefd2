using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void SoundButtonMutesTheMusicAndSwapsItsLook()
	{
		Play.Menu();
		Assert.Contains("MainMenuMusic", Host.Sounds);
		Play.Controller.GetComponent<MusicController>().Play(MusicController.Music.MainMenu);
		Assert.Single(Host.Sounds, "MainMenuMusic");

		Play.Click("Sound");
		Assert.False(Play.Controller.m_sound);
		Assert.Equal("Sound off", GameObject.Find("Sound").GetComponent<VButton>().text);
		Assert.Equal("SpeakerOff", GameObject.Find("Speaker").GetComponent<VTexture>().texture.name);
		Assert.True(World.All<AudioSource>(Play.Controller.gameObject).Single().mute);
		Play.Click("Sound");
		Assert.True(Play.Controller.m_sound);
		Assert.Equal("SoundOn", GameObject.Find("Sound").GetComponent<VButton>().style.normal.background.name);
	}

	[Fact]
	public void MuteTexturesAndQualitySwitchFollowTheirFlags()
	{
		Play.Menu();
		GameObject mute = GameObject.Find("BossCheat");
		mute.GetComponent<VButton>().style.normal.background = World.Texture("speaker");
		Mute m = mute.AddComponent<Mute>();
		m.m_normalMute = World.Texture("muted");
		Play.Controller.m_sound = false;
		mute.SendMessage("OnClick");
		Assert.True(Play.Controller.m_sound);
		Assert.Equal("speaker", mute.GetComponent<VButton>().style.normal.background.name);
		mute.SendMessage("OnClick");
		Assert.Equal("muted", mute.GetComponent<VButton>().style.normal.background.name);

		HQSwitch hq = GameObject.Find("Infinite").AddComponent<HQSwitch>();
		hq.m_hqText = "High"; hq.m_lqText = "Low"; hq.m_onButtonTexture = World.Texture("on"); hq.m_offButtonTexture = World.Texture("off");
		Host.Frame();
		Assert.Equal("High", hq.GetComponent<VButton>().text);
		hq.SendMessage("OnClick");
		Assert.False(Play.Controller.m_hq);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal("Low", hq.GetComponent<VButton>().text);
		Assert.Equal("off", hq.GetComponent<VButton>().style.normal.background.name);
	}

	/// <summary>A one-request web server on this machine that the game reaches as its proxy.</summary>
	static Thread Serve(TcpListener listener, string status, string headers, string body) => new Thread(() =>
	{
		using TcpClient client = listener.AcceptTcpClient();
		NetworkStream stream = client.GetStream();
		byte[] buffer = new byte[4096];
		StringBuilder request = new StringBuilder();
		while (!request.ToString().Contains("\r\n\r\n")) request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
		byte[] answer = Encoding.UTF8.GetBytes("HTTP/1.1 " + status + "\r\n" + headers + "Content-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
		stream.Write(answer, 0, answer.Length);
	});

	static void WithProxy(string status, string headers, string body, Action run)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Thread server = Serve(listener, status, headers, body);
		server.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		try { run(); }
		finally { Environment.SetEnvironmentVariable("http_proxy", null); listener.Stop(); }
	}

	[Fact]
	public void LinksXmlReplacesTheAddressesAndSetsTheNextCheckFromItsMaxAge()
	{
		const string links = "<links><links_en><cookies>http://links.test/cookies</cookies><terms>http://links.test/terms</terms><privacy>http://links.test/privacy</privacy></links_en></links>";
		WithProxy("200 OK", "max-age: 3600\r\n", links, () =>
		{
			Play.Menu();
			for (int i = 0; i < 100 && PlayerPrefs.GetString("CookiesLink") == string.Empty; i++) { Thread.Sleep(10); Host.Frame(); }
		});
		Assert.Equal("http://links.test/privacy", Play.Controller.GetURL(SceneController.LegalTextType.Privacy));
		Assert.InRange(DateTime.Parse(PlayerPrefs.GetString("NextLinksCheckout")), DateTime.Now.AddMinutes(55), DateTime.Now.AddMinutes(61));

		GameObject go = GameObject.Find("Story");
		go.AddComponent<OpenURLButton>().m_url = "CookiesPolicy";
		go.SendMessage("OnClick");
		Assert.Equal("http://links.test/cookies", Host.OpenedUrls.Last());
	}

	[Fact]
	public void FailedLinksRequestKeepsTheAddressesAndLegalTextComesThroughTheCallback()
	{
		WithProxy("500 Internal Server Error", string.Empty, "oops", () =>
		{
			Play.Menu();
			for (int i = 0; i < 100 && !World.Logged("Log", "While downloading urls"); i++) { Thread.Sleep(10); Host.Frame(); }
		});
		Assert.True(World.Logged("Log", "While downloading urls, I've got: 500"));
		Assert.Equal("http://legal.example/go/7/privacy", Play.Controller.GetURL(SceneController.LegalTextType.Privacy));
		GameObject go = GameObject.Find("Story");
		go.AddComponent<OpenURLButton>().m_url = "PrivacyPolicy";
		go.AddComponent<LinkButton>().m_url = "http://links.test/help";
		go.SendMessage("OnClick");
		Assert.Contains("http://legal.example/go/7/privacy", Host.OpenedUrls);
		Assert.Contains("http://links.test/help", Host.OpenedUrls);

		string got = null;
		WithProxy("200 OK", string.Empty, "Cookie rules", () =>
		{
			Play.Controller.StartCoroutine(Play.Controller.GetLegalText(SceneController.LegalTextType.Cookies, text => got = text));
			for (int i = 0; i < 100 && got == null; i++) { Thread.Sleep(10); Host.Frame(); }
		});
		Assert.Equal("Cookie rules", got);
	}

	[Fact]
	public void TermsTextFallsBackToEnglish()
	{
		World.Load(() =>
		{
			VLabel label = World.Widget<VLabel>("Terms", null, new Rect(0, 0, 100, 100));
			label.textColors = new Color[3];
			label.gameObject.AddComponent<TermsText>().m_baseName = "terms_";
		});
		Locale.init("de");
		Host.Frame();
		Assert.Equal("Terms and conditions.", GameObject.Find("Terms").GetComponent<VLabel>().text.Trim());
		Assert.True(World.Logged("Warning", "File terms_de not found, falling back to english"));
	}

	[Fact]
	public void WidgetsShowOnlyOnTheirPlatformsAndWithEnoughMemory()
	{
		VWidget android = null, listed = null, web = null, memory = null;
		World.Reset();
		Host.Platform = RuntimePlatform.Android;
		Host.SystemMemorySize = 300;
		Host.Register("Test", () =>
		{
			World.Camera();
			GameObject sc = World.Object("SceneController");
			sc.tag = "SceneController";
			sc.AddComponent<SceneController>(); sc.AddComponent<SummaryCollector>(); sc.AddComponent<MusicController>();
			android = World.Widget<VWidget>("Android", null, new Rect());
			android.gameObject.AddComponent<AndroidVisible>().m_visibleOnAndroid = true;
			listed = World.Widget<VWidget>("Listed", null, new Rect());
			listed.gameObject.AddComponent<PlatformVisible>().m_platforms = new[] { RuntimePlatform.IPhonePlayer };
			web = World.Widget<VWidget>("Web", null, new Rect());
			web.gameObject.AddComponent<WebVisible>().m_visibleOnWeb = false;
			memory = World.Widget<VWidget>("Memory", null, new Rect());
			memory.gameObject.AddComponent<MemoryVisible>();
		});
		Host.LoadScene("Test");
		Host.Frame();
		Assert.Equal((true, false, true, false), (android.active, listed.active, web.active, memory.active));
	}

	[Fact]
	public void MovingWidgetsAndObjectsFollowTimeAndDrag()
	{
		VWidget moving = null, scrolled = null, turning = null, stretched = null;
		GameObject spinner = null, model = null, temporary = null;
		World.Load(() =>
		{
			moving = World.Widget<VWidget>("Moving", null, new Rect(0, 0, 10, 10));
			MoveWidget move = moving.gameObject.AddComponent<MoveWidget>();
			move.m_finalPosition = new Vector2(100, 50); move.m_time = 1;
			scrolled = World.Widget<VWidget>("Scrolled", null, new Rect(0, 200, 10, 10));
			Scroll scroll = World.Add<Scroll>("Scroller");
			scroll.m_widgetToMove = scrolled; scroll.m_maxScroll = 30; scroll.m_speed = 2;
			turning = World.Widget<VTexture>("Turning", null, new Rect(0, 0, 10, 10));
			turning.gameObject.AddComponent<RotateTexture>().speed = 90;
			stretched = World.Widget<VTexture>("Stretched", null, new Rect(0, 0, 100, 192));
			((VTexture)stretched).texture = World.Texture("stretch");
			TextureStretch stretch = stretched.gameObject.AddComponent<TextureStretch>();
			stretch.m_mode = TextureStretch.StrechMode.RelativeHeight; stretch.m_height = 0.5f;
			spinner = World.Object("Spinner");
			spinner.AddComponent<Rotate>().m_rotationSpeed = new Vector3(0, 90, 0);
			model = World.Object("Turntable");
			World.Object("Model", model);
			model.AddComponent<RotateModel>().m_rotationSpeed = new Vector3(0, 90, 0);
			temporary = World.Object("Temporary");
			temporary.AddComponent<Lifetime>().m_lifetime = 0.5f;
		});
		Host.Step = 0.25f;
		Host.Frames(2);
		Assert.Equal(50f, moving.screenLocation.x);
		Assert.Equal(45f, turning.rotation);
		Assert.Equal(Quaternion.AngleAxis(45, Vector3.up), spinner.transform.rotation);
		Assert.Equal(Quaternion.AngleAxis(45, Vector3.up), model.transform.rotation);
		Host.Frames(4);
		Assert.Equal(new Vector2(100, 50), new Vector2(moving.screenLocation.x, moving.screenLocation.y));
		Assert.False(temporary);

		Host.MouseDown(0, new Vector2(50, 300));
		Host.Frame();
		Host.MoveMouse(new Vector2(50, 290));
		Host.Frame();
		Assert.Equal(180f, scrolled.screenLocation.y);
		Host.MoveMouse(new Vector2(50, 200));
		Host.Frame();
		Assert.Equal(170f, scrolled.screenLocation.y);

		Assert.Equal(new Rect(0, 0, 200, 384), World.Drawn("stretch")[0].Rect);
	}

	[Fact]
	public void WebPagesGetThePageCallsAndOtherPlatformsNone()
	{
		World.Reset();
		Host.IsWebPlayer = true;
		Host.AbsoluteURL = "http://localhost/";
		Tracking.init();
		Assert.IsType<WebTracker>(Tracking.instance);
		Tracking.instance.GameRestart();
		Assert.Equal(2, Host.PageCalls.Count);
		Assert.EndsWith("OnStartedPlayingGame(" + Host.PageCalls[0].Split('(')[1], Host.PageCalls[0]);
		Assert.Contains("OnRePlayingGame", Host.PageCalls[1]);

		World.Reset();
		Host.AbsoluteURL = "http://localhost/";
		Tracking.init();
		Tracking.instance.Log("Mode Selection", new System.Collections.Generic.Dictionary<string, string> { { "mode", "story" } });
		Tracking.instance.GameRestart();
		Assert.Empty(Host.PageCalls);
	}

	[Fact]
	public void ImageEffectsSetTheirShaderValuesAndBlitWhenTheCameraRenders()
	{
		Texture ramp = World.Texture("ramp");
		World.Load(() =>
		{
			GameObject camera = Camera.main.gameObject;
			camera.AddComponent<ColorCorrectionEffect>().textureRamp = ramp;
			camera.AddComponent<EdgeDetectEffect>().threshold = 0.5f;
		});
		Host.Frame();
		Assert.Equal(2, Host.Blits.Count);
		Assert.Same(ramp, Host.Blits[0].GetTexture("_RampTex"));
		Assert.Equal(0.25f, Host.Blits[1].GetFloat("_Treshold"));
	}
}
