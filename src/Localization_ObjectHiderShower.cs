using UnityEngine;

/// <summary>
/// Used to toggles show/hide of a given on object, when the language changes. The visibilit of the object can be set to each state
/// for a given language.
/// </summary>

public class Localization_ObjectHiderShower : MonoBehaviour {
	/// <summary>
	/// Turn this one if the language can be changed at runtime. Belaive it or not, it wasn't possible just on Start().
	/// </summary>
	public bool m_pollForLanguageUpdate;
	const int k_pollEveryNUpdates = 20;
	int m_currentPollStep = 0;

	public bool m_showInEnglish;
	/// <summary>
	/// By default the object shows only in non-English languages.
	/// </summary>
	public bool m_showInNonEnglish = true;

	/// <summary>
	/// Starting empty makes the first check in Awake always apply visibility, assuming the language
	/// code is never empty.
	/// </summary>
	string m_thisObjectsMostRecentLanguageCode = string.Empty;


	void Awake()
	{
		CheckForLanguageChange();
	}

	void Update()
	{
		if (!m_pollForLanguageUpdate) return;

		// Checks run on every 21st frame, since the counter counts up to 20 before checking.
		if (m_currentPollStep < k_pollEveryNUpdates) {
			m_currentPollStep ++;
			return;
		}



		m_currentPollStep = 0;
		CheckForLanguageChange();
	}

	void CheckForLanguageChange()
	{
		string incomingLanguageCode = LanguageManager.CurrentLangaugeCode;
		if (incomingLanguageCode != m_thisObjectsMostRecentLanguageCode) UpdateForNewLanguage(incomingLanguageCode);
	}

	void UpdateForNewLanguage(string newLanguage)
	{
		m_thisObjectsMostRecentLanguageCode = newLanguage;

		// Deactivating this object also stops this Update, so polling cannot bring a hidden object
		// back.
		if (LanguageManager.CurrentLanguageIsEnglish) gameObject.SetActive(m_showInEnglish);
		else gameObject.SetActive(m_showInNonEnglish);
	}
}
