/*
 * Holds a single shared table of translations for one language code, loaded from an XML text
 * resource. The code comes either from the page URL's lang parameter or from a value passed to
 * init. Instance creates the table on first use if init was never called. Translate looks up an id
 * and returns the id itself when no entry exists. FallbackFontInUse tells widgets whether the
 * current language needs their fallback font.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Locale {
	private const string DEFAULT_LANGUAGE = "en";

	/// <summary>
	/// Within this class, codes is read only through ContainsValue, to check that a detected code
	/// is supported.
	/// </summary>
	private static Locale instance;
	private static Dictionary<SystemLanguage, string> codes;
	/// <summary>
	/// A true value marks a language whose button text is drawn with the fallback font.
	/// </summary>
	private static Dictionary<string, bool> fallbackLanguages;

	private Dictionary<string, string> texts;
	private string language = DEFAULT_LANGUAGE;

	/// <summary>
	/// The table is filled during construction, so an instance is never left without its texts
	/// dictionary.
	/// </summary>
	private Locale(string lang) {
		language = lang;
		LoadLanguage();
	}

	static Locale() {
		codes = new Dictionary<SystemLanguage, string>();
		codes.Add(SystemLanguage.English, DEFAULT_LANGUAGE);
		codes.Add(SystemLanguage.German, "de");
		codes.Add(SystemLanguage.Dutch, "nl");
		codes.Add(SystemLanguage.French, "fr");
		codes.Add(SystemLanguage.Danish, "da");
		codes.Add(SystemLanguage.Swedish, "sv");
		codes.Add(SystemLanguage.Norwegian, "no");
		codes.Add(SystemLanguage.Finnish, "fi");
		codes.Add(SystemLanguage.Italian, "it");
		codes.Add(SystemLanguage.Spanish, "es");
		codes.Add(SystemLanguage.Polish, "pl");
		codes.Add(SystemLanguage.Czech, "cz");
		codes.Add(SystemLanguage.Hungarian, "hu");
		codes.Add(SystemLanguage.Russian, "ru");
		codes.Add(SystemLanguage.Korean, "ko");
		codes.Add(SystemLanguage.Japanese, "jp");
		codes.Add(SystemLanguage.Chinese, "zh");

		fallbackLanguages = new Dictionary<string, bool>();
		fallbackLanguages.Add(DEFAULT_LANGUAGE, false);
		fallbackLanguages.Add("de", false);
		fallbackLanguages.Add("nl", false);
		fallbackLanguages.Add("fr", false);
		fallbackLanguages.Add("da", false);
		fallbackLanguages.Add("sv", false);
		fallbackLanguages.Add("no", false);
		fallbackLanguages.Add("fi", false);
		fallbackLanguages.Add("it", false);
		fallbackLanguages.Add("es", false);
		fallbackLanguages.Add("pl", false);
		fallbackLanguages.Add("cz", false);
		fallbackLanguages.Add("hu", false);
		fallbackLanguages.Add("ru", true);
		fallbackLanguages.Add("ko", true);
		fallbackLanguages.Add("jp", true);
		fallbackLanguages.Add("zh", true);
	}

	/// <summary>
	/// The resource name is built from the code, for example "language_de". If the file is missing,
	/// the table stays empty and every Translate call returns its id unchanged.
	/// </summary>
	private void LoadLanguage() {
		texts = new Dictionary<string, string>();
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external DTDs and entities referenced by the XML are not fetched.
		xmlDoc.XmlResolver = null;
		TextAsset xmlFile = (TextAsset) Resources.Load("language_" + language);
		
		if(xmlFile == null) {
			Debug.LogWarning("Missing translation file: language_" + language);
			return;
		}
		
		xmlDoc.LoadXml(xmlFile.text);
		
		XmlNodeList translationNodeList = xmlDoc.GetElementsByTagName("translation");
		
		// Only the first translation element is read; text elements are collected from anywhere
		// beneath it.
		XmlNodeList nodeList = ((XmlElement)translationNodeList[0]).GetElementsByTagName("text");

		foreach (XmlElement textElement in nodeList)
		{
			// Entries lacking either an id or a tr child are skipped. When an id appears twice,
			// the first translation is kept.
			if(textElement.GetElementsByTagName("id").Count > 0 && textElement.GetElementsByTagName("tr").Count > 0) {
				string key = textElement.GetElementsByTagName("id")[0].InnerText;
				string translation = textElement.GetElementsByTagName("tr")[0].InnerText;
				
				if(texts.ContainsKey(key)) {
					Debug.LogError("<" + key + "> i18n key duplicated, skipping.");
				} else {
					texts.Add(key, translation);
				}
			}
		}
	}

	/// <summary>
	/// Takes the value of the page URL's lang parameter, e.g. "?lang=de&x=1" gives "de". A code
	/// missing from codes gives English.
	/// </summary>
	private static string detectLanguage() {
		 
		string urlLang = Application.absoluteURL;

		if (!urlLang.Contains("lang="))
		{
			return DEFAULT_LANGUAGE;
		}
			
		// The 5 skips the length of "lang=", and the split drops any later parameters.
		string lang = urlLang.Substring(urlLang.IndexOf("lang=") + 5).Split('&')[0];

		if (codes.ContainsValue(lang))
		{
			return lang;
		}
		else
		{
			Debug.LogWarning("Unsupported language: " + lang);
			return DEFAULT_LANGUAGE;
		}
	}

	public static void init() {
		init(detectLanguage());
	}

	/// <summary>
	/// This replaces the shared instance. References fetched earlier keep the old table.
	/// </summary>
	public static void init(string lang) {
		if (instance != null)
		{
			Debug.LogWarning("Locale already initialized, reinitializing...");
			instance = null;
		}

		instance = new Locale(lang);
	}

	/// <summary>
	/// First access without init loads the language detected from the URL and logs a warning.
	/// </summary>
	public static Locale Instance {
		get {
			if (instance == null)
			{
				Debug.LogWarning("You should call Locale.init()");
				init();
			}

			return instance;
		}
	}

	/// <summary>
	/// Missing ids come back unchanged, and the warning is logged only when the language is not
	/// English.
	/// </summary>
	public string Translate(string id) {
		if (id == string.Empty)
		{
			return string.Empty;
		}

		if (!texts.ContainsKey(id))
		{
			if (language != DEFAULT_LANGUAGE)
			{
				Debug.LogWarning("Missing translation: " + id);
			}

			return id;
		}

		return texts[id];
	}

	public bool HasTranslationFor(string id)
	{
		return texts.ContainsKey(id);
	}

	/// <summary>
	/// Only codes listed in the static constructor are keys; any other language string makes this
	/// indexer throw KeyNotFoundException.
	/// </summary>
	public bool FallbackFontInUse()
	{
		return fallbackLanguages[language];
	}


	public string GetLanguageString(){
		return language;
	}
}
