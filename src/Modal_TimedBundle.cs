/*
 * Fills the labels and item icons from one BundleData in Show, then redraws the time left every
 * frame while the panel is showing. The time is read from the timer manager under the bundle's ID
 * each time. Event_BuyClicked branches on the purchase type: a store bundle only hides the panel
 * and starts the purchase, while gem and free bundles are unlocked and their timer stopped right
 * here.
 */
using System;
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;

/// <summary>
/// The offer behind a timed bundle chest (or the starter pack): its name, what is inside, its price
/// and the time left on its timer. A store bundle is bought through the store, which unlocks it
/// when the purchase is reported; a gem bundle is paid from the gems at once, and a free one just
/// unlocks. The chest on the board then opens with the bundle's contents.
/// </summary>
public class Modal_TimedBundle : MonoBehaviour
{
	public UILabel Label_Title;
	public UILabel Label_Description;
	public UILabel Label_Price;
	public UILabel Label_TimeRemaining;
	public Component_NGUI_DrawnObjectIcon[] ItemIcons;
	public Component_NGUI_UITransition m_transitioner;

	/// <summary>
	/// Set by Show; while it is null, Update and the buy button do nothing.
	/// </summary>
	BundleData m_bundle;

	public void Show( BundleData bundleData )
	{
		if( bundleData == null )
		{
			GuiManager.ErrorMessage( "Tried to show a timed bundle offer without bundle data." );
			return;
		}

		m_bundle = bundleData;
		Label_Title.text = ScriptLocalization.Get( bundleData.NameLocKey );
		Label_Description.text = ScriptLocalization.Get( bundleData.DescriptionLocKey );
		Label_Price.text = GetPriceText( bundleData.Config );
		ShowItems( bundleData );
		UpdateTimeLabel();

		m_transitioner.Show();
	}

	void ShowItems( BundleData bundleData )
	{
		// Icons are filled in item order. Items whose prefab is not found take no icon slot, and
		// items beyond the icon count are dropped. For example, with 2 icons and items A (no
		// prefab), B, C, the icons show B and C.
		int shown = 0;
		if( bundleData.BundleItems != null )
		{
			foreach( BundleItem item in bundleData.BundleItems )
			{
				if( shown >= ItemIcons.Length )
					break;

				GameObject prefab = PrefabDB.GetPrefab( item.BundleItemID );
				if( prefab == null )
					continue;

				ItemIcons[shown].gameObject.SetActive( true );
				DrawnObject.CreateIcon_ForNGUI( prefab, ItemIcons[shown], false );
				shown++;
			}
		}

		// Hides icons left over from a bundle shown earlier with more items.
		for( int i = shown; i < ItemIcons.Length; i++ )
			ItemIcons[i].gameObject.SetActive( false );
	}

	static string GetPriceText( BundleConfig config )
	{
		if( config == null )
			return string.Empty;

		// An unknown store pack shows no price. Gem costs use the current culture's grouping, so
		// 1500 reads "1,500" in English.
		if( config.PurchaseType == BundlePurchaseType.IAP )
			return PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey( config.PremiumPackID ) ? PremiumCurrencyPackDefinition.DefinitionMap[config.PremiumPackID].LocalizedCost : string.Empty;
		if( config.PurchaseType == BundlePurchaseType.GEM )
			return string.Format( "{0:n0}", config.GemCost );
		return string.Empty;
	}

	double SecondsRemaining()
	{
		// A bundle with no timer counts as 0 seconds left.
		TimerData timer = GGServices.GetTimerManager().GetTimer( m_bundle.ID );
		return timer != null ? timer.RemainingTime : 0;
	}

	void Update()
	{
		if( m_bundle == null || !m_transitioner.IsShowing )
			return;

		UpdateTimeLabel();
	}

	void UpdateTimeLabel()
	{
		Label_TimeRemaining.text = GGEventDefinition.FormatTimeSpanWithUnits( TimeSpan.FromSeconds( Math.Max( SecondsRemaining(), 0 ) ) );
	}

	public void Event_BuyClicked()
	{
		if( m_bundle == null || m_bundle.Config == null )
			return;

		BundleConfig config = m_bundle.Config;
		if( config.PurchaseType == BundlePurchaseType.IAP )
		{
			if( !PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey( config.PremiumPackID ) )
			{
				GuiManager.ErrorMessage( "No store pack " + config.PremiumPackID + " for bundle " + m_bundle.ID );
				return;
			}
			// Returns before the unlock steps below, which are left to the store's purchase
			// report.
			m_transitioner.Hide();
			Billing.Instance.TryMakePurchase( PremiumCurrencyPackDefinition.DefinitionMap[config.PremiumPackID] );
			return;
		}

		// Charges and then falls through to unlock. Any other purchase type skips the charge and
		// unlocks at once.
		if( config.PurchaseType == BundlePurchaseType.GEM )
		{
			if( !Currencies.CanAfford( CurrencyID.Premium, config.GemCost ) )
			{
				Currencies.ShowNotEnoughPremiumCurrency( false );
				return;
			}
			Currencies.Charge( CurrencyID.Premium, config.GemCost, EnumEconSpendType.BUY_ITEM, null );
		}

		// Sent before the timer is stopped, so it still records the seconds that were left.
		GGAnalyticsHelper.SendTimedBundleEvent( "timed_bundle", "purchase_success", m_bundle.ID, SecondsRemaining() );
		ShopSaveManager.PurchasedTimedBundleChest( m_bundle.ID );
		GGServices.GetBundleManager().StopBundleTimer( m_bundle.ID );
		m_transitioner.Hide();
	}

	public void Event_CloseClicked()
	{
		m_transitioner.Hide();
	}
}
