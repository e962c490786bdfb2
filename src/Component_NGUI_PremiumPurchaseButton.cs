/*
 * Premium currency purchase button that sends store-open analytics and opens the premium currency
 * menu. When child mode is on it shows a purchase-failed dialog instead, and its lock icon mirrors
 * child mode.
 */
using UnityEngine;

public class Component_NGUI_PremiumPurchaseButton : Singleton<Component_NGUI_PremiumPurchaseButton>
{
    public GameObject m_childLockIcon;
    public UIButton m_button;

    void OnEnable()
        => UpdateStatusForCurrentChildMode();

    public void Event_Tapped()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("PremiumCurrencyMenu", "Purchase");
        // The store source is "map" on the world map and "in_game" otherwise.
        BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "storeOpen", null, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

        if (Game.ChildModeOn)
            GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title,
                I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
        else
            Component_NGUI_PremiumCurrencyMenu.TriggerMenu();
    }

    public void Event_RefillEnergyTapped()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("PremiumCurrencyMenu", "RefillEnergy");
        Currencies.ShowRefillEnergyDialog();
    }

    /// <summary>
    /// Runs on enable or when called directly, so a child mode change while the button is enabled
    /// needs this call to update the icon.
    /// </summary>
    public void UpdateStatusForCurrentChildMode()
        => m_childLockIcon.SetActive(Game.ChildModeOn);
}
