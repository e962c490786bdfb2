/*
 * Drives one shop list entry through three states: locked, ready to unlock (star count met) and
 * unlocked for purchase. SetInfo stores the item definition, draws the item and currency icons,
 * and calls UpdateInfo, which refreshes lock visuals, cost and button state. A tap on a ready item
 * activates the unlock; otherwise it sends analytics and checks premium affordability. Premium
 * purchases go through a confirmation modal whose callback is CompletePurchase, while other
 * currencies buy at once. CompletePurchase spawns the item in the world above the shop overlay,
 * charges, records the purchase and refreshes the whole shop.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_ShopMenu_Scroll_Item : MonoBehaviour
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
	public GameObject m_rays;
	public GameObject obj_tapToUnlock;

    public GameObject m_container_unlockedItems;
    public GameObject m_container_lockedItems;

	public UILabel m_unlockStarCount;
	public UILabel m_unlockText;
	public ShopButtonID m_currentShopFilter;

    /// <summary>
    /// Refreshed from the definition by UpdateCost on every UpdateInfo; every charge and
    /// affordability check reads this value.
    /// </summary>
    public int CurrentCost;

    private ShopMenu_ItemDefinition m_itemDefinition;
    private Material m_originalMaterial;
	private DrawnObject m_itemDrawnObject;

	public void Event_Pressed()
    {
        if (m_itemDefinition.Locked) return;

        // Unlocking costs nothing. UpdateInfo then swaps to the unlocked container and
        // re-evaluates the button.
        if (m_itemDefinition.ReadyToUnlock)
        {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Unlock, 1);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_1, 1);
            ShopSaveManager.NewUnlockActivated(m_itemDefinition.SaveID);
            UpdateInfo();
            Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_itemName, m_button.gameObject);
            return;
        }

        // Funnel arguments: "shop" or "egg_shop" by filter, and "in_game" unless on the world map.
        GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop"), "itemClicked", m_itemDefinition.ObjectDef, -1L, (Game.GameState != GameStateID.WorldMap ? "in_game" : "map"));
        
        // Only a premium shortage is caught here. Non-premium items the player cannot afford
        // already have their button disabled by UpdateInfo.
        if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
        {
            Currencies.ShowNotEnoughPremiumCurrency(true);
            GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop"), "fail", m_itemDefinition.ObjectDef, -1L, (Game.GameState != GameStateID.WorldMap ? "in_game" : "map"));
            return;
        }

        if (m_itemDefinition.CurrencyType == CurrencyID.Premium)
            TryConfirmPurchase();
        else
            CompletePurchase();
    }

    private void TryConfirmPurchase()
    {
        string header = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;

        string body = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;

        body = body.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);

        GuiManager.ShowModal_PurchaseConfirmation(header, body, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, null, m_itemDefinition.ObjectDef.PrefabName);
    }

    private void CompletePurchase()
    {
        // Re-checks affordability because the balance can change while the confirmation modal is
        // open.
        if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
        {
            Currencies.ShowNotEnoughPremiumCurrency(true);
            GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop"), "fail", m_itemDefinition.ObjectDef, -1L, (Game.GameState != GameStateID.WorldMap ? "in_game" : "map"));
            return;
        }

        // Takes the height of the egg or main shop background, depending on which shop was opened
        // last.
        int shopHeightInPixels = Component_NGUI_ShopMenu.s_mostRecentShopButton == ShopButtonID.EggShop ? Singleton<InLevel_UIEventHandler>.Instance.EggMenu_BG.height : Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_BG.height;
        int shopHeightInInGameScreenPixels = (int)GuiManager.GuiPixelsToScreenPixels(shopHeightInPixels);

        // Moves the spawn point up by half the shop's height. For example, a shop 600 screen
        // pixels tall puts the point 300 pixels above the screen center.
        int halfScreen = shopHeightInInGameScreenPixels / 2;
        Vector3 screenCenter = GuiManager.GetScreenCenterInScreenSpace();
        screenCenter = new Vector3(screenCenter.x, screenCenter.y + halfScreen, screenCenter.z);

        Vector3 center = CameraManager.Camera.ScreenToWorldPoint(screenCenter);

        // Spawns the item in a free cell near that world point, together with the buy-impact
        // particle prefab.
        DrawnObject item = DrawnObject.CreateInFreeCell(m_itemDefinition.Prefab, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true, center, 0.5f);

        FloatingText.CreateInfoText("+" + item.Definition.Name + "!", InfoTextColorID.Green, item, TextAppearLocationID.Right);

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop, 1);

        CameraManager.Instance.SetFollowTarget(item);
        // Passes the shop's screen height as a camera center offset so the followed item is framed
        // with that height taken into account.
        CameraManager.Instance.SetCameraCenterOffset(0, 0, shopHeightInInGameScreenPixels, 0);

        // The charge happens after spawning, using the same CurrentCost that passed the
        // affordability checks.
        Currencies.Charge(m_itemDefinition.CurrencyType, CurrentCost, EnumEconSpendType.BUY_ITEM, m_itemDefinition.ObjectDef);

        Track.PurchasedStoreOrBuildItem(m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType);

        // Items with a permanent cost increment report the purchase under their tag and amount.
        if (m_itemDefinition.HasPermaCostIncrement)
            PermaCostIncManager.ItemPurchasedWithIncrementTag(m_itemDefinition.PermaIncrementTag, m_itemDefinition.PermaCostIncrement);

        // Refreshes every visible shop entry so their costs and affordability reflect the new
        // balance.
        Component_NGUI_ShopMenu.RefreshCurrentlyShowingMenuItems();

        GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter != ShopButtonID.EggShop ? "shop" : "egg_shop"), "success", m_itemDefinition.ObjectDef, -1L, (Game.GameState != GameStateID.WorldMap ? "in_game" : "map"));
    }

    public void SetInfo(ShopMenu_ItemDefinition def, ShopButtonID shopFilter)
    {
        m_itemDefinition = def;

        m_itemName.text = m_itemDefinition.ObjectDef.Name;
        m_itemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
        m_itemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;
        m_itemLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel ? I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel : string.Empty;
        m_itemDesc.text = m_itemDefinition.ObjectDef.DescriptionShort_Base;
		m_drawnShopItemIcon.m_scale = m_itemDefinition.IconScaleFactor;
		m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true);
		DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_itemDefinition.CurrencyType], m_drawnCurrencyIcon);
		// Shows earned stars over required stars, for example "12/20".
		m_unlockStarCount.text = LevelDataManager.TotalStarsEarned + "/" + def.StarsToUnlock;

		if(m_itemDefinition.ReadyToUnlock)
			m_unlockText.text = I2.Loc.ScriptLocalization.Script.TapToUnlock;

		// Rays are set only here, so they need a new SetInfo to appear after an unlock.
		m_rays.SetActive(m_itemDefinition.Unlocked && m_itemDefinition.ObjectDef.Rarity.Rareness >= RarityID.Rare);
	    m_currentShopFilter = shopFilter;

        UpdateInfo();
    }

    public void UpdateInfo()
    {
        UpdateLockedState();

        UpdateCost();

        m_cost.text = string.Format("{0:n0}", CurrentCost); // comma formatting for thousands place.

        // Premium items always count as affordable, so their button stays enabled and a tap
        // reaches the not-enough-premium prompt.
        bool affordable = Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || m_itemDefinition.CurrencyType == CurrencyID.Premium;

        // When this is true (premium item with child mode on), the button is disabled whatever the
        // affordability.
        bool allowPurchaseAttempt = m_itemDefinition.CurrencyType == CurrencyID.Premium && Game.ChildModeOn;

        if (((m_itemDefinition.Unlocked && affordable) || m_itemDefinition.ReadyToUnlock) && !allowPurchaseAttempt)
        {
            if (!m_button.isEnabled)
            {
                m_button.isEnabled = true;
                m_cost.color = Currencies.Color_CurrencyText;
            }
        }
        else if (m_button.isEnabled)
        {
			m_button.isEnabled = false;
            m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
        }

		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
		obj_tapToUnlock.SetActive(m_itemDefinition.ReadyToUnlock);
	}

    private void UpdateLockedState()
    {
		// Reads the locked container's state before changing it, so the icon work below runs only
		// on an actual lock or unlock transition.
		bool wasLocked = m_container_lockedItems.activeSelf;

        m_container_lockedItems.SetActive(!m_itemDefinition.Unlocked);
        m_container_unlockedItems.SetActive(m_itemDefinition.Unlocked);

		if(wasLocked != m_container_lockedItems.activeSelf)
		{
			if(m_container_lockedItems.activeSelf)
			{
				// Blacks out the locked item's icon and turns off its press-scale effect.
				m_originalMaterial = Globals.SetMaterialOnAll(m_itemDrawnObject.Root, Globals.HSV_BLACK_Material, MaterialTypeID.SharedMaterial, MaterialTypeID.SharedMaterial);
				m_buttonScaler.enabled = false;
			}
			else
			{
				// On unlocking, the darkened icon is destroyed and redrawn from the prefab, and
				// the press-scale effect is re-enabled.
				m_itemDrawnObject.DestroyDrawnObject_UI_Icon();
				m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true);
				m_buttonScaler.enabled = true;
			}
		}
    }

    private void UpdateCost()
    {
        CurrentCost = m_itemDefinition.GetCurrentCost();
    }
}
