using UnityEngine;

/// <summary>
/// A nest that holds eggs: one egg picture per tap it has left, so each tap that hatches or drops an
/// egg takes one away, and the emptied nest gives a shake.
/// </summary>
public class Component_Nest : MonoBehaviour
{
	/// <summary>
	/// The egg pictures in the nest, in the order they are taken out (last first).
	/// </summary>
	public GameObject[] EggVisuals;

	public void Tapped( int tapsLeft )
	{
		if( EggVisuals != null )
			for( int i = 0; i < EggVisuals.Length; i++ )
				if( EggVisuals[i] != null )
					EggVisuals[i].SetActive( i < tapsLeft );

		DrawnObject owner = GetComponent<DrawnObject>();
		if( owner == null )
			return;

		if( tapsLeft <= 0 )
			Tween.PunchScale( owner, "NestEmptied", 0.6f, Mathf.Abs( owner.m_restingScale.x ) * 0.2f );
		else
			ObjectAnim.PlayTapBehaviorJitter( owner );
	}
}
