/*
 * Stores confirm and cancel callbacks passed to Init and invokes the matching one on each click; a
 * callback left null makes its click do nothing.
 */
using System;
using UnityEngine;

public class Component_NGUI_GenericPopup : MonoBehaviour
{
    private Action onConfirm;
    private Action onCancel;

    public void Init(Action onConfirm, Action onCancel)
    {
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;
    }

    public void OnConfirmClicked()
    {
        if (this.onConfirm != null)
            this.onConfirm();
    }

    public void OnCancelClicked()
    {
        if (this.onCancel != null)
            this.onCancel();
    }
}
