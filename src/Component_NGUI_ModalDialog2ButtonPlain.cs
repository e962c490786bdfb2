/*
 * Extends the one-button dialog with a second, red button, reusing the base labels, callbacks,
 * Start and OnDisable. The full ShowNewModal clones its own prefab, chooses the tall or short body
 * by whether a focal object is given, and maps the red button onto the base button label. It maps
 * the green action button onto the base pressed callback. The short overload fills in a localized
 * Cancel label and defaults for the rest. The red button hides the dialog and fires its own
 * callback once, while the green button goes through the inherited MainButtonPressed.
 */
using UnityEngine;

/// <summary>
/// m_button, the base label, holds the red button text here, and m_buttonPressed holds the green
/// action callback.
/// </summary>
public class Component_NGUI_ModalDialog2ButtonPlain : Component_NGUI_ModalDialog1ButtonPlain {

    public UILabel m_buttonActionLabel_Green;
    public UILabel m_bodyShort;

    /// <summary>
    /// Kept separate from the base callbacks because only RedButtonPressed uses it.
    /// </summary>
    System.Action m_buttonRedPressedCallback;

    /// <summary>
    /// The callback is cleared after running, so repeated presses during the hide transition fire
    /// it only once.
    /// </summary>
    public void RedButtonPressed()
    {
        m_uiTransitioner.Hide();
        if (m_buttonRedPressedCallback!=null) 
        {
            m_buttonRedPressedCallback();
            m_buttonRedPressedCallback = null;
        }
    }

    /// <summary>
    /// The short overload gives the red button a localized Cancel label and no callbacks or focal
    /// object, and leaves external-tap closing on.
    /// </summary>
    static public GameObject ShowNewModal(
        string headerText, 
        string bodyText, 
        string actionButtonText, 
        bool obscureScreen, 
        System.Action actionButtonPressedCallback
        )
    {
        return ShowNewModal(
            headerText, 
            bodyText, 
            actionButtonText, 
            I2.Loc.ScriptLocalization.Script.Button_Cancel, 
            obscureScreen, 
            actionButtonPressedCallback, 
            null,
            null,
            true,
            null,
            false
            );
    }

    static public GameObject ShowNewModal(
        string headerText, 
        string bodyText, 
        string actionButtonText, 
        string redButtonText,
        bool obscureScreen, 
        System.Action actionButtonPressedCallback,
        System.Action redButtonCallback,
        System.Action modalClosedCallback,
        bool closeWithExternalTap,
        MatchObjectDefinition focalObjectDef, 
        bool showSpinningRaysForFocalObject
        )
    {
        GameObject modalPrefab = PrefabDB.GetPrefab ("ModalDialogGeneric2Button");
        
        GameObject clone = NGUITools.AddChild (Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, modalPrefab);
        
        if (clone == null)
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
        
        var modal = clone.GetComponent<Component_NGUI_ModalDialog2ButtonPlain>();
        
        if (modal == null) 
        {
            GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalDialog2ButtonPlain on Modal Dialog: " + headerText);
            return clone;
        }

        modal.m_header.text = headerText;

        // With a focal object the short body is shown to make room for the icon, otherwise the
        // tall one. Either way the text gets the red colour prefix.
        if (focalObjectDef!=null) 
        {
            modal.m_bodyShort.text = Globals.k_defaultDialogTextColorRed + bodyText;
            modal.m_bodyShort.gameObject.SetActive(true);
            modal.m_body.gameObject.SetActive(false);
        }
        else 
        {
            modal.m_body.text = Globals.k_defaultDialogTextColorRed + bodyText;
            modal.m_body.gameObject.SetActive(true);
            modal.m_bodyShort.gameObject.SetActive(false);
        }

        if (focalObjectDef!=null) 
        {
            DrawnObject.CreateIcon_ForNGUI(focalObjectDef.Prefab, modal.m_drawnFocalObject, false);
            modal.m_spinningRays.SetActive(showSpinningRaysForFocalObject);

            var gameObjectAnimComp = modal.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();

            if (gameObjectAnimComp != null && focalObjectDef is BeingDefinition) gameObjectAnimComp.enabled = false;
        }
        else 
        {
            // Without a focal object, both the icon and the rays are switched off, because this
            // prefab includes them by default.
            modal.m_drawnFocalObject.gameObject.SetActive(false);
            modal.m_spinningRays.SetActive(false);
        }

        modal.m_button.text = redButtonText;
        modal.m_buttonRedPressedCallback = redButtonCallback;
        modal.m_modalClosedCallback = modalClosedCallback;

        modal.m_buttonActionLabel_Green.text = actionButtonText;
        modal.m_buttonPressed = actionButtonPressedCallback;
        modal.m_obscureScreen = obscureScreen;
        // Start reads this flag later to decide whether tapping outside closes the dialog.
        modal.m_closeWithExternalTap = closeWithExternalTap;


        modal.m_uiTransitioner.Show();
            
        return clone;
    }
}
