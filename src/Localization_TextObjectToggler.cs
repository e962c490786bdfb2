/*
 * Keeps one TextMeshPro and one or more Unity TextMesh objects showing the same string, and
 * enables only the renderer kind the current language supports. Text set by loc key is stored
 * together with its prepend, append and replace parts, so it can be resolved again whenever
 * CheckForLanguageChange sees a new language code. That check runs once in Awake, and again in
 * Update when polling is on. SetText writes a literal string to every renderer.
 */
using UnityEngine;
using System;
using TMPro;
using I2.Loc;

public class Localization_TextObjectToggler : MonoBehaviour
{
	public					TextMeshPro				m_textMeshPro;
	public					TextMesh[]				m_unityTextObjs;
	public					bool					m_pollForLanguageUpdate;

	/// <summary>
	/// Update counts from 0 up to 20 and checks on the following call, so a check runs once every
	/// 21 Updates.
	/// </summary>
	private	const			int						k_pollEveryNUpdates			= 20;
			/// <summary>
			/// The token is replaced after prepend and append are added, so a token inside those
			/// parts is replaced as well.
			/// </summary>
			const			string					k_REPLACE_NUMBER_SIGN		= "{#}";

			int						m_currentPollStep	= 0;
			string					m_locKey							= string.Empty;
			string					m_unlocalizedPrepend				= string.Empty;
			string					m_unlocalizedAppend					= string.Empty;
			string					m_unlocalizedReplace				= string.Empty;
			/// <summary>
			/// The last language code applied; comparing against it means renderers are toggled and
			/// text is resolved again only when the code changes.
			/// </summary>
			string					m_thisObjectsMostRecentLanguageCode	= string.Empty;


			
	// 1.0 -----------------------------------
	public bool IsTextMeshProActive
	{
		get	{	return m_textMeshPro != null && m_textMeshPro.gameObject.activeSelf;	}
	}
	
	public bool IsUnityTextMeshActive
	{
		// Only the first TextMesh is tested, which works because UpdateForNewLanguage toggles all
		// of them together.
		get	{	return m_unityTextObjs != null && m_unityTextObjs.Length > 0 && m_unityTextObjs[0].gameObject.activeSelf;	}
	}

	void Awake()
	{
		// Both renderer kinds are required; if either is missing the object is turned off and the
		// first language check is skipped.
		if( m_unityTextObjs.Length == 0 )
		{
			GuiManager.ErrorMessage("Localization_TextObjectToggler has no m_unityTextObjs set. This needs at least one Unity Text Mesh.");
			this.gameObject.SetActive(false);
			return;
		}
		
		if( m_textMeshPro == null )
		{
			GuiManager.ErrorMessage("Localization_TextObjectToggler has a null m_textMeshPro set. This is required to be set.");
			this.gameObject.SetActive(false);
			return;
		}

		CheckForLanguageChange();
	}

	public void SetText_ByLocKey(string locKey, string unlocalizedPrepend = "", string unlocalizedAppend = "", string unlocalizedReplace = "")
	{
		// The key is stored before the empty check, so an empty or null key clears it: later
		// language changes stop resolving it, while the current text is left as it is.
		m_locKey = locKey;

		if(locKey == string.Empty || locKey == null)
			return;

		m_unlocalizedPrepend 						= unlocalizedPrepend;
		m_unlocalizedAppend 						= unlocalizedAppend;
		m_unlocalizedReplace 						= unlocalizedReplace;

		UpdateStringsBasedOnCurrentLanguage();
	}

	private void UpdateStringsBasedOnCurrentLanguage()
	{
		if(m_locKey == string.Empty || m_locKey == null)
			return;

		// For example, a key resolving to "Level {#}" with append "!" and replace "5" becomes
		// "Level 5!".
		string text 								= ScriptLocalization.Get(m_locKey);

		text										= m_unlocalizedPrepend + text + m_unlocalizedAppend;

		if(!String.IsNullOrEmpty(m_unlocalizedReplace))
			text									= text.Replace(k_REPLACE_NUMBER_SIGN, m_unlocalizedReplace);

		m_textMeshPro.text							= text;

		for(int i = 0; i < m_unityTextObjs.Length; i++) m_unityTextObjs[i].text = text;
	}

	public void SetText(string text, string unlocalizedPrepend = "", string unlocalizedAppend = "")
	{
		m_unlocalizedPrepend 						= unlocalizedPrepend;
		m_unlocalizedAppend 						= unlocalizedAppend;

		text										= m_unlocalizedPrepend + text + m_unlocalizedAppend;
		m_textMeshPro.text							= text;

		for(int i = 0; i < m_unityTextObjs.Length; i++) m_unityTextObjs[i].text = text;
	}

	public string GetText()
	{
		// The TextMeshPro text is returned even when that object is inactive; both renderer kinds
		// are given the same string anyway.
		if( m_textMeshPro != null )
		{
			return m_textMeshPro.text;
		}
		
		if( m_unityTextObjs != null && m_unityTextObjs.Length > 0 )
		{
			return m_unityTextObjs[0].text;
		}
		
		return string.Empty;
	}

	void Update()
	{
		if(!m_pollForLanguageUpdate)
			return;
		
		// For example, the counter goes 0 to 20 over 20 calls, and on the 21st call it resets and
		// checks.
		if( m_currentPollStep < k_pollEveryNUpdates )
		{
			m_currentPollStep++;
			return;
		}
		
		m_currentPollStep 							= 0;
		CheckForLanguageChange();
	}
	
	private void CheckForLanguageChange()
	{
		string currLang 							= LanguageManager.CurrentLangaugeCode;
	
		if(currLang != m_thisObjectsMostRecentLanguageCode)
			UpdateForNewLanguage(currLang);
	}

	private void UpdateForNewLanguage(string newLanguage)
	{
		m_thisObjectsMostRecentLanguageCode			= newLanguage;
		
		bool currentLanguageSupportsTextMeshPro 	= LanguageManager.CurrentLanguageSupportsTextMeshPro();
		
		// Exactly one renderer kind is active after this: TextMeshPro when the language supports
		// it, otherwise every TextMesh.
		m_textMeshPro.gameObject.SetActive(currentLanguageSupportsTextMeshPro);

		for(int i = 0; i < m_unityTextObjs.Length; i++) m_unityTextObjs[i].gameObject.SetActive(!currentLanguageSupportsTextMeshPro);

		// The text is resolved again after the toggle so that the newly enabled objects show the
		// current language.
		UpdateStringsBasedOnCurrentLanguage();
	}

	public GameObject GetActiveTextGameObject()
	{
		if(IsTextMeshProActive)
			return m_textMeshPro.gameObject;

		if(IsUnityTextMeshActive)
			return m_unityTextObjs[0].gameObject;

		return null;
	}
	// 1.0 -----------------------------------
}
