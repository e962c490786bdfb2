/*
 * Shows a one-button message dialog, optionally with a drawn focal object and spinning rays, and
 * reports outcomes through three callbacks. ShowNewModal picks a prefab by whether a focal object
 * is given, clones it under the modal panel, fills the labels and stores the callbacks. Start
 * reads the stored flags to set up the backdrop and external-tap closing. The main button fires
 * the pressed callback and then hides; the close box or an external tap fire the cancel callback.
 * Disabling fires the closed callback once and destroys the object. The two-button subclass reuses
 * these fields and handlers.
 */
using UnityEngine;


public class Component_NGUI_ModalDialog1ButtonPlain : MonoBehaviour {

    public Component_NGUI_UITransition m_uiTransitioner;
    public UILabel m_header;
    public UILabel m_body;
    public UILabel m_button;
    public UISprite m_screenBackdrop;
    public GameObject m_spinningRays;
    public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

    /// <summary>
    /// These are public so ShowNewModal and the subclass can set them, and hidden from the
    /// Inspector because code sets them per showing.
    /// </summary>
    [HideInInspector] public bool m_obscureScreen;
    [HideInInspector] public System.Action m_modalClosedCallback; // called when modal is fully off the screen and has destroyed itself
    [HideInInspector] public System.Action m_buttonPressed; // called when main positive button is pressed
    [HideInInspector] public System.Action m_cancelledOut; // called only when without pressing Button 1
    /// <summary>
    /// Defaults to true. Only the two-button factory sets it, and Start reads it to turn
    /// external-tap closing on or off.
    /// </summary>
    [HideInInspector] public bool m_closeWithExternalTap = true;


    static public GameObject ShowNewModal(string headerText, string bodyText, string closeButtonText, bool obscureScreen, MatchObjectDefinition focalObjectDef, bool showSpinningRaysForFocalObject, System.Action modalClosedCallback, System.Action buttonPressed, System.Action cancelledOut)
    {
        GameObject modalPrefab;
        
        // Two prefabs exist: one with a slot for the focal icon and one without.
        if (focalObjectDef!=null) modalPrefab = PrefabDB.GetPrefab("ModalDialogGeneric1ButtonFocalObj");
        else modalPrefab = PrefabDB.GetPrefab ("ModalDialogGeneric1Button");

        GameObject clone = NGUITools.AddChild (Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, modalPrefab);
        
        if (clone == null)
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
        
        var modal = clone.GetComponent<Component_NGUI_ModalDialog1ButtonPlain>();
        
        if (modal == null) 
        {
            GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalDialog1ButtonPlain on Modal Dialog: " + headerText);
            return clone;
        }

        modal.m_header.text = headerText;
        modal.m_body.text = bodyText;
        modal.m_button.text = closeButtonText;
        modal.m_modalClosedCallback = modalClosedCallback;
        modal.m_buttonPressed = buttonPressed;
        modal.m_cancelledOut = cancelledOut;
        modal.m_obscureScreen = obscureScreen;

        if (focalObjectDef!=null) 
        {
            // The icon component is enabled explicitly before the icon is drawn into it.
            modal.m_drawnFocalObject.enabled = true;
            DrawnObject.CreateIcon_ForNGUI(focalObjectDef.Prefab, modal.m_drawnFocalObject, false);
            modal.m_spinningRays.SetActive(showSpinningRaysForFocalObject);

            // The red colour prefix is prepended only when a focal object is shown. The plain
            // dialog keeps the prefab's text colour.
            modal.m_body.text = Globals.k_defaultDialogTextColorRed + modal.m_body.text;

            var gameObjectAnimComp = modal.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();

            // For BeingDefinition objects, the base tween on the icon is turned off.
            if (gameObjectAnimComp != null && focalObjectDef is BeingDefinition) gameObjectAnimComp.enabled = false;
        }

        modal.m_uiTransitioner.Show();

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
        // This prefab is expected to carry the external-tap component, so its absence is reported
        // as an error.
        if (externalTap==null)
        {
            GuiManager.ErrorMessage("Expected to find a Component_NGUI_CloseWithExternalTap component on a modal dialog named " + m_header.text);
        }
        else
        {
            // With external closing off, the tap component is disabled outright. Otherwise its
            // hide event is routed to the cancel callback.
            if (m_closeWithExternalTap==false)
            {
                externalTap.enabled = false;
            }
            else externalTap.Event_ToCallWhenHideIsActivated += Event_HiddenWithExternalTap;
        }
    }

    public void Event_HiddenWithExternalTap()
    {
        Cancelled();
    }

    void Cancelled()
    {
        if (m_cancelledOut!=null) m_cancelledOut();
    }

    public void MainButtonPressed()
    {
        // The pressed callback runs before Hide starts, so it sees the dialog still active.
        if (m_buttonPressed!=null) m_buttonPressed();
        Hide();
    }

    void OnDisable()
    {
        // Clearing the callback after the call keeps it from firing twice if OnDisable runs again
        // before destruction.
        if (m_modalClosedCallback != null) { m_modalClosedCallback(); m_modalClosedCallback = null; }
        Destroy(gameObject);
    }

    public void Event_CloseBoxPressed()
    {
        // Cancel fires before Hide, matching the main button's callback-then-hide order.
        Cancelled();
        Hide();
    }

    void Hide()
    {
        m_uiTransitioner.Hide();
    }
}
