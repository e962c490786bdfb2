/*
 * Styles a shop tab. Selection shows or hides the selected sprite and the arrow together, and
 * disabling hides the icon and shows the optional locked container.
 */
using UnityEngine;

public class Component_NGUI_UberShop_Tab : MonoBehaviour {

	public UISprite SelectedSprite;
	public UISprite Arrow;

	public GameObject LockedContainer;
	public GameObject Icon;


	public Component_NGUI_UberShop_Tab () {}

	public void SetSelected (bool isSelected) {
		SelectedSprite.gameObject.SetActive(isSelected);
		Arrow.gameObject.SetActive(isSelected);
	}

	public void SetIsDisabled (bool isDisabled) {
		if (LockedContainer != null) LockedContainer.SetActive(isDisabled);
		Icon.SetActive(!isDisabled);
	}

}
