/*
 * Acts as the controller that persists across scenes. On Awake it ends itself if another tagged
 * instance exists, and otherwise sets up locale and tracking, picks a quality level from system
 * memory, and loads saved progress from PlayerPrefs. When the stored date has passed, it also
 * refreshes the legal-text URLs from a remote XML file. Scene changes go through LoadScene, which
 * shows the Loading scene and leaves the target name for Update to load asynchronously. Save and
 * load methods map progress and SummaryCollector counters to PlayerPrefs keys, with a stored
 * version number gating which keys are read.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System;

public class SceneController : MonoBehaviour {
	/// <summary>
	/// SaveData writes this as the save version. LoadData reads each group of keys only when the
	/// stored version is above the level that introduced it; for example, a stored 3 loads
	/// checkpoints, URLs and digiverse progress, but not the Once flags, which need a version above
	/// 4.
	/// </summary>
	const int VERSION = 5;

	public enum LegalTextType{
		Privacy,
		Terms,
		Cookies
	};

	public delegate void TextReadyCallback( string text );

	private struct LegelTexts{
		public string m_privacy;
		public string m_terms;
		public string m_cookies;
	};

	private struct URLs{
		public DateTime m_nextCheckout;
		public string m_privacy;
		public string m_terms;
		public string m_cookies;
	};

	/// <summary>
	/// Source of the XML links document fetched by CheckoutURLs.
	/// </summary>
	const string URL_LINK = "http://nonsense.lesssense.enough";
	/// <summary>
	/// TrackExit skips logging when the exit comes less than this many seconds after Awake.
	/// </summary>
	const float MIN_QUIT_TIME = 1.0f;
	/// <summary>
	/// Compared with SystemInfo.systemMemorySize, which is in megabytes; at or above this value the
	/// high quality level is chosen.
	/// </summary>
	const int MIN_MEMORY_FOR_HQ = 400;
	/// <summary>
	/// Names searched for in QualitySettings.names by the m_hq setter.
	/// </summary>
	const string LOW_NAME = "PC-LOW";
	const string HIGH_NAME = "PC-MED";

	public string m_forceLang;
	public TextAsset m_androidLowDevices;

	/// <summary>
	/// Runtime-only state shared between scenes through this persistent object; the progress fields
	/// among them are written out explicitly by SaveData.
	/// </summary>
	[System.NonSerialized]
	public int m_selectedCharacter = 0;
	[System.NonSerialized]
	public int m_lastCheckpointReached = 0;
	/// <summary>
	/// Stays -1 when LoadData finds no save, since the seed is read only from version 1 on.
	/// </summary>
	[System.NonSerialized]
	public int m_lastSeed = -1;
	[System.NonSerialized]
	public int m_lastCheckpointReachedDigi = 0;
	[System.NonSerialized]
	public int m_lastSeedDigi = -1;
	[System.NonSerialized]
	public bool m_historyMode;
	[System.NonSerialized]
	public bool m_digiverse;
	[System.NonSerialized]
	public bool m_bossCheat;
	[System.NonSerialized]
	public bool m_toOutro;
	[System.NonSerialized]
	public bool m_bossDefeated;
	[System.NonSerialized]
	public bool m_bossDefeatedOnce;
	[System.NonSerialized]
	public bool m_bossDefeatedDigi;
	[System.NonSerialized]
	public bool m_bossDefeatedDigiOnce;
	[System.NonSerialized]
	public PlayerController.PowerUp m_activePowerUp;
	bool _m_hq;
	/// <summary>
	/// Assigning this flag also applies a quality level, found by name among QualitySettings.names,
	/// so setting it changes rendering at once.
	/// </summary>
	public bool m_hq {
		get { return _m_hq; }
		set {
			_m_hq = value;
			string qualityName = (_m_hq) ? HIGH_NAME: LOW_NAME;
			int qualityIndex = Array.FindIndex(QualitySettings.names, qualityName.Equals );
			QualitySettings.SetQualityLevel( qualityIndex );
		}
	}
	[System.NonSerialized]
	public bool m_sound = true;
	/// <summary>
	/// Time.time taken at Awake; TrackExit measures the minimum run time from it.
	/// </summary>
	float m_runTime;

	/// <summary>
	/// Empty means no load is pending; LoadScene sets it and Update consumes it once.
	/// </summary>
	string m_toLoadScene;
	AsyncOperation m_loading;
	SummaryCollector m_summaryCollector;
	URLs m_urls;
	LegelTexts m_legalTexts;

	/// <summary>
	/// A Locale key whose translation names the XML element holding the links for the current
	/// language.
	/// </summary>
	string m_linksLang = "links_en";

	/// <summary>
	/// Set only after the duplicate check and setup succeed, so a destroyed duplicate, or an
	/// instance without a SummaryCollector, ignores Update, LoadScene, LoadData and SaveData.
	/// </summary>
	bool m_initialized = false;

	private void Awake() {
		m_runTime = Time.time;
		m_summaryCollector = GetComponent<SummaryCollector>();
		if(m_summaryCollector == null) {
			Debug.LogError("SummaryCollector not found");
			return;
		}

		//Sometimes, when user kills the web page, the object doesnt get killed. So, to prevent concurrence, we kill the old.
		GameObject[] sceneControllers = GameObject.FindGameObjectsWithTag("SceneController");
		// When more than one tagged object exists, this instance is the one destroyed, and it
		// returns before any setup, leaving the earlier object running.
		if(sceneControllers.Length > 1){
			Destroy(gameObject);
			return;
		}

		m_urls = new URLs();

		// Keeps this object and its components, such as the required SummaryCollector, alive
		// across Application.LoadLevel calls.
		DontDestroyOnLoad(gameObject);
		m_toLoadScene = string.Empty;

		m_sound = true;
		if( m_forceLang != string.Empty)
			Locale.init(m_forceLang);
		else
			Locale.init();
		Tracking.init();

		m_historyMode = true;
		// Goes through the m_hq setter, so the quality level is applied here.
		m_hq = HighEndDevice();
		Debug.Log("DeviceModel: " + SystemInfo.deviceModel);
		Debug.Log("HighEnd device: " + ((m_hq == true) ? "Yes" : "No"));

		// Set before LoadData, which returns early while the flag is false.
		m_initialized = true;

		LoadData();

		// m_nextCheckout stays at DateTime.MinValue when no date was saved, so a first run always
		// fetches the URLs.
		if(DateTime.Now >= m_urls.m_nextCheckout)
			StartCoroutine(CheckoutURLs());

		if(Application.isWebPlayer)
			Application.runInBackground = true;
	}

	void Update () {
		if(!m_initialized)
			return;
		// On Android the back key arrives as Escape and quits the app.
		if(Application.platform == RuntimePlatform.Android)
			if(Input.GetKeyDown(KeyCode.Escape))
				Application.Quit();

		// LoadScene only records the target after requesting the Loading scene; the async load
		// starts here instead, so the Loading scene can show while the target loads. Clearing the
		// name makes the load start once.
		if(m_toLoadScene != string.Empty){
			Debug.Log("Starting Load of " + m_toLoadScene);
			StartCoroutine(LoadGame());
			m_toLoadScene = string.Empty;
		}
		//////FOR DEBUG ONLY
		if(m_loading != null) {
			Debug.Log(m_loading.progress);
			// Dropping the finished operation makes GetProgress fall back to 0.
			if(m_loading.isDone) {
				m_loading = null;
			}
		}
	}

	/// <summary>
	/// StartCoroutine runs this body at once up to the yield, so m_toLoadScene is read before
	/// Update clears it. The operation is kept in m_loading so that GetProgress and Update can poll
	/// it.
	/// </summary>
	IEnumerator LoadGame() {
		Debug.Log("Loading Level");
		m_loading = Application.LoadLevelAsync( m_toLoadScene );
		yield return m_loading;
	}

	public void LoadScene(string scene){
		if(!m_initialized)
			return;
		// Background running, turned on in Awake for the web player, is turned off once a scene
		// change begins.
		if(Application.isWebPlayer)
			Application.runInBackground = false;

		// Low-quality devices get scene variants with a Low suffix; for example, GameplayDigiverso
		// becomes GameplayDigiversoLow and CharacterSelector becomes CharacterSelectorLow, while
		// other names are left unchanged.
		if(!m_hq)
			if(scene == "CharacterSelector" || scene.StartsWith("Gameplay"))
				scene += "Low";
		Debug.Log("Start loading scene " + scene);
		m_toLoadScene = scene;
		Application.LoadLevel("Loading");
		Debug.Log("Loading scene loaded, now start load itself");
	}

	public void LoadData(){
		if(!m_initialized)
			return;
		// A missing key reads as 0, which is treated as no save: only the default cookie and
		// privacy URLs are set, and the progress fields keep their initial values.
		int version = PlayerPrefs.GetInt("Version");
		Debug.Log ("Save version: " + version);
		if(version == 0){
			m_urls.m_cookies = "http://legal.example/go/7/cookie";
			m_urls.m_privacy = "http://legal.example/go/7/privacy";
			m_urls.m_terms = string.Empty;
		}
		// Each later block reads the keys introduced at that version, so an older save fills in
		// what it has and leaves newer fields at their defaults.
		if(version > 0){
			m_lastCheckpointReached = PlayerPrefs.GetInt("LastCheckpoint");
			m_lastSeed = PlayerPrefs.GetInt("LastSeed");
			m_bossDefeated = (PlayerPrefs.GetInt("BossDefeated") > 0);
		}
		if(version > 1){
			// CheckoutURLs writes this value with DateTime.ToString. When it is empty, the date is
			// left unset, so the Awake check fetches right away.
			if(!string.IsNullOrEmpty(PlayerPrefs.GetString("NextLinksCheckout"))) {
				m_urls.m_nextCheckout = DateTime.Parse(PlayerPrefs.GetString("NextLinksCheckout"));
			}
			m_urls.m_cookies = PlayerPrefs.GetString("CookiesLink");
			m_urls.m_privacy = PlayerPrefs.GetString("PrivacyLink");
			// Empty stored privacy and cookie links fall back to the built-in defaults; the terms
			// link has no default.
			if(m_urls.m_privacy == string.Empty)
				m_urls.m_privacy = "http://legal.example/go/7/privacy";
			if(m_urls.m_cookies == string.Empty)
				m_urls.m_cookies = "http://legal.example/go/7/cookie";
			m_urls.m_terms = PlayerPrefs.GetString("TermsLink");
		}
		if(version > 2){
			m_lastCheckpointReachedDigi = PlayerPrefs.GetInt("LastCheckpointDigiverse");
			m_lastSeedDigi = PlayerPrefs.GetInt("LastSeedDigiverse");
			m_bossDefeatedDigi = (PlayerPrefs.GetInt("BossDefeatedDigiverse") > 0);
		}
		if(version > 4){
			m_bossDefeatedOnce = (PlayerPrefs.GetInt("BossDefeatedOnce") > 0);
			m_bossDefeatedDigiOnce = (PlayerPrefs.GetInt("BossDefeatedDigiverseOnce") > 0);
		}
	}

	/// <summary>
	/// Writes the current VERSION together with every progress key, so LoadData reads a save
	/// written here back in full. The URL keys are written separately by CheckoutURLs.
	/// </summary>
	public void SaveData(){
		if(!m_initialized)
			return;
		PlayerPrefs.SetInt("Version", VERSION);
		PlayerPrefs.SetInt("LastCheckpoint", m_lastCheckpointReached);
		PlayerPrefs.SetInt("LastCheckpointDigiverse", m_lastCheckpointReachedDigi);
		PlayerPrefs.SetInt("LastSeed", m_lastSeed);
		PlayerPrefs.SetInt("LastSeedDigiverse", m_lastSeedDigi);
		PlayerPrefs.SetInt("BossDefeated", (m_bossDefeated)?1:0);
		PlayerPrefs.SetInt("BossDefeatedOnce", (m_bossDefeatedOnce)?1:0);
		PlayerPrefs.SetInt("BossDefeatedDigiverse", (m_bossDefeatedDigi)?1:0);
		PlayerPrefs.SetInt("BossDefeatedDigiverseOnce", (m_bossDefeatedDigiOnce)?1:0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Summary keys exist only from version 4, so an older save leaves the collector untouched. The
	/// checkpoint count comes from the field LoadData filled, not from a key of its own.
	/// </summary>
	public void LoadSummaryOverworld(){
		int version = PlayerPrefs.GetInt("Version");
		if(version > 3){
			m_summaryCollector.m_bricksCollected = PlayerPrefs.GetInt("BricksOver");
			m_summaryCollector.m_combosMade = PlayerPrefs.GetInt("CombosOver");
			m_summaryCollector.m_destructionPoints = PlayerPrefs.GetInt("DestructionOver");
			m_summaryCollector.m_distanceTravelled = PlayerPrefs.GetInt("DistanceOver");
			m_summaryCollector.m_totalPoints = PlayerPrefs.GetInt("PointsOver");
			m_summaryCollector.m_powerups = PlayerPrefs.GetInt("PowerupsOver");
			m_selectedCharacter = PlayerPrefs.GetInt("CharacterOver");
			m_summaryCollector.m_checkpoints = m_lastCheckpointReached;
		}
	}
	public void LoadSummaryDigiverse(){
		int version = PlayerPrefs.GetInt("Version");
		if(version > 3){
			m_summaryCollector.m_bricksCollected = PlayerPrefs.GetInt("BricksDigi");
			m_summaryCollector.m_combosMade = PlayerPrefs.GetInt("CombosDigi");
			m_summaryCollector.m_destructionPoints = PlayerPrefs.GetInt("DestructionDigi");
			m_summaryCollector.m_distanceTravelled = PlayerPrefs.GetInt("DistanceDigi");
			m_summaryCollector.m_totalPoints = PlayerPrefs.GetInt("PointsDigi");
			m_summaryCollector.m_powerups = PlayerPrefs.GetInt("PowerupsDigi");
			m_selectedCharacter = PlayerPrefs.GetInt("CharacterDigi");
			m_summaryCollector.m_checkpoints = m_lastCheckpointReachedDigi;
		}
	}

	/// <summary>
	/// Writes the overworld summary keys that LoadSummaryOverworld reads back, then calls SaveData,
	/// which adds progress and the version and flushes PlayerPrefs.
	/// </summary>
	public void SaveSummaryOverworld(){
		PlayerPrefs.SetInt("BricksOver", m_summaryCollector.m_bricksCollected);
		PlayerPrefs.SetInt("CombosOver", m_summaryCollector.m_combosMade);
		PlayerPrefs.SetInt("DestructionOver", m_summaryCollector.m_destructionPoints);
		PlayerPrefs.SetInt("DistanceOver", m_summaryCollector.m_distanceTravelled);
		PlayerPrefs.SetInt("PointsOver", m_summaryCollector.m_totalPoints);
		PlayerPrefs.SetInt("PowerupsOver", m_summaryCollector.m_powerups);
		PlayerPrefs.SetInt("CharacterOver", m_selectedCharacter);
		m_summaryCollector.m_checkpoints = m_lastCheckpointReached;
		Debug.Log("Checkpoint Saved " + m_lastCheckpointReached);
		SaveData();
	}
	/// <summary>
	/// Same as the overworld save but with the Digi keys and the digiverse checkpoint.
	/// </summary>
	public void SaveSummaryDigiverse(){
		PlayerPrefs.SetInt("BricksDigi", m_summaryCollector.m_bricksCollected);
		PlayerPrefs.SetInt("CombosDigi", m_summaryCollector.m_combosMade);
		PlayerPrefs.SetInt("DestructionDigi", m_summaryCollector.m_destructionPoints);
		PlayerPrefs.SetInt("DistanceDigi", m_summaryCollector.m_distanceTravelled);
		PlayerPrefs.SetInt("PointsDigi", m_summaryCollector.m_totalPoints);
		PlayerPrefs.SetInt("PowerupsDigi", m_summaryCollector.m_powerups);
		PlayerPrefs.SetInt("CharacterDigi", m_selectedCharacter);
		m_summaryCollector.m_checkpoints = m_lastCheckpointReachedDigi;
		Debug.Log("Checkpoint Saved " + m_lastCheckpointReachedDigi);
		SaveData();
	}
	
	/// <summary>
	/// Removes every PlayerPrefs key, including the stored URLs and checkout date; in-memory fields
	/// are not reset here.
	/// </summary>
	public void EraseData(){
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Returns 0 when no async load is running, and also once Update has cleared a finished one.
	/// </summary>
	public float GetProgress(){
		return (m_loading == null)? 0 : m_loading.progress;
	}

	/// <summary>
	/// Sends Mute to the objects tagged Player and BlockRoot and their children when they exist,
	/// mutes the MusicController on this object, and stores the inverse in m_sound.
	/// </summary>
	public void Mute(bool mute){
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if(player != null)
			player.BroadcastMessage("Mute", mute);
		GetComponent<MusicController>().Mute(mute);
		GameObject spawner = GameObject.FindGameObjectWithTag("BlockRoot");
		if(spawner)
			spawner.BroadcastMessage("Mute", mute);
		m_sound = !mute;
	}

	public string GetURL(LegalTextType type){
		switch(type){
			case LegalTextType.Cookies:
				return m_urls.m_cookies;
			case LegalTextType.Privacy:
				return m_urls.m_privacy;
			case LegalTextType.Terms:
				return m_urls.m_terms;

		}
		return string.Empty;
	}

	/// <summary>
	/// Any request error ends the coroutine before the expiry date or links change, so the next
	/// Awake tries again.
	/// </summary>
	IEnumerator CheckoutURLs() {
		WWW urlString = new WWW(URL_LINK);
		yield return urlString;
		
		if(!string.IsNullOrEmpty(urlString.error)) {
			Debug.Log("While downloading urls, I've got: " + urlString.error);
			yield break;
		}

		// Before try to parse XML, I've to calculate how many time after we should do it again, so...

		string expiration;
		// The expiry comes from a response header named max-age, in seconds; for example, 3600
		// sets the next check an hour from now, and without the header the next check is seven
		// days away.
		if(urlString.responseHeaders.TryGetValue("max-age", out expiration)) {
			// 604.800 seconds (max value) is 7 days
			m_urls.m_nextCheckout = DateTime.Now.AddSeconds(float.Parse(expiration));
		} else {
			// Default value...
			m_urls.m_nextCheckout = DateTime.Now.AddDays(7);
		}


		XmlDocument xmlDoc = new XmlDocument();
		// No external resources are resolved while parsing the response.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(urlString.text);
		// The first element named by the translated m_linksLang key is used, and the first
		// cookies, terms and privacy children inside it give the three URLs.
		XmlElement linksNode = (XmlElement)xmlDoc.GetElementsByTagName(Locale.Instance.Translate(m_linksLang))[0];

		XmlElement urlNode = (XmlElement)linksNode.GetElementsByTagName("cookies")[0];
		m_urls.m_cookies = urlNode.InnerText;

		urlNode = (XmlElement)linksNode.GetElementsByTagName("terms")[0];
		m_urls.m_terms = urlNode.InnerText;

		urlNode = (XmlElement)linksNode.GetElementsByTagName("privacy")[0];
		m_urls.m_privacy = urlNode.InnerText;

		// Whenever all was OK, I store the know URLs on PlayerPref
		PlayerPrefs.SetString("NextLinksCheckout", m_urls.m_nextCheckout.ToString());
		PlayerPrefs.SetString("CookiesLink", m_urls.m_cookies);
		PlayerPrefs.SetString("PrivacyLink", m_urls.m_privacy);
		PlayerPrefs.SetString("TermsLink", m_urls.m_terms);
	}

	/// <summary>
	/// Runs as a coroutine. It fetches the text at the stored URL for the given type and caches it
	/// on success, then calls back with the cached text either way, so a failed request hands back
	/// the last successful text, or null if there was none.
	/// </summary>
	public IEnumerator GetLegalText(LegalTextType type, TextReadyCallback callback) {
		WWW legalRequest = new WWW(GetURL(type));

		yield return legalRequest;

		if(!string.IsNullOrEmpty(legalRequest.error)) {
			Debug.Log("While legal text, I've got: " + legalRequest.error);
		} else {
			switch(type)
			{
				case LegalTextType.Cookies:
					m_legalTexts.m_cookies = legalRequest.text;
					break;
				case LegalTextType.Privacy:
					m_legalTexts.m_privacy = legalRequest.text;
					break;
				case LegalTextType.Terms:
					m_legalTexts.m_terms = legalRequest.text;
					break;
			}
		}

		switch(type)
		{
			case LegalTextType.Cookies:
				callback(m_legalTexts.m_cookies);
				break;
			case LegalTextType.Privacy:
				callback(m_legalTexts.m_privacy);
				break;
			case LegalTextType.Terms:
				callback(m_legalTexts.m_terms);
				break;
		}
	}

	public void ResetSummary(){
		m_summaryCollector.Clear();
	}

	/// <summary>
	/// Unity passes true when the app is paused, so a pause is logged as an exit.
	/// </summary>
	void OnApplicationPause(bool exiting){
		if(exiting) TrackExit();
	}

	void OnApplicationQuit(){
		TrackExit();
	}

	void TrackExit(){
		// Exits within MIN_QUIT_TIME seconds of Awake are not logged; for example, with Awake at
		// 2.0 s, a quit at 2.5 s is skipped and one at 3.0 s is logged.
		if(Time.time < m_runTime + MIN_QUIT_TIME)
			return;
		var track = new System.Collections.Generic.Dictionary<string, string>();
		// These two scene names and their "Low" variants count as gameplay.
		if(Application.loadedLevelName.StartsWith("Gameplay")){
			// The level and checkpoint fields come from the overworld or digiverse fields
			// depending on m_digiverse.
			track.Add("mode", (m_historyMode)?"History" : "Infinite");
			track.Add("active_powerup", m_activePowerUp.ToString());
			if(m_digiverse){
				track.Add("level", "Digiverse");
				track.Add("checkpoint", m_lastCheckpointReachedDigi.ToString());
			}
			else{
				track.Add("level", "Overworld");
				track.Add("checkpoint", m_lastCheckpointReached.ToString());
			}
			Tracking.instance.Log("ExitInsideGameplay", track);
		}
		else{
			track.Add("scene", Application.loadedLevelName);
			Tracking.instance.Log("ExitOutsideGameplay", track);
		}
	}

	/// <summary>
	/// The result depends on memory size alone.
	/// </summary>
	bool HighEndDevice(){
		if(!HasEnoughMemory())
			return false;
		return true;
	}

	public bool HasEnoughMemory(){
		return (SystemInfo.systemMemorySize >= MIN_MEMORY_FOR_HQ);
	}

}
