/*
 * Self-destroying confirm button: a click calls ConfirmedTap on forObject, while a tap outside
 * destroys it through the external-tap callback, cleared on destroy.
 */
using UnityEngine;

public class Component_ConfirmButton : MonoBehaviour
{
    public DrawnObject forObject;

    private void Awake()
    {
        GetComponent<Component_NGUI_CloseWithExternalTap>().Event_ToCallWhenHideIsActivated = OnHide;
    }

    private void OnDestroy()
    {
        GetComponent<Component_NGUI_CloseWithExternalTap>().Event_ToCallWhenHideIsActivated = null;
    }

    public void Clicked()
    {
        forObject.ConfirmedTap();
        Destroy(gameObject);
    }

    private void OnHide() { Destroy(gameObject); }
}
