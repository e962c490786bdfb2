using UnityEngine;

/// <summary>
/// On a points pickup that flies to the score when tapped: when it arrives, the level's score
/// rises by the object's strength, counted as bonus points.
/// </summary>
public class Component_PointsObject : MonoBehaviour
{
	public void Event_PointsHitUI()
	{
		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null || Game.Instance.CurrentLevel == null )
			return;

		Game.Instance.CurrentLevel.UpdatePointsCount( (int)owner.Strength, true );
	}
}
