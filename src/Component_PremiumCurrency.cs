using UnityEngine;

/// <summary>
/// On a collectable that flies to the gem bar when tapped: when it reaches the bar, the player is
/// credited the object's strength in gems.
/// </summary>
public class Component_PremiumCurrency : MonoBehaviour
{
	public void Event_PremiumCurrencyHitUI()
	{
		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null )
			return;

		Currencies.Credit( CurrencyID.Premium, (int)owner.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, owner );
	}
}
