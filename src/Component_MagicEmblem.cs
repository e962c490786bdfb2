using UnityEngine;

/// <summary>
/// On a collectable that flies to the coin bar when tapped: when it reaches the bar, the player is
/// credited the object's strength in coins.
/// </summary>
public class Component_MagicEmblem : MonoBehaviour
{
	public void Event_EmblemHitUI()
	{
		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null )
			return;

		Currencies.Credit( CurrencyID.Emblems, (int)owner.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, owner );
	}
}
