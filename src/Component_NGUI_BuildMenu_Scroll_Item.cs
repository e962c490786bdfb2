/*
 * Keeps one build menu row in step with the player's stars and balance and turns a press into
 * either an unlock or a purchase. SetInfo fills the fixed labels and icons once; UpdateInfo
 * recomputes lock state, cost and whether the button works, and runs again after an unlock and,
 * for every row, after any purchase. A press on a premium row opens a confirmation whose confirm
 * callback is CompletePurchase; other currencies call it directly. CurrentCost carries the price
 * from the press to the charge.
 */
using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// One row of the build menu. Buying it places the item's build site on the board, where the
/// dragons build the object itself over its build time. Rows above the player's stars stay locked;
/// a row whose stars are reached is unlocked with a tap first. SetInfo must run before the other
/// calls, which read the definition it stores.
/// </summary>
public class Component_NGUI_BuildMenu_Scroll_Item : MonoBehaviour
{
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnItemIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UILabel m_itemName;
	public UILabel m_itemDesc;
	public UILabel m_buildTime;
	public UILabel m_cost;
	public GameObject obj_tapToUnlock;

	public GameObject m_container_unlockedItems;
	public GameObject m_container_lockedItems;
	public UILabel m_unlockStarCount;
	public UILabel m_unlockText;

	/// <summary>
	/// Set by UpdateInfo and Event_Pressed. CompletePurchase charges this stored value, so the
	/// price shown in a confirmation is the price charged.
	/// </summary>
	public int CurrentCost;

	BuildMenu_ItemDefinition m_itemDefinition;

	public void SetInfo( BuildMenu_ItemDefinition def )
	{
		m_itemDefinition = def;

		m_itemName.text = def.ObjectDef.Name;
		m_itemName.color = def.ObjectDef.Rarity.TextColor;
		m_itemName.effectColor = def.ObjectDef.Rarity.TextShadowColor;
		m_itemDesc.text = def.ObjectDef.DescriptionShort_Base;
		// BuildSeconds sums the three parts: 1 h 30 min 15 s gives 3600 + 1800 + 15 = 5415
		// seconds.
		m_buildTime.text = Timer.GetDisplayString( BuildSeconds( def ), false );

		DrawnObject.CreateIcon_ForNGUI( def.ObjectDef.Prefab, m_drawnItemIcon, true );
		DrawnObject.CreateIcon_ForNGUI( Currencies.CurrencyIconPrefabs[def.CurrencyType], m_drawnCurrencyIcon );

		UpdateInfo();
	}

	public void UpdateInfo()
	{
		m_container_lockedItems.SetActive( !m_itemDefinition.Unlocked );
		m_container_unlockedItems.SetActive( m_itemDefinition.Unlocked );

		m_unlockStarCount.text = LevelDataManager.TotalStarsEarned + "/" + m_itemDefinition.StarsToUnlock;
		// The text is written only when the row is ready; otherwise the label keeps whatever it
		// held.
		if( m_itemDefinition.ReadyToUnlock )
			m_unlockText.text = I2.Loc.ScriptLocalization.Script.TapToUnlock;
		obj_tapToUnlock.SetActive( m_itemDefinition.ReadyToUnlock );

		CurrentCost = m_itemDefinition.GetCurrentCost();
		m_cost.text = string.Format( "{0:n0}", CurrentCost );

		// Premium rows stay pressable when short, so the press can offer more gems.
		bool affordable = Currencies.CanAfford( m_itemDefinition.CurrencyType, CurrentCost ) || m_itemDefinition.CurrencyType == CurrencyID.Premium;
		bool premiumInChildMode = m_itemDefinition.CurrencyType == CurrencyID.Premium && Game.ChildModeOn;
		// Premium rows are disabled in child mode even when ready to unlock. A row still below its
		// stars stays disabled.
		bool enabled = ( ( m_itemDefinition.Unlocked && affordable ) || m_itemDefinition.ReadyToUnlock ) && !premiumInChildMode;

		m_button.isEnabled = enabled;
		// Premium rows count as affordable here, so their cost never takes the unaffordable
		// colour.
		m_cost.color = affordable ? Currencies.Color_CurrencyText : Currencies.Color_CurrencyTextUnaffordable;
	}

	public void Event_Pressed()
	{
		if( m_itemDefinition.Locked )
			return;

		// An unlock uses up the press; buying takes another tap. UpdateInfo then swaps the row to
		// its unlocked view.
		if( m_itemDefinition.ReadyToUnlock )
		{
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Unlock, 1 );
			ShopSaveManager.NewUnlockActivated( m_itemDefinition.SaveID );
			UpdateInfo();
			Globals.CreateParticlesOverUI( "ParticleRoot_ChestUnlock", m_itemName, m_button.gameObject );
			return;
		}

		// The cost is read again because it may differ from the value UpdateInfo last showed.
		CurrentCost = m_itemDefinition.GetCurrentCost();
		if( !Currencies.CanAfford( m_itemDefinition.CurrencyType, CurrentCost ) )
		{
			// A short non-premium balance just returns; the button is normally disabled in that
			// case.
			if( m_itemDefinition.CurrencyType == CurrencyID.Premium )
				Currencies.ShowNotEnoughPremiumCurrency( true );
			return;
		}

		if( m_itemDefinition.CurrencyType == CurrencyID.Premium )
		{
			string body = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Body.Replace( "{NAME}", m_itemDefinition.ObjectDef.Name );
			GuiManager.ShowModal_PurchaseConfirmation( I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Header, body, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, null, m_itemDefinition.ObjectDef.PrefabName );
		}
		else
			CompletePurchase();
	}

	/// <summary>
	/// Places the build site in a free cell in the part of the screen above the menu, follows it
	/// with the camera and charges the cost.
	/// </summary>
	void CompletePurchase()
	{
		// The balance may have changed while a confirmation was open.
		if( !Currencies.CanAfford( m_itemDefinition.CurrencyType, CurrentCost ) )
		{
			if( m_itemDefinition.CurrencyType == CurrencyID.Premium )
				Currencies.ShowNotEnoughPremiumCurrency( true );
			return;
		}

		int menuHeightInScreenPixels = (int)GuiManager.GuiPixelsToScreenPixels( Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_BG.height );
		Vector3 screenCenter = GuiManager.GetScreenCenterInScreenSpace();
		// The drop point is raised by half the menu height, into the board area the menu leaves
		// visible. With centre y 540 and a 400-pixel menu it becomes 740. The division is integer,
		// so odd heights lose half a pixel.
		screenCenter = new Vector3( screenCenter.x, screenCenter.y + menuHeightInScreenPixels / 2, screenCenter.z );
		Vector3 dropCenter = CameraManager.Camera.ScreenToWorldPoint( screenCenter );

		DrawnObject site = DrawnObject.CreateInFreeCell( m_itemDefinition.BuildSitePrefab, PrefabDB.GetPrefab( "ParticleRoot_ShopBuyImpact" ), true, false, true, dropCenter, 0.5f );
		// No site means none could be placed. The charge comes later, so nothing is paid.
		if( site == null )
		{
			GuiManager.ShowModal_1Button( I2.Loc.ScriptLocalization.Script.Dialog_NoBuilders_Title, I2.Loc.ScriptLocalization.Script.Dialog_NoBuilders_Body );
			return;
		}

		Component_Constructible constructible = site.GetComponent<Component_Constructible>();
		if( constructible != null )
			constructible.Init( m_itemDefinition );
		else
			GuiManager.ErrorMessage( "Build site " + site.name + " for " + m_itemDefinition.SaveID + " has no Component_Constructible." );

		FloatingText.CreateInfoText( "+" + m_itemDefinition.ObjectDef.Name + "!", InfoTextColorID.Green, site, TextAppearLocationID.Right );
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_BuyFromShop, 1 );

		CameraManager.Instance.SetFollowTarget( site );
		// The menu height is passed as the camera offset so the followed site stays clear of the
		// menu.
		CameraManager.Instance.SetCameraCenterOffset( 0, 0, menuHeightInScreenPixels, 0 );

		// The charge comes only after the site exists, so a failed placement costs nothing.
		Currencies.Charge( m_itemDefinition.CurrencyType, CurrentCost, EnumEconSpendType.BUY_ITEM, m_itemDefinition.ObjectDef );
		Track.PurchasedStoreOrBuildItem( m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType );

		// Every row is refreshed, not just this one, because the new balance and costs from
		// GetCurrentCost can change any row's state.
		foreach( Component_NGUI_BuildMenu_Scroll_Item item in Component_NGUI_BuildMenu.NGUI_MenuItems )
			item.UpdateInfo();
		Component_NGUI_BuildMenu.RefreshBuildCountButtonAndPips();
	}

	static int BuildSeconds( BuildMenu_ItemDefinition def )
	{
		return def.BuildTime_Hours * 3600 + def.BuildTime_Mins * 60 + def.BuildTime_Seconds;
	}
}
