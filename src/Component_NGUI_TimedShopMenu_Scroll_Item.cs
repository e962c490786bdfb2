/*
 * Runs one row of the timed shop. SetInfo binds a definition, fills the labels and icons, then
 * calls UpdateInfo, which refreshes stock, cost and button state and caches the price in
 * CurrentCost. A press is routed by Event_Pressed: sold-out or locked items are ignored,
 * ready-to-unlock items get unlocked, a mystery cover is lifted, and anything else goes toward
 * purchase. Premium items pass through a confirmation modal unless they are free; the others go
 * straight to CompletePurchase, which spawns the item, charges, records the sale and refreshes
 * every row.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;

public class Component_NGUI_TimedShopMenu_Scroll_Item : MonoBehaviour
{
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnShopItemIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UIButtonScale m_buttonScaler;
	public UIButtonScale m_lockScaler;
	public UILabel m_itemName;
	public UILabel m_itemLevel;
	public UILabel m_itemDesc;
	public UILabel m_cost;

	public UILabel m_soldOutItemName;
	public UILabel m_soldOutItemLevel;

	public GameObject m_rays;
	public GameObject m_container_lockedState;
	public GameObject m_container_unlockedItems;
	public GameObject m_container_soldOut;
	public UILabel m_quantityLeft;

	/// <summary>
	/// Decides between shop and egg_shop as the analytics label in every funnel event sent from
	/// this row.
	/// </summary>
	public ShopButtonID m_currentShopFilter;

	/// <summary>
	/// Set only by UpdateCost during UpdateInfo; the press and purchase paths check and charge
	/// against this cached value.
	/// </summary>
	public int CurrentCost;

	private TimedShopMenu_ItemDefinition m_itemDefinition;

	private Material m_originalMaterial;

	private DrawnObject m_itemDrawnObject;

	/// <summary>
	/// True while the mystery cover hides the item; the first press only lifts the cover.
	/// </summary>
	private bool m_isMysteryLocked = false;

	public void Event_Pressed()
	{
		// check if already sold out - just in case something happens in the background
		SaveData_TimedShopEntry saveData = ShopSaveManager.GetSaveDataForTimedShopDefinition(m_itemDefinition);
		// Reads save data at press time, so pressing a row whose display is stale but whose item
		// is already at its limit does nothing.
		if (saveData != null &&
		    saveData.m_timesPurchased >= saveData.m_saleLimit)
		{
			return;
		}

		if (m_itemDefinition.Locked)
		{
			return;
		}

		// A ready-to-unlock item is unlocked by the press rather than bought; UpdateInfo then
		// refreshes it, and a later press can buy it.
		if (m_itemDefinition.ReadyToUnlock)
		{
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Unlock);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_1);
			ShopSaveManager.NewUnlockActivated(m_itemDefinition.LootOrPrefabId);
			UpdateInfo();

			// particles
			Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_itemName, m_button.gameObject);
		}
		else if (m_isMysteryLocked)
		{
			SetMysteryItemLocked(false);
		}
		else
		{
			GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop", "itemClicked", m_itemDefinition.ObjectDef, -1, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");

			// Can we afford?
			if (Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) == false)
			{
				// 만약 살수 없으면?
				if (m_itemDefinition.CurrencyType == CurrencyID.Premium)
				{
					// Only a premium shortfall stops here. For other currencies, UpdateInfo
					// disables the button when the item is unaffordable.
					Currencies.ShowNotEnoughPremiumCurrency(true);
					GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop", "fail", m_itemDefinition.ObjectDef, -1, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
					return;
				}
			}

			// You can buy it for gems
			if (m_itemDefinition.CurrencyType != CurrencyID.Premium)
			{
				// Non-premium items skip the confirmation modal.
				CompletePurchase();
			}
			else
			{
				TryConfirmPurchase();
			}
		}
	}

	private void TryConfirmPurchase()
	{
		// show the confirmation modal or skip if basic currency
		string title = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
		string msg = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
		msg = msg.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);

		// A free premium item skips the modal.
		if (CurrentCost == 0)
		{
			CompletePurchase();
		}
		else
		{
			// CompletePurchase runs only from the confirm callback, and it re-checks affordability
			// when the player confirms.
			GuiManager.ShowModal_PurchaseConfirmation(title, msg, m_itemDefinition.CurrencyType, CurrentCost, true, delegate() {
				CompletePurchase();
			}, null, m_itemDefinition.ObjectDef.PrefabName);
		}
	}

	private void CompletePurchase()
	{
		// Can we afford?
		if (Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) == false)
		{
			// 만약 살수 없으면?
			if (m_itemDefinition.CurrencyType == CurrencyID.Premium)
			{
				Currencies.ShowNotEnoughPremiumCurrency(true);
				GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop", "fail", m_itemDefinition.ObjectDef, -1, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
				return;
			}
		}

		// Calculate position to drop something
		int pixelHeight = Component_NGUI_ShopMenu.s_mostRecentShopButton != ShopButtonID.EggShop
			? Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_BG.height
			: Singleton<InLevel_UIEventHandler>.Instance.EggMenu_BG.height; // Height of shop menu in pixels
		// The spawn point rises by half the converted menu height. For example, a converted height
		// of 1200 puts it 600 pixels above screen centre, while the camera offset below uses the
		// full 1200.
		int pixelAmountToShift = (int) GuiManager.GuiPixelsToScreenPixels(pixelHeight); // Shop menu is always full height when you buy something
		int halfHeight = pixelAmountToShift / 2;
		Vector3 posInCenterOfScreen = GuiManager.GetScreenCenterInScreenSpace();

		posInCenterOfScreen = new Vector3(
			posInCenterOfScreen.x,
			posInCenterOfScreen.y + halfHeight,
			posInCenterOfScreen.z);

		// Converts the shifted screen point into the world position passed to CreateInFreeCell.
		Vector3 posInWorldSpace = CameraManager.Camera.ScreenToWorldPoint(posInCenterOfScreen);

		DrawnObject purchasedObject = DrawnObject.CreateInFreeCell(m_itemDefinition.Prefab, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true, posInWorldSpace);

		FloatingText.CreateInfoText("+" + purchasedObject.Definition.Name + "!", InfoTextColorID.Green, purchasedObject, TextAppearLocationID.Right);
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop);
		// Focus with offset
		CameraManager.Instance.SetFollowTarget(purchasedObject, true);
		CameraManager.Instance.SetCameraCenterOffset(0, 0, pixelAmountToShift, 0);

		Currencies.Charge(m_itemDefinition.CurrencyType, CurrentCost, EnumEconSpendType.BUY_ITEM_KALA, m_itemDefinition.ObjectDef);
		Track.PurchasedStoreOrBuildItem(m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType);

		// Records the sale in the smart timed shop save data, which UpdateInfo and the sold-out
		// checks read back.
		ShopSaveManager.PurchaseSmartTimedShopItem(m_itemDefinition);

		// Refreshes every row so each one picks up new stock counts and affordability after the
		// charge.
		Component_NGUI_TimedShopMenu.UpdateAllMenuItems();
		GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop", "success", m_itemDefinition.ObjectDef, -1, Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
	}

	/// <summary>
	/// The cover and the item containers are mutually exclusive; the icon and rays follow the
	/// unlocked side.
	/// </summary>
	void SetMysteryItemLocked(bool isLocked)
	{
		m_container_lockedState.SetActive(isLocked);
		m_container_unlockedItems.SetActive(!isLocked);
		m_isMysteryLocked = isLocked;

		m_drawnShopItemIcon.gameObject.SetActive(!isLocked);
		m_rays.gameObject.SetActive(!isLocked);
	}

	/// <summary>
	/// Must run before any press or UpdateInfo, since both read m_itemDefinition.
	/// </summary>
	public void SetInfo(TimedShopMenu_ItemDefinition def, bool isMysteryLocked)
	{
		m_itemDefinition = def;

		// Runs before the rays line below, which then overrides whatever rays state this call set.
		SetMysteryItemLocked(isMysteryLocked);

		// Populate rare/epic/uber/legendary text color/shadowcolors
		m_itemName.text = m_itemDefinition.ObjectDef.Name;
		m_itemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
		m_itemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;

		m_itemLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel == false ? "" : I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel;
		m_itemDesc.text = m_itemDefinition.ObjectDef.DescriptionShort_Base;

		m_soldOutItemName.text = m_itemDefinition.ObjectDef.Name;
		m_soldOutItemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
		m_soldOutItemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;

		m_soldOutItemLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel == false ? "" : I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel;

		// Create appropriate icon
		m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon);

		// Currency Icon
		DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_itemDefinition.CurrencyType], m_drawnCurrencyIcon, false);

		// Rays show only for unlocked items of Rare rarity or higher.
		m_rays.SetActive(m_itemDefinition.Unlocked && (m_itemDefinition.ObjectDef.Rarity.Rareness >= RarityID.Rare));

		UpdateInfo();
	}

	public void UpdateInfo()
	{
		// update sold out status
		SaveData_TimedShopEntry saveData = ShopSaveManager.GetSaveDataForTimedShopDefinition(m_itemDefinition);
		if (saveData != null)
		{
			// Shows the remaining stock; a limit of 3 with 1 bought shows 2.
			m_quantityLeft.text = string.Format(I2.Loc.ScriptLocalization.Script.Smart_Timed_Shop_Quantity_Left, saveData.m_saleLimit - saveData.m_timesPurchased);
			// At the limit, the sold-out container replaces the item container; this method never
			// switches them back.
			if (saveData.m_timesPurchased >= saveData.m_saleLimit)
			{
				m_container_unlockedItems.SetActive(false);
				m_container_soldOut.SetActive(true);
			}
		}

		// Set cost
		UpdateCost();

		// A cost of zero shows the localised free label instead of 0.
		if (CurrentCost > 0)
			m_cost.text = string.Format("{0:n0}", CurrentCost);
		else
			m_cost.text = I2.Loc.ScriptLocalization.Script.FreeExclamation;

		// Premium items always count as affordable here, since a premium shortfall is handled on
		// press by the not-enough-premium prompt.
		bool hasMoney = Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || m_itemDefinition.CurrencyType == CurrencyID.Premium;
		bool isNoPremTransAndPremCurr = m_itemDefinition.CurrencyType == CurrencyID.Premium && Game.ChildModeOn;
		// Reads as (hasMoney and Unlocked) or ReadyToUnlock, so a ready-to-unlock item can be
		// pressed even when unaffordable, except a premium item while child mode is on.
		if (hasMoney && m_itemDefinition.Unlocked || m_itemDefinition.ReadyToUnlock)
		{
			// Grays out buttons if kid mode on and premium currency item selected
			if (isNoPremTransAndPremCurr == false)
			{
				// The colour changes only when the enabled state actually flips.
				if (m_button.isEnabled == false)
				{
					m_button.isEnabled = true;
					m_cost.color = Currencies.Color_CurrencyText;
				}
			}
			else
			{
				if (m_button.isEnabled == true)
				{
					m_button.isEnabled = false;
					m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
				}
			}
		}
		else
		{
			if (m_button.isEnabled == true)
			{
				m_button.isEnabled = false;
				m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
			}
		}

		// The lock scaler is active only while the item is ready to unlock.
		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
	}

	private void UpdateCost()
	{
		CurrentCost = m_itemDefinition.GetCurrentCost();
	}
}
