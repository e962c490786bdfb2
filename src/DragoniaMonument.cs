using UnityEngine;

/// <summary>
/// A monument in a camp. Tapping it makes it swell and shows what it is in a dialog, with its
/// picture.
/// </summary>
public class DragoniaMonument : MonoBehaviour
{
	public void Tapped()
	{
		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null )
			return;

		Tween.PunchScale( owner, "MonumentTapped", 0.6f, Mathf.Abs( owner.m_restingScale.x ) * 0.15f );
		GuiManager.ShowModal_1Button( owner.Definition.Name, owner.Definition.DescriptionShort_Base, I2.Loc.ScriptLocalization.Script.Button_Okay,
		                              true, owner.Definition.PrefabName, true, null );
	}
}
