using System;
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

/// <summary>
/// The offer shown when the player taps an alarm clock on the board: what the clock is, how much
/// shorter it makes the dragons' sleep, its price and how long the offer lasts. Buying goes through
/// the store; the clock is only granted (and this closes) when the store reports the purchase.
/// </summary>
public class Modal_TimedBonus : MonoBehaviour
{
	public UILabel Label_Title;
	public UILabel Label_SleepReduction;
	public UILabel Label_Price;
	public UILabel Label_TimeRemaining;
	public Component_NGUI_DrawnObjectIcon m_iconContainer;
	public Component_NGUI_UITransition m_transitioner;

	static Modal_TimedBonus s_showing;

	GGAlarmClock m_alarmClock;
	float m_secondsRemaining;

	public void Show( GGAlarmClock alarmClock, float timeRemaining )
	{
		if( alarmClock == null )
			return;

		m_alarmClock = alarmClock;
		m_secondsRemaining = timeRemaining;
		s_showing = this;

		Label_Title.text = MatchObjectDefinition.Definitions.ContainsKey( alarmClock.prefabName ) ? MatchObjectDefinition.Definitions[alarmClock.prefabName].Name : alarmClock.prefabName;
		Label_SleepReduction.text = "-" + alarmClock.sleepReduction + "%";
		Label_Price.text = PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey( alarmClock.iapId ) ? PremiumCurrencyPackDefinition.DefinitionMap[alarmClock.iapId].LocalizedCost : string.Empty;
		UpdateTimeLabel();

		GameObject prefab = PrefabDB.GetPrefab( alarmClock.prefabName );
		if( prefab != null )
			DrawnObject.CreateIcon_ForNGUI( prefab, m_iconContainer, false );

		GGAnalyticsHelper.SendAlarmFunnelEvent( "show", alarmClock.id, alarmClock.attachedDrawnObjectGuid );
		m_transitioner.Show();
	}

	void Update()
	{
		if( m_alarmClock == null || !m_transitioner.IsShowing )
			return;

		m_secondsRemaining -= Time.deltaTime;
		if( m_secondsRemaining <= 0f )
		{
			// The offer ran out while it was open.
			Close();
			return;
		}

		UpdateTimeLabel();
	}

	void UpdateTimeLabel()
	{
		Label_TimeRemaining.text = GGEventDefinition.FormatTimeSpanWithUnits( TimeSpan.FromSeconds( Mathf.Max( m_secondsRemaining, 0f ) ) );
	}

	public void Event_BuyClicked()
	{
		if( m_alarmClock == null )
			return;

		if( !PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey( m_alarmClock.iapId ) )
		{
			GuiManager.ErrorMessage( "No store pack for alarm clock " + m_alarmClock.id + " (" + m_alarmClock.iapId + ")." );
			return;
		}

		Billing.Instance.TryMakePurchase( PremiumCurrencyPackDefinition.DefinitionMap[m_alarmClock.iapId] );
	}

	public void Event_CloseClicked()
	{
		if( m_alarmClock != null )
			GGAnalyticsHelper.SendAlarmFunnelEvent( "close", m_alarmClock.id, m_alarmClock.attachedDrawnObjectGuid );
		Close();
	}

	void Close()
	{
		m_alarmClock = null;
		if( s_showing == this )
			s_showing = null;
		m_transitioner.Hide();
	}

	/// <summary>
	/// The store reported the alarm clock bought: the offer for it closes.
	/// </summary>
	public static void Event_PurchaseSuccess( GGAlarmClock alarmClock )
	{
		if( s_showing == null || alarmClock == null )
			return;

		if( s_showing.m_alarmClock != null && s_showing.m_alarmClock.id == alarmClock.id )
			s_showing.Close();
	}
}
