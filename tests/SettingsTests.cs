/*
 * Drives the example's menus, options, legal links and a few scene effects through Play and Host,
 * then checks the sounds, draws, opened URLs, log entries and page calls that Host records. Every
 * test starts from Play.Menu, World.Reset or World.Load because they all share static Host state.
 * The tests run one at a time, since parallel runs are disabled for the assembly. The link tests
 * set the http_proxy environment variable to a one-request local TCP server so the game's web
 * requests get a scripted reply. The waiting for that reply happens inside WithProxy, because the
 * variable is cleared and the listener stopped as soon as the callback returns.
 */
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
		// Play.Menu's frame has already started the menu music. Asking for MainMenu music again
		// must not record a second entry, so Sounds holds it exactly once.
		Assert.Contains("MainMenuMusic", Host.Sounds);
		Play.Controller.GetComponent<MusicController>().Play(MusicController.Music.MainMenu);
		Assert.Single(Host.Sounds, "MainMenuMusic");

		Play.Click("OptionsButton");
		Play.Click("Sound");
		Assert.False(Play.Controller.m_sound);
		Assert.Equal("Sound off", GameObject.Find("Sound").GetComponent<VButton>().text);
		Assert.Equal("SpeakerOff", GameObject.Find("Speaker").GetComponent<VTexture>().texture.name);
		// World.All searches the controller and its descendants, so Single also asserts that
		// exactly one AudioSource is there to mute.
		Assert.True(World.All<AudioSource>(Play.Controller.gameObject).Single().mute);
		Play.Click("Sound");
		Assert.True(Play.Controller.m_sound);
		Assert.Equal("SoundOn", GameObject.Find("Sound").GetComponent<VButton>().style.normal.background.name);
	}

	[Fact]
	public void MuteTexturesAndQualitySwitchFollowTheirFlags()
	{
		Play.Menu();
		Play.Click("OptionsButton");
		VButton mute = GameObject.Find("Mute").GetComponent<VButton>();
		// The original background is kept so the second click can be checked to restore that very
		// texture object, not just one with a matching name.
		Texture2D speaker = mute.style.normal.background;
		Play.Click("Mute");
		Assert.False(Play.Controller.m_sound);
		Assert.Equal("Muted", mute.style.normal.background.name);
		Assert.Equal("MutedHover", mute.style.hover.background.name);
		Play.Click("Mute");
		Assert.True(Play.Controller.m_sound);
		Assert.Same(speaker, mute.style.normal.background);

		VButton hq = GameObject.Find("HQ").GetComponent<VButton>();
		Assert.Equal("High quality", hq.text);
		Play.Click("HQ");
		Assert.False(Play.Controller.m_hq);
		// Switching high quality off also drops the engine quality level to 0, besides changing
		// the flag, the label and the background.
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal("Low quality", hq.text);
		Assert.Equal("HQOff", hq.style.normal.background.name);
	}

	/// <summary>A one-request web server on this machine that the game reaches as its proxy.</summary>
	static Thread Serve(TcpListener listener, string status, string headers, string body) => new Thread(() =>
	{
		using TcpClient client = listener.AcceptTcpClient();
		// The loop reads only until the blank line that ends the request headers; any request body
		// is never read.
		NetworkStream stream = client.GetStream();
		byte[] buffer = new byte[4096];
		StringBuilder request = new StringBuilder();
		while (!request.ToString().Contains("\r\n\r\n")) request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
		// Content-Length counts UTF-8 bytes of the body, so "oops" gives 4. Connection: close
		// tells the client not to wait for more data. Each caller's headers string must end in
		// CRLF or be empty.
		byte[] answer = Encoding.UTF8.GetBytes("HTTP/1.1 " + status + "\r\n" + headers + "Content-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
		stream.Write(answer, 0, answer.Length);
	});

	static void WithProxy(string status, string headers, string body, Action run)
	{
		// Port 0 lets the system choose a free port, which is read back from LocalEndpoint to
		// build the proxy address.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Thread server = Serve(listener, status, headers, body);
		server.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		// The finally block clears the proxy and stops the listener even when the run throws, so
		// later tests do not send requests to a dead port.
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
			// Polls for at most about a second (100 rounds of a 10 ms sleep plus one frame),
			// stopping once the downloaded cookies link has been stored.
			for (int i = 0; i < 100 && PlayerPrefs.GetString("CookiesLink") == string.Empty; i++) { Thread.Sleep(10); Host.Frame(); }
		});
		Assert.Equal("http://links.test/privacy", Play.Controller.GetURL(SceneController.LegalTextType.Privacy));
		// max-age 3600 seconds is 60 minutes. The 55 to 61 minute window allows for time spent in
		// the test and for the precision of the stored date string.
		Assert.InRange(DateTime.Parse(PlayerPrefs.GetString("NextLinksCheckout")), DateTime.Now.AddMinutes(55), DateTime.Now.AddMinutes(61));

		Play.Click("Cookies");
		Assert.Equal("http://links.test/cookies", Host.OpenedUrls.Last());
	}

	[Fact]
	public void FailedLinksRequestKeepsTheAddressesAndLegalTextComesThroughTheCallback()
	{
		WithProxy("500 Internal Server Error", string.Empty, "oops", () =>
		{
			Play.Menu();
			// A failed request is written to the log, so the wait ends when that entry appears
			// rather than on a stored link.
			for (int i = 0; i < 100 && !World.Logged("Log", "While downloading urls"); i++) { Thread.Sleep(10); Host.Frame(); }
		});
		Assert.True(World.Logged("Log", "While downloading urls, I've got: 500"));
		Assert.Equal("http://legal.example/go/7/privacy", Play.Controller.GetURL(SceneController.LegalTextType.Privacy));
		Play.Click("Privacy");
		Play.Click("Site");
		// OpenedUrls holds exactly these two addresses, in click order: the kept privacy link and
		// the site link.
		Assert.Equal(new[] { "http://legal.example/go/7/privacy", "http://localhost/site" }, Host.OpenedUrls);

		string got = null;
		WithProxy("200 OK", string.Empty, "Cookie rules", () =>
		{
			// GetLegalText is a coroutine that hands the downloaded text to its callback, so it is
			// started on the controller and frames are pumped until the callback sets got.
			Play.Controller.StartCoroutine(Play.Controller.GetLegalText(SceneController.LegalTextType.Cookies, text => got = text));
			for (int i = 0; i < 100 && got == null; i++) { Thread.Sleep(10); Host.Frame(); }
		});
		Assert.Equal("Cookie rules", got);

		bool terms = false;
		// With no proxy set, the Terms callback still fires within two frames. Only the call is
		// checked here, not the text it receives.
		Play.Controller.StartCoroutine(Play.Controller.GetLegalText(SceneController.LegalTextType.Terms, text => terms = true));
		Host.Frames(2);
		Assert.True(terms);
	}

	[Fact]
	public void TermsTextFallsBackToEnglishAndScrollsWithADrag()
	{
		// No German terms file exists, so the label shows the English text and a warning is
		// logged.
		Play.Menu("de");
		VLabel terms = GameObject.Find("TermsText").GetComponent<VLabel>();
		Assert.Equal("Terms and conditions.", terms.text.Trim());
		Assert.True(World.Logged("Warning", "File terms_de not found, falling back to english"));

		// Dragging from y 300 to 290 moves the label up by 10, from 100 to 90. The next drag of
		// 290 more would give -200, but the position stops at -100, so scrolling is clamped.
		Host.MouseDown(0, new Vector2(50, 300));
		Host.Frame();
		Host.MouseDown(0, new Vector2(50, 290));
		Host.Frame();
		Assert.Equal(90f, terms.screenLocation.y);
		Host.MouseDown(0, new Vector2(50, 0));
		Host.Frame();
		Assert.Equal(-100f, terms.screenLocation.y);
	}

	[Fact]
	public void WidgetsShowOnlyOnTheirPlatformsAndWithEnoughMemory()
	{
		string[] names = { "Cookies", "Site", "Parents", "HQ" };
		Play.Menu();
		Assert.All(names, n => Assert.True(GameObject.Find(n).GetComponent<VWidget>().active));
		// Android, not a web player and 300 of memory hide all four widgets together. The test
		// does not show which condition hides which widget.
		Host.Platform = RuntimePlatform.Android;
		Host.IsWebPlayer = false;
		Host.SystemMemorySize = 300;
		Host.LoadScene("MainMenu");
		Host.Frame();
		Assert.All(names, n => Assert.False(GameObject.Find(n).GetComponent<VWidget>().active));
	}

	[Fact]
	public void MovingWidgetsAndObjectsFollowTime()
	{
		Play.Menu();
		VWidget title = GameObject.Find("Title").GetComponent<VWidget>();
		Host.Frames(14);
		Assert.InRange(title.screenLocation.x, 0f, 32f);
		Assert.InRange(title.alpha, 0.4f, 0.5f);
		Host.Frames(20);
		Assert.Equal(362f, title.screenLocation.x);
		Assert.Equal(new Rect(0, 0, 1024, 768), World.Drawn("Background")[0].Rect);
		// Halving the height to 384 scales the background to 512 by 384, keeping the 1024 by 768
		// ratio. Two frames let the layout catch up.
		Host.ScreenHeight = 384;
		Host.Frames(2);
		Assert.Equal(new Rect(0, 0, 512, 384), World.Drawn("Background")[0].Rect);

		Host.LoadScene("Loading");
		Host.Frames(3);
		Assert.Equal(18f, GameObject.Find("Spinner").GetComponent<VTexture>().rotation, 3);
		Host.LoadScene("CharacterSelector");
		Host.Frames(3);
		Assert.Equal(Quaternion.AngleAxis(3, Vector3.up), GameObject.Find("Kai").transform.Find("Model").rotation);
		Assert.Equal(Quaternion.AngleAxis(4.5f, Vector3.forward), GameObject.Find("Emblem").transform.rotation);

		// Seed 10 is even, so the level is a climbing one. Holding Up until a Points object spawns
		// shows it lasts 27 frames more but is gone within 31.
		Play.Gameplay(10);
		Play.Leave();
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => GameObject.Find("Points(Clone)") != null);
		Host.Release(KeyCode.UpArrow);
		Host.Frames(27);
		Assert.NotNull(GameObject.Find("Points(Clone)"));
		Host.Frames(4);
		Assert.Null(GameObject.Find("Points(Clone)"));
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
		Assert.Matches(@"\.OnStartedPlayingGame\(\w+\)$", Host.PageCalls[0]);
		Assert.Matches(@"\.OnRePlayingGame\(\w+\)$", Host.PageCalls[1]);

		// After this reset the web-player flag is not set again, so Tracking.init gives a tracker
		// that sends no page calls.
		World.Reset();
		Host.AbsoluteURL = "http://localhost/";
		Tracking.init();
		Tracking.instance.GameRestart();
		Assert.Empty(Host.PageCalls);
	}

	[Fact]
	public void ImageEffectsSetTheirShaderValuesAndBlitWhenTheDigiverseCameraRenders()
	{
		Play.Menu();
		Host.LoadScene("GameplayDigiverso");
		Host.Frame();
		// Two blits happen on the first frame: the edge effect's, carrying its _Treshold value,
		// and the ramp effect's. The count reaches three after one more frame with the edge effect
		// disabled.
		Assert.Equal(2, Host.Blits.Count);
		Assert.Equal(0.04f, Host.Blits[0].GetFloat("_Treshold"), 5);
		Assert.Equal("Ramp", Host.Blits[1].GetTexture("_RampTex").name);
		Camera.main.GetComponent<EdgeDetectEffect>().enabled = false;
		Host.Frame();
		Assert.Equal(3, Host.Blits.Count);
	}
}
