/*
 * Global settings whose fields start with development values. The static constructor calls init,
 * which switches to release values because release starts true. These cover the save version,
 * analytics, logging, auto mode, API URL and bundle id.
 */
using UnityEngine;

// プロパティ設定
public static class Property {
	public static string BundleIdentifier = "jp.brarovik.enreversimanx";
	
	public static bool enBinary = true;
	public static string enIdentifier = "jp.brarovik.enreversimanx";
	public static string DEVELOPMENT_API_URL = "http://stg.game-api.example/";
	public static string PRODUCTION_API_URL = "https://game-api.example/";
	public static string SAVE_VERSION = "10011";
	public const int FALSE = 0;
	
	public static bool release = true;
	public static SystemLanguage language = SystemLanguage.English;
	public static SystemLanguage targetLanguage = SystemLanguage.English;
	public static int LanguageIndex = 1;
	
	public static bool analytics = false;
	public static bool debugMax = false;
	public static bool debugLog = true;
	public static bool auto = true;
	
	public static Vector3 screen = new Vector3(480f, 800f,  0f);  // 480 * 800
	
	/// <summary>
	/// Field initializers run in textual order, so DEVELOPMENT_API_URL is already set here; init
	/// may replace the value.
	/// </summary>
	public static string ApiUrl = DEVELOPMENT_API_URL;
	
	public static string SaveVersion() {
		// Used as a key prefix, for example 9999_ once init has run with release on.
		return SAVE_VERSION + "_";
	}

	static Property() {
		init();
	}
	
	/// <summary>
	/// init only moves settings toward release values; calling it with release false changes
	/// nothing back.
	/// </summary>
	public static void init() {
		if (release) { // リリース用

			SAVE_VERSION = "9999";
			
			analytics = true;
			debugMax = false;
			debugLog = false;
			auto = false;

			ApiUrl = PRODUCTION_API_URL;

			if(enBinary)
			{
				BundleIdentifier = enIdentifier;
			}
		}
	}
}
