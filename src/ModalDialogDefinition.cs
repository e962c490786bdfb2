/*
 * Describes a modal dialog before it is shown. The static GetNew_ methods fill a fresh instance
 * with a type, texts, callbacks and an optional focal object. ShowModal later hands those fields
 * to the NGUI modal component that matches the type. The purchase builders return a one-button
 * child-mode notice instead of a confirmation when Game.ChildModeOn blocks the purchase.
 */
using System;
using UnityEngine;
using I2.Loc;

public class ModalDialogDefinition
{
    /// <summary>
    /// This default type is what a definition keeps when it is built through the empty constructor
    /// rather than a GetNew_ method.
    /// </summary>
    private ModalDialogTypeID m_type = ModalDialogTypeID.Simple_1Button;

    private string m_header;
    private string m_body;
    private string m_button1;
    private string m_button2;

    /// <summary>
    /// Resolved from a prefab name by the GetNew_ methods. It stays null when the name passed in is
    /// string.Empty.
    /// </summary>
    private MatchObjectDefinition m_focalObjDef = null;
    private bool m_showRaysForFocalObj = false;

    /// <summary>
    /// m_currencyType and m_cost feed only the PurchaseConfirmation component. The starter-pack
    /// type uses m_localizedCost, a ready-made string, instead.
    /// </summary>
    private CurrencyID m_currencyType;                          //Used for reward confirmation
    private int m_cost = 0;                                     //Used for reward confirmation
    private string m_localizedCost;                             //Used for localized cost confirmation
    private bool m_obscureScreen;

    /// <summary>
    /// The meaning of each callback depends on the type. For one-button dialogs m_callback1 is the
    /// button and m_callback2 the cancelled-out action. For two-button dialogs they are green and
    /// red. For purchases they are confirm and cancel.
    /// </summary>
    private Action m_callback1 = null;
    private Action m_callback2 = null;
    private Action m_closedCallback = null;

    /// <summary>
    /// Only the full two-button builders change this, and ShowModal passes it only to the
    /// two-button component, so other types ignore it.
    /// </summary>
    private bool m_closeWithExternalTap = true;

    public ModalDialogDefinition() { }

    //IMPORTANT: This method currently ALWAYS uses Okay for the button - If you want any custom button text, use more of the methods
    public static ModalDialogDefinition GetNew_Simple1Button(string headerText, string bodyText)
    {
        // Fixes obscureScreen to true, with no focal object and no callbacks of any kind.
        return GetNew_Simple1Button(headerText, bodyText, I2.Loc.ScriptLocalization.Script.Button_Okay, true, null);
    }

    //This is a very basic Close button popup. Only the ok/close button will close this modal popup
    public static ModalDialogDefinition GetNew_Simple1Button(string headerText, string bodyText, string closeButtonText, bool obscureScreen, Action modalClosedCallback)
    {
        // An empty prefab name means no focal object and no spinning rays beyond the flag passed
        // on.
        return GetNew_Simple1Button(headerText, bodyText, closeButtonText, obscureScreen, string.Empty, false, modalClosedCallback);
    }

    /// <summary>
    /// Every one-button builder ends here. A focal prefab name other than string.Empty must be a
    /// key in MatchObjectDefinition.Definitions.
    /// </summary>
    public static ModalDialogDefinition GetNew_Simple1Button(string headerText, string bodyText, string closeButtonText, bool obscureScreen, string focalObjectPrefabName, bool showSpinningRaysForFocalObject, Action modalClosedCallback, Action button1Callback = null, Action cancelledOutCallback = null)
    {
        ModalDialogDefinition newDef = new ModalDialogDefinition();

        //Fill out our values
        newDef.m_type = ModalDialogTypeID.Simple_1Button;
        newDef.m_header = headerText;
        newDef.m_body = bodyText;
        newDef.m_button1 = closeButtonText;
        newDef.m_obscureScreen = obscureScreen;
        newDef.m_showRaysForFocalObj = showSpinningRaysForFocalObject;
        newDef.m_callback1 = button1Callback;
        newDef.m_callback2 = cancelledOutCallback;
        newDef.m_closedCallback = modalClosedCallback;

        //Now, if we have a focal object, load it up for the dialog prefab
        if (focalObjectPrefabName != string.Empty)
            newDef.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];

        //return
        return newDef;
    }

    //This is a very basic 'Action vs Close' popup. Close will only close, Action will close and perform an action
    public static ModalDialogDefinition GetNew_Simple2Button(string headerText, string bodyText, string actionButtonText, bool obscureScreen, Action actionButtonCallback)
    {
        ModalDialogDefinition newDef = new ModalDialogDefinition();

        //Fill out our values
        newDef.m_type = ModalDialogTypeID.Simple_2Button;
        newDef.m_header = headerText;
        newDef.m_body = bodyText;
        newDef.m_button1 = actionButtonText;
        // The second button's text is always the localized Cancel, and m_callback2 and
        // m_closedCallback stay null, so Cancel only closes. m_closeWithExternalTap keeps its
        // default of true.
        newDef.m_button2 = I2.Loc.ScriptLocalization.Script.Button_Cancel;
        newDef.m_obscureScreen = obscureScreen;
        newDef.m_callback1 = actionButtonCallback;

        return newDef;
    }

    //This popup type allows you more customization with both button text strings, as well as their actions
    public static ModalDialogDefinition GetNew_Simple2Button(string headerText, string bodyText, string greenButtonText, string redButtonText, Action greenButtonCallback, Action redButtonCallback, Action closedCallback, bool closeWithExternalTap, bool obscureScreen)
    {
        // Unlike the overload above, both button texts, all three callbacks and the external-tap
        // flag come from the caller.
        ModalDialogDefinition newDef = new ModalDialogDefinition();

        //Fill out our values
        newDef.m_type = ModalDialogTypeID.Simple_2Button;
        newDef.m_header = headerText;
        newDef.m_body = bodyText;
        newDef.m_button1 = greenButtonText;
        newDef.m_button2 = redButtonText;
        newDef.m_obscureScreen = obscureScreen;
        newDef.m_closeWithExternalTap = closeWithExternalTap;
        newDef.m_callback1 = greenButtonCallback;
        newDef.m_callback2 = redButtonCallback;
        newDef.m_closedCallback = closedCallback;

        return newDef;
    }

    /// <summary>
    /// Same as the overload above, plus an optional focal object with its rays flag. The two should
    /// be kept in step when fields are added.
    /// </summary>
    public static ModalDialogDefinition GetNew_Simple2Button(string headerText, string bodyText, string greenButtonText, string redButtonText, Action greenButtonCallback, Action redButtonCallback, Action closedCallback, bool closeWithExternalTap, bool obscureScreen, string focalObjectPrefabName, bool showSpinningRaysForFocalObject)
    {
        ModalDialogDefinition newDef = new ModalDialogDefinition();

        //Fill out our values
        newDef.m_type = ModalDialogTypeID.Simple_2Button;
        newDef.m_header = headerText;
        newDef.m_body = bodyText;
        newDef.m_button1 = greenButtonText;
        newDef.m_button2 = redButtonText;
        newDef.m_obscureScreen = obscureScreen;
        newDef.m_closeWithExternalTap = closeWithExternalTap;
        newDef.m_callback1 = greenButtonCallback;
        newDef.m_callback2 = redButtonCallback;
        newDef.m_closedCallback = closedCallback;
        newDef.m_showRaysForFocalObj = showSpinningRaysForFocalObject;

        //Now, if we have a focal object, load it up for the dialog prefab
        if (focalObjectPrefabName != string.Empty)
            newDef.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];

        return newDef;
    }

    public static ModalDialogDefinition GetNew_PurchaseConfirmation(string headerText, string bodyText, CurrencyID currencyType, int cost, bool obscureScreen, string focalObjectPrefabName, bool showSpinningRaysForFocalObject, Action event_playerConfimred, Action event_cancelled)
    {
        // Only Premium currency is blocked in child mode, and other currencies go on to the
        // confirmation. When blocked, the result is a plain Okay notice, so event_playerConfimred
        // and event_cancelled never run.
        if (currencyType == CurrencyID.Premium && Game.ChildModeOn)
            return GetNew_Simple1Button(I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title, I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
        else
        {
            ModalDialogDefinition newDef = new ModalDialogDefinition();

            //Fill out our values
            newDef.m_type = ModalDialogTypeID.PurchaseConfirmation;
            newDef.m_header = headerText;
            newDef.m_body = bodyText;
            newDef.m_obscureScreen = obscureScreen;
            newDef.m_callback1 = event_playerConfimred;
            newDef.m_callback2 = event_cancelled;
            newDef.m_currencyType = currencyType;
            newDef.m_cost = cost;
            newDef.m_showRaysForFocalObj = showSpinningRaysForFocalObject;

            //Now, if we have a focal object, load it up for the dialog prefab
            if (focalObjectPrefabName != string.Empty)
                newDef.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];

            return newDef;
        }
    }

    public static ModalDialogDefinition GetNew_StarterPackPurchaseConfirmation(string headerText, string bodyText, string localizedCost, bool obscureScreen, string focalObjectPrefabName, bool showSpinningRaysForFocalObject, Action event_playerConfirmed, Action event_playerCancelled)
    {
        // Child mode blocks the starter pack whatever the price, and the caller's callbacks are
        // dropped just as in the Premium case above.
        if (Game.ChildModeOn)
            return GetNew_Simple1Button(I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title, I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
        else
        {
            ModalDialogDefinition newDef = new ModalDialogDefinition();

            //Fill out our values
            newDef.m_type = ModalDialogTypeID.StarterPackPurchaseConfirmation;
            newDef.m_header = headerText;
            newDef.m_body = bodyText;
            newDef.m_obscureScreen = obscureScreen;
            newDef.m_callback1 = event_playerConfirmed;
            newDef.m_callback2 = event_playerCancelled;
            // The price arrives preformatted in localizedCost, so no currency is set and m_cost
            // stays 0.
            newDef.m_currencyType = CurrencyID.NONE;
            newDef.m_localizedCost = localizedCost;
            newDef.m_showRaysForFocalObj = showSpinningRaysForFocalObject;

            //Now, if we have a focal object, load it up for the dialog prefab
            if (focalObjectPrefabName != string.Empty)
                newDef.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];

            return newDef;
        }
    }
    #region Modal Definition Instantiation

    /// <summary>
    /// Returns whatever GameObject the matching component's ShowNewModal returns. An unknown type
    /// logs an error and returns null, so a new ModalDialogTypeID needs a branch here.
    /// </summary>
    public GameObject ShowModal()
    {
        if (m_type == ModalDialogTypeID.Simple_1Button)
        {
            // The argument order differs between components. Here m_closedCallback comes before
            // m_callback1 and m_callback2, while the two-button call passes it after them.
            return Component_NGUI_ModalDialog1ButtonPlain.ShowNewModal(m_header, m_body, m_button1, m_obscureScreen, m_focalObjDef, m_showRaysForFocalObj, m_closedCallback, m_callback1, m_callback2);
        }
        else if (m_type == ModalDialogTypeID.Simple_2Button)
        {
            return Component_NGUI_ModalDialog2ButtonPlain.ShowNewModal(m_header, m_body, m_button1, m_button2, m_obscureScreen, m_callback1, m_callback2, m_closedCallback, m_closeWithExternalTap, m_focalObjDef, m_showRaysForFocalObj);
        }
        else if (m_type == ModalDialogTypeID.PurchaseConfirmation)
        {
            return Component_NGUI_ModalConfirmPurchase.ShowNewModal(m_header, m_body, m_currencyType, m_cost, m_obscureScreen, m_focalObjDef, m_showRaysForFocalObj, m_callback1, m_callback2);
        }
        else if (m_type == ModalDialogTypeID.StarterPackPurchaseConfirmation)
        {
            return Component_NGUI_ModalConfirmStarterPackPurchase.ShowNewModal(m_header, m_body, m_localizedCost, m_obscureScreen, m_focalObjDef, m_showRaysForFocalObj, m_callback1, m_callback2);
        }
        else
            GuiManager.ErrorMessage("Unhandled Modal Definition Type: " + m_type);

        return null;
    }
    #endregion // Modal Definition Instantiation
}
