/*
 * Builds a purchase confirmation dialog that shows a price in one currency and an optional focal
 * object, and reports the outcome through caller callbacks. The static ShowNewModal clones the
 * prefab under the modal panel, fills the labels, and stores the cost, callbacks and obscure flag
 * in fields. Start runs later and reads the obscure flag to set up the backdrop, then hooks
 * external-tap closing. The button handlers hide the dialog, re-check the balance on confirm, and
 * fire the stored callbacks. Disabling the component destroys the whole dialog, so each instance
 * is used once.
 */
using UnityEngine;



public class Component_NGUI_ModalConfirmPurchase : MonoBehaviour {
    
    public Component_NGUI_UITransition m_uiTransitioner;
    public UILabel m_header;
    public UILabel m_body_tall;
    public UILabel m_body_short;
    public UILabel m_costLabel;
    public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
    public UIButton m_confirmButton;
    public UISprite m_screenBackdrop;

    public GameObject m_spinningRays;
    public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

    /// <summary>
    /// ShowNewModal sets these before Start has run, and Start and the button handlers read them
    /// afterwards.
    /// </summary>
    System.Action m_purchaseConfirmedCallback;
    System.Action m_purchaseCancelledCallback;
    bool m_obscureScreen;

    /// <summary>
    /// The cost is kept so ConfirmButtonPressed can re-check affordability when the player
    /// confirms, rather than relying on the check made when the dialog was built.
    /// </summary>
    int m_currencyAmount;
    CurrencyID m_currencyType;

    /// <summary>
    /// Returns null if cloning fails. If the component is missing, it returns the bare clone with
    /// nothing filled in or shown.
    /// </summary>
    static public GameObject ShowNewModal(string headerText, string bodyText, CurrencyID currencyType, int currencyAmount, bool obscureScreen, MatchObjectDefinition focalObjectDef, bool showSpinningRaysForFocalObject, System.Action purchaseConfirmedCallback, System.Action purchaseCancelledCallback)
    {
        GameObject modalPrefab = PrefabDB.GetPrefab ("ModalDialogConfirmPurchase");
    
        GameObject clone = NGUITools.AddChild (Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, modalPrefab);
    
        if (clone == null)
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
    
        var modal = clone.GetComponent<Component_NGUI_ModalConfirmPurchase>();
    
        if (modal == null) 
        {
            GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalDialog1ButtonPlain on Modal Dialog: " + headerText);
            return clone;
        }
    
        modal.m_header.text = headerText;
        modal.m_currencyType = currencyType;
        modal.m_currencyAmount = currencyAmount;
        // The n0 format adds group separators and drops decimals, so 12500 shows as "12,500" under
        // an English culture.
        modal.m_costLabel.text = string.Format("{0:n0}", currencyAmount); 
        modal.m_purchaseConfirmedCallback = purchaseConfirmedCallback;
        modal.m_purchaseCancelledCallback = purchaseCancelledCallback;
        modal.m_obscureScreen = obscureScreen;

        // Without a focal object the tall body label is used. With one, the short label leaves
        // room for the icon. Only one of the two is ever enabled.
        if (focalObjectDef==null) 
        {
            modal.m_body_tall.text = bodyText;

            modal.m_body_short.enabled = false;
            modal.m_body_tall.enabled = true;
        }
        else 
        {
            modal.m_body_short.text = bodyText;

            modal.m_body_short.enabled = true;
            modal.m_body_tall.enabled = false;
        }


        if (focalObjectDef!=null) 
        {
            DrawnObject.CreateIcon_ForNGUI(focalObjectDef.Prefab, modal.m_drawnFocalObject, false);
            modal.m_spinningRays.SetActive(showSpinningRaysForFocalObject);

            var gameObjectAnimComp = modal.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();

            if (gameObjectAnimComp != null && focalObjectDef is BeingDefinition) gameObjectAnimComp.enabled = false;
        }

        // An unaffordable cost disables confirm only for non-premium currencies. A premium price
        // stays confirmable, so pressing confirm can lead to the not-enough-premium prompt in
        // ConfirmButtonPressed.
        if (!Currencies.CanAfford(currencyType, currencyAmount) && currencyType != CurrencyID.Premium ) modal.m_confirmButton.enabled = false;

        DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[currencyType], modal.m_drawnCurrencyIcon, false);


        modal.m_uiTransitioner.Show();

        // The dialog is still shown when the confirm callback is null, but confirming will then
        // only close it.
        if (purchaseConfirmedCallback==null) GuiManager.ErrorMessage("A purchase confirmation callback must be passed in to the Purchase Confirmation Modal dialog. Currently, null is being passed.");
    
        return clone;
    }


    void Start()
    {
        if (m_obscureScreen)
        {
            m_screenBackdrop.gameObject.SetActive(true);
            GuiManager.StretchBackdropSpriteAcrossScreen(m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform);
        }
        else 
        {
            m_screenBackdrop.gameObject.SetActive(false);
        }

        var externalTap = GetComponent<Component_NGUI_CloseWithExternalTap>();
        // External-tap closing is optional on this prefab. When present, its hide event is routed
        // to the cancel callback.
        if (externalTap!=null) externalTap.Event_ToCallWhenHideIsActivated += Event_HiddenWithExternalTap;
    }

    public void ConfirmButtonPressed()
    {
        m_uiTransitioner.Hide();

        // If the balance no longer covers the cost, the confirm callback is skipped. Premium shows
        // the purchase prompt, and other currencies simply close.
        if (Currencies.CanAfford(m_currencyType, m_currencyAmount)==false)
        {
            if (m_currencyType == CurrencyID.Premium) Currencies.ShowNotEnoughPremiumCurrency(false);
            m_uiTransitioner.Hide();
            return;
        }

        if (m_purchaseConfirmedCallback!=null) m_purchaseConfirmedCallback();
    }

    /// <summary>
    /// Reached through the external-tap component's event. It fires only the cancel callback and
    /// does not call Hide itself.
    /// </summary>
    public void Event_HiddenWithExternalTap()
    {
        Cancelled();
    }

    public void CloseBoxPressed()
    {
        m_uiTransitioner.Hide();
        Cancelled();
    }

    void Cancelled()
    {
        if (m_purchaseCancelledCallback!=null) m_purchaseCancelledCallback();
    }

    void OnDisable()
    {
        // Disabling always destroys the dialog object, so it cannot be reopened and a new
        // ShowNewModal call is needed.
        Destroy(gameObject);
    }
}
