/*
 * Shows a purchase panel for one of two premium land ids and starts a payment through the SDK
 * manager when purchase is pressed. For a known id it fills in the price, the preview sprite and a
 * description that includes the acre count. ShowForPremiumLandId must run before the purchase
 * handler, because it stores the id that the handler branches on. Both the close handler and the
 * purchase handler hide the panel.
 */
using UnityEngine;
using System;
using I2.Loc;

public class Component_NGUI_PremiumLand : MonoBehaviour
{
    public UIButton PurchaseButton;
    public UILabel PriceText;
    public Component_NGUI_DrawnObjectIcon premiumLandIcon;
    public UISprite LandPreview;
    public UILabel PremiumLandDescription;
    private string premiumLandId;

    void Start()
    {
        Debug.Log("MergeDragon Component_NGUI_PremiumLand Start");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// An unknown id logs an error and returns before activation. The panel keeps its previous
    /// visibility, and premiumLandId still holds the unknown id.
    /// </summary>
    public void ShowForPremiumLandId(string premiumLandId, bool isGoalComplete)
    {
        this.premiumLandId = premiumLandId;

        int acres = 0;

        if (premiumLandId == "premium_land")
        {
            PriceText.text = "328元";
            LandPreview.spriteName = "Premium Land 1";
            acres = 33;
        }
        else if (premiumLandId == "premium_land_2")
        {
            PriceText.text = "88元";
            LandPreview.spriteName = "Premium Land 2";
            acres = 17;
        }
        else
        {
            Debug.LogError("Premium land Id unknown: " + premiumLandId);
            return;
        }

        gameObject.SetActive(true);

        // The button is clickable only when the goal is complete. Otherwise the locked description
        // is formatted with the acre count, for example 17 for premium_land_2.
        PurchaseButton.isEnabled = isGoalComplete;
        Debug.Log(ScriptLocalization.Script.PremiumLand_Description_Locked);
        Debug.Log(ScriptLocalization.Script.PremiumLand_Description);
        PremiumLandDescription.text = isGoalComplete ?
                String.Format("欢迎来到游戏中最独一无二的土地！获得 {0} 块额外土地，外加所有这些奖项！", acres) :
                String.Format(ScriptLocalization.Script.PremiumLand_Description_Locked, acres);

    }

    public void Event_HidePressed()
    {
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound[(int)AudioManager.PageFlipSound.Exit]);
        Hide();
    }
    public void Event_PurchaseButtonPressed()
    {
        if (premiumLandId == "premium_land")
            YcoolSDKManager.instance.Pay("2", "高级土地2", "高级土地2", "32800");
        else if (premiumLandId == "premium_land_2")
            YcoolSDKManager.instance.Pay("1", "高级土地1", "高级土地1", "8800");
        Hide();
    }

    void CallPay(int id, float price, string productId)
    {
    }
}
