using UnityEngine;

/// <summary>
/// One star slot under a world-map location: an empty star, and the filled star drawn over it once
/// that star of the level has been earned.
/// </summary>
public class Component_MapStarPair : MonoBehaviour
{
	public GameObject Star_Unfilled;
	public GameObject Star_Filled;

	public void SetStarFill( bool filled )
	{
		if( Star_Filled != null )
			Star_Filled.SetActive( filled );
		if( Star_Unfilled != null )
			Star_Unfilled.SetActive( true );
	}
}
