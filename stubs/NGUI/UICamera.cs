// Stand-in for NGUI's UICamera, as far as its event sending goes. There are no touches on widgets
// here, so the host (or a test) clicks an object through UICamera.Click: like NGUI it sends the
// "OnClick" message to the object's MonoBehaviours (UIButton runs its onClick list there; a script's
// own OnClick() runs too). As in NGUI, where a disabled button's collider takes no touch, an
// inactive object or one whose UIButton is not isEnabled gets no click. hoveredObject is the
// object last touched.
using UnityEngine;

public static class UICamera
{
	/// <summary>The object the last touch went to.</summary>
	public static GameObject hoveredObject;

	/// <summary>Clicks the object. Returns false when it takes no click (inactive, or a disabled button).</summary>
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		foreach (UIButton button in go.GetComponents<UIButton>())
			if (!button.isEnabled) return false;
		hoveredObject = go;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
