/*
 * Builds a starter-pack purchase dialog whose price arrives as a ready-made localized string
 * instead of a currency amount. ShowNewModal clones the prefab under the modal panel, fills the
 * header, cost and short body, and stores the confirm callback and obscure flag. Start then sets
 * up the backdrop from that flag. Confirm hides the dialog and fires the callback with no balance
 * check, and the close box only hides it. Disabling the component destroys the dialog.
 */
using UnityEngine;



public class Component_NGUI_ModalConfirmStarterPackPurchase : MonoBehaviour {
    
    public Component_NGUI_UITransition m_uiTransitioner;
    public UILabel m_header;
    public UILabel m_body_tall;
    public UILabel m_body_short;
    public UILabel m_costLabel;
    public UIButton m_confirmButton;
    public UISprite m_screenBackdrop;

    public GameObject m_spinningRays;
    public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

    System.Action m_purchaseConfirmedCallback;
    System.Action m_purchaseWindowCloseCallback;
    bool m_obscureScreen;


    /// <summary>
    /// Returns null if cloning fails, and the unconfigured clone if the component is missing.
    /// </summary>
    static public GameObject ShowNewModal(string headerText, string bodyText, string i_localizedCost, bool obscureScreen, MatchObjectDefinition focalObjectDef, bool showSpinningRaysForFocalObject, System.Action purchaseConfirmedCallback, System.Action i_purchaseWindowCloseCallback)
    {
        GameObject modalPrefab = PrefabDB.GetPrefab ("ModalDialogConfirmStarterPackPurchase");
    
        GameObject clone = NGUITools.AddChild (Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, modalPrefab);
    
        if (clone == null)
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
    
        var modal = clone.GetComponent<Component_NGUI_ModalConfirmStarterPackPurchase>();
    
        if (modal == null) 
        {
            GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalConfirmStarterPackPurchase on Modal Dialog: " + headerText);
            return clone;
        }
        
        modal.m_purchaseConfirmedCallback = purchaseConfirmedCallback;
        modal.m_purchaseWindowCloseCallback = i_purchaseWindowCloseCallback;

        modal.m_header.text = headerText;
        // The cost text is shown exactly as passed, so formatting and currency symbol are the
        // caller's job.
        modal.m_costLabel.text = i_localizedCost;
        modal.m_purchaseConfirmedCallback = purchaseConfirmedCallback;
        modal.m_obscureScreen = obscureScreen;

        // The short body label is always used here, whether or not a focal definition is passed.
        modal.m_body_short.text = bodyText;
        modal.m_body_short.enabled = true;
        modal.m_body_tall.enabled = false;
        
        // focalObjectDef is only used for this type test, and no icon is drawn from it. A null
        // definition fails the is check, so the tween keeps its prefab setting.
        var gameObjectAnimComp = modal.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();
        if (gameObjectAnimComp != null && focalObjectDef is BeingDefinition) gameObjectAnimComp.enabled = false;
        
        modal.m_uiTransitioner.Show();
        
        if (purchaseConfirmedCallback==null) GuiManager.ErrorMessage("A purchase confirmation callback must be passed in to the Purchase Confirmation Modal dialog. Currently, null is being passed.");
    
        return clone;
    }


    void Start()
    {
        if (m_obscureScreen)
        {
            m_screenBackdrop.gameObject.SetActive(true);
            // The backdrop is sized against the modal panel's transform so it covers the screen
            // behind the dialog.
            GuiManager.StretchBackdropSpriteAcrossScreen(m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform);
        }
        else 
        {
            m_screenBackdrop.gameObject.SetActive(false);
        }
    }

    public void ConfirmButtonPressed()
    {
        m_uiTransitioner.Hide();

        // The callback fires straight after the hide starts, with no affordability test, because
        // the price is handled by the caller.
        if (m_purchaseConfirmedCallback!=null) m_purchaseConfirmedCallback();
    }

    /// <summary>
    /// Closing hides the dialog without invoking any stored callback.
    /// </summary>
    public void CloseBoxPressed()
    {
        m_uiTransitioner.Hide();
    }

    void OnDisable()
    {
        // Disabling destroys the dialog, so every showing needs a fresh ShowNewModal call.
        Destroy(gameObject);
    }
}
