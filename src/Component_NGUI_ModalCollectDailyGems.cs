/*
 * Shows the daily gem collection modal. Show fills the labels from DailyPass.Instance, transitions
 * in and bursts particles in front of a widget. Event_OkayClicked transitions it out.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ModalCollectDailyGems : MonoBehaviour {

	public		UILabel									BodyText;
	public		UILabel									Label_PlusGems;
	public		GameObject								Label_ComeBackTomorrow;
	public		GameObject								Label_CollectionComplete;
	public		Component_NGUI_UITransition				m_transitioner;
	public		Component_NGUI_DrawnObjectIcon			m_giantGemIcon;
	public		UIWidget								m_burstParticlesInFrontOfThis;



	// 1.0 -----------------------------------
	void Start()
	{
		// The gem icon is drawn only if the container has none yet, so starting again does not
		// stack a second icon.
		if( !m_giantGemIcon.HasDrawnObject )
			DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("Premium_1_Root"), m_giantGemIcon, false);
	}

	public void Event_OkayClicked()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("CollectDaily", "Okay");

		m_transitioner.Hide();
	}


	public void Show()
	{
		SetInfo();
	
		m_transitioner.Show();
		Globals.CreateParticlesOverUI("ParticleRoot_GemPurchase", m_burstParticlesInFrontOfThis, m_burstParticlesInFrontOfThis.gameObject);
	}
	
	void SetInfo()
	{
		DailyPass dp = DailyPass.Instance;
		
		// With no DailyPass the labels keep their old text, but Show still transitions in and
		// plays the particles.
		if( dp == null )
		{
			GuiManager.ErrorMessage("Trying to set info for a Daily Dragon Gems collect window, but DailyPass.Instance is null.");
			return;
		}
		
		string info						= ScriptLocalization.Script.Dialog_CollectDailyGems_Body;
		
		// The label's authored text is cached as a template on first use, because it is
		// overwritten below with the filled-in value and would lose its {0}. The field is static,
		// so every instance shares the first template it reads.
		if(s_cachedPlusGemsText == string.Empty)
			s_cachedPlusGemsText = Label_PlusGems.text;
	
		string text						= info;
		// {0}, {1} and {2} take the collected, missed and remaining day counts.
		text							= text.Replace("{0}", dp.DaysCollected.ToString() );
		text							= text.Replace("{1}", dp.DaysMissed.ToString() );
		text							= text.Replace("{2}", dp.DaysLeftToCollect.ToString() );
		BodyText.text					= text;

		text							= s_cachedPlusGemsText;
		text							= text.Replace("{0}", dp.GemsPerDay.ToString() );
		Label_PlusGems.text				= text;

		// Exactly one of the two labels shows; a remaining count of zero or less counts as
		// complete.
		Label_CollectionComplete.SetActive(dp.DaysLeftToCollect <= 0);
		Label_ComeBackTomorrow.SetActive(dp.DaysLeftToCollect > 0);
	}

	static string s_cachedPlusGemsText = string.Empty;
	// 1.0 -----------------------------------
}
