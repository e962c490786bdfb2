using UnityEngine;

/// <summary>
/// On a collectable that flies to the stone bar when tapped: when it reaches the bar, the player is
/// credited the object's strength in stone.
/// </summary>
public class Component_Stone : MonoBehaviour
{
	public void Event_StoneHitUI()
	{
		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null )
			return;

		Currencies.Credit( CurrencyID.Stone, (int)owner.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, owner );
	}
}
