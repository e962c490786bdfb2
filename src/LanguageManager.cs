using System;
using UnityEngine;
using I2.Loc;

/// <summary>
/// The game's language, kept by the I2 LocalizationManager: picked once at start, and read by the
/// objects that show or swap text per language. Changing the language is done on the
/// LocalizationManager; the readers here follow it.
/// </summary>
public static class LanguageManager
{
	const string k_fallbackLanguage = "English";
	/// <summary>
	/// Where the LocalizationManager keeps the language last chosen.
	/// </summary>
	const string k_chosenLanguagePrefsKey = "I2 Language";
	const string k_englishCode = "en";

	/// <summary>
	/// Languages whose letters the TextMeshPro fonts of the game do not hold; their text is shown
	/// with Unity text meshes instead.
	/// </summary>
	static readonly string[] k_languageCodesWithoutTextMeshPro = new string[] { "ar", "ja", "ko", "ru", "th", "zh" };

	/// <summary>
	/// Keeps a language chosen before. Otherwise takes the device language when the project's
	/// terms have it, English when they do not. Counts as the loading bar's localization step.
	/// </summary>
	public static void Initialize()
	{
		if (!LocalizationManager.HasLanguage(PlayerPrefs.GetString(k_chosenLanguagePrefsKey, string.Empty)))
		{
			string deviceLanguage = Application.systemLanguage.ToString();
			LocalizationManager.CurrentLanguage = LocalizationManager.HasLanguage(deviceLanguage) ? deviceLanguage : k_fallbackLanguage;
		}

		LoadScript.IncLoadProgress(LoadScriptID.LocText);
	}

	/// <summary>
	/// The code of the current language, e.g. "en" or "fr", with a region when the language has
	/// one, e.g. "zh-CN".
	/// </summary>
	public static string CurrentLangaugeCode
	{
		get { return LocalizationManager.CurrentLanguageCode; }
	}

	public static bool CurrentLanguageIsEnglish
	{
		get { return LanguageOf(CurrentLangaugeCode) == k_englishCode; }
	}

	public static bool CurrentLanguageSupportsTextMeshPro()
	{
		return Array.IndexOf(k_languageCodesWithoutTextMeshPro, LanguageOf(CurrentLangaugeCode)) < 0;
	}

	/// <summary>
	/// The language part of a code, without its region: "en-US" gives "en".
	/// </summary>
	static string LanguageOf(string languageCode)
	{
		if (string.IsNullOrEmpty(languageCode))
			return string.Empty;

		int regionStart = languageCode.IndexOf('-');
		return (regionStart < 0 ? languageCode : languageCode.Substring(0, regionStart)).ToLowerInvariant();
	}
}
