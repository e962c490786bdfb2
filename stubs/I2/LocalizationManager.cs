// Stand-in for the I2 Localization runtime's LocalizationManager: the languages, the terms and their
// translations, and the current language.
//
// Data: the project's localization data is the text asset Resources/I2Languages.txt, loaded once
// with Resources.Load<TextAsset>("I2Languages"). It is tab-separated, one row a line:
//   - the first row is `Key<TAB>English [en]<TAB>French [fr]...`: the first cell is ignored, each
//     other cell names a language, optionally followed by its code in square brackets (without a
//     code the language's code is its name);
//   - every other row is `Term<TAB>text in the 1st language<TAB>text in the 2nd...`, e.g.
//     `Script/Button_Okay<TAB>Okay<TAB>D'accord`. A term may hold a category prefix ("Script/").
//     Empty lines are skipped; `\n` in a cell stands for a line break.
// A term that is missing, or has an empty cell in the current language, translates to the term
// itself, so that what is missing shows on screen.
//
// The current language starts as the one saved under the PlayerPrefs key "I2 Language", else the
// first language of the file. Setting it saves it there and re-localizes every Localize component.
using System.Collections.Generic;
using UnityEngine;
using ArabicSupport;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		const string k_resourceName = "I2Languages";
		const string k_prefsKey = "I2 Language";

		static readonly string[] s_rtlCodes = { "ar", "arc", "dv", "fa", "he", "ks", "ku", "ps", "ur", "yi" };

		static bool s_loaded;
		static readonly List<string> s_languages = new List<string>();
		static readonly List<string> s_codes = new List<string>();
		static readonly Dictionary<string, string[]> s_terms = new Dictionary<string, string[]>();
		static int s_current = -1;

		/// <summary>The name of the current language ("" when there is no data).</summary>
		public static string CurrentLanguage
		{
			get { Load(); return s_current >= 0 ? s_languages[s_current] : string.Empty; }
			set
			{
				Load();
				int index = s_languages.IndexOf(value);
				if (index < 0 || index == s_current) return;
				s_current = index;
				PlayerPrefs.SetString(k_prefsKey, value);
				LocalizeAll();
			}
		}

		/// <summary>The code of the current language ("" when there is no data).</summary>
		public static string CurrentLanguageCode
		{
			get { Load(); return s_current >= 0 ? s_codes[s_current] : string.Empty; }
			set
			{
				Load();
				int index = s_codes.IndexOf(value);
				if (index >= 0) CurrentLanguage = s_languages[index];
			}
		}

		/// <summary>True when the current language is written right to left (Arabic, Hebrew, Persian...).</summary>
		public static bool IsRight2Left
		{
			get { return IsRTL(CurrentLanguageCode); }
		}

		static bool IsRTL(string code)
		{
			if (string.IsNullOrEmpty(code)) return false;
			string lang = code.Split('-')[0].ToLowerInvariant();
			return System.Array.IndexOf(s_rtlCodes, lang) >= 0;
		}

		public static bool HasLanguage(string language)
		{
			Load();
			return s_languages.Contains(language);
		}

		/// <summary>
		/// The current language's text for the term (the term itself when it has none). With FixForRTL
		/// and a right-to-left language the text goes through ArabicFixer.
		/// </summary>
		public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreRTLnumbers)
		{
			Load();
			if (string.IsNullOrEmpty(Term)) return Term;
			string[] row;
			string text = null;
			if (s_current >= 0 && s_terms.TryGetValue(Term, out row) && s_current < row.Length)
				text = row[s_current];
			if (string.IsNullOrEmpty(text)) return Term;
			if (FixForRTL && IsRight2Left) text = ArabicFixer.Fix(text);
			return text;
		}

		/// <summary>Has every enabled Localize component set its text again in the current language.</summary>
		public static void LocalizeAll()
		{
			foreach (Localize loc in Object.FindObjectsOfType<Localize>())
				if (loc != null && loc.enabled) loc.OnLocalize();
		}

		static void Load()
		{
			if (s_loaded) return;
			s_loaded = true;
			TextAsset asset = Resources.Load<TextAsset>(k_resourceName);
			if (asset == null)
			{
				Debug.LogWarning("LocalizationManager: no Resources/" + k_resourceName + ".txt; every term shows as itself.");
				return;
			}
			string[] lines = asset.text.Split('\n');
			bool header = true;
			foreach (string raw in lines)
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0) continue;
				string[] cells = line.Split('\t');
				if (header)
				{
					header = false;
					for (int i = 1; i < cells.Length; i++)
					{
						string name = cells[i].Trim(), code = name;
						int open = name.IndexOf('[');
						if (open >= 0 && name.EndsWith("]"))
						{
							code = name.Substring(open + 1, name.Length - open - 2).Trim();
							name = name.Substring(0, open).Trim();
						}
						s_languages.Add(name);
						s_codes.Add(code);
					}
					continue;
				}
				string[] texts = new string[s_languages.Count];
				for (int i = 0; i < texts.Length && i + 1 < cells.Length; i++)
					texts[i] = cells[i + 1].Replace("\\n", "\n");
				s_terms[cells[0].Trim()] = texts;
			}
			if (s_languages.Count == 0) return;
			s_current = s_languages.IndexOf(PlayerPrefs.GetString(k_prefsKey, string.Empty));
			if (s_current < 0) s_current = 0;
		}
	}
}
