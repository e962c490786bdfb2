using UnityEngine;

/// <summary>
/// On a collectable that flies to the energy bar when tapped: when it reaches the bar, the player is
/// credited the object's strength in energy.
/// </summary>
public class Component_Energy : MonoBehaviour
{
	public void Event_EnergyHitUI()
	{
		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null )
			return;

		Currencies.Credit( CurrencyID.Energy, (int)owner.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, owner );
	}
}
