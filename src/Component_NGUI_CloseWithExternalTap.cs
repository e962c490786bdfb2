using System;
using UnityEngine;

/// <summary>
/// Closes its popup on an Android back or ESC press, on a tap that hits nothing, or on a tap
/// outside its own children. Taps on a modal object, or on a direct child of one, are ignored.
/// </summary>
public class Component_NGUI_CloseWithExternalTap : MonoBehaviour
    {
    private Component_NGUI_UITransition m_uiTransition;

    /// <summary>
    /// When the object is told to close naturally, this event will be called.
    /// </summary>
    public Action Event_ToCallWhenHideIsActivated;
    /// <summary>
    /// Delay to start allowing clicks.
    /// </summary>
    private Timer m_delayTimer  = new Timer(0.2f);

    private void OnEnable()
        {
        // Counts open back-button handlers. OnDisable decrements the count, and the guard keeps it
        // from going below zero.
        Game.NumAndroidBackButtonHandlersShowing++;
        // Restarts the 0.2 s delay on every open, so input is ignored right after the popup
        // appears.
        m_delayTimer.Reset();
        m_uiTransition  = GetComponent<Component_NGUI_UITransition>();
        }

    private void OnDisable()
        {
        if (Game.NumAndroidBackButtonHandlersShowing > 0) Game.NumAndroidBackButtonHandlersShowing--;
        }

      private void Update()
        {
        // While the delay runs, no input is read. The frame in which it finishes also returns
        // early.
        if (m_delayTimer.Going) { m_delayTimer.Update(Time.deltaTime); return; }

        if (Game.AndroidBackButtonOrESCPressed())
            {
            // Clears the simulated back press once this handler has used it.
            ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
            Hide();
            return;
            }

        if (!InputManager.InputJustPressed(KeyInputID.MainAction)) return;

        // If it didn't hit anything, close the window.
        if (InputManager.NGUI_TouchedObject == null)
            {
           Hide();
           return;
           }

        // Taps on this object's own children are left to those children.
        GameObject touched  = InputManager.NGUI_TouchedObject;

        // Only hits outside of the child objects are handled here.
        if (!touched.transform.IsChildOf(this.transform))
            {
            // First, if the touched object is modal, ignore the message.
            //      This is because objects typically will have a close region which itself should ignore the message and pass the close command to this object.
            // Second, if the parent of the touched object is modal, ignore the message as well.
            if ((touched.GetComponent<Component_NGUI_IsModal>() != null) ||
                ((touched.transform.parent != null) && 
                 (touched.transform.parent.gameObject.GetComponent<Component_NGUI_IsModal>() != null)
                 ))
                return;

            else
                {       // We got an input that was elsewhere, so close this window.
                Hide();
                return;
                }
            }
        }

    private void Hide()
        {
        // The callback runs before the hide starts.
        if (Event_ToCallWhenHideIsActivated != null) Event_ToCallWhenHideIsActivated();

        // Without a transition the object is deactivated at once. This runs OnDisable and lowers
        // the handler count.
        if (m_uiTransition != null) m_uiTransition.Hide();
        else                        this.gameObject.SetActive(false);
        }
    }
