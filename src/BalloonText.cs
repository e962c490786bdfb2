using UnityEngine;

/// <summary>
/// A short message that pops up at a point of the play field and floats away, drawn with one
/// floating-text prefab.
/// </summary>
public class BalloonText
{
	const float k_riseDistance = 0.5f;
	const float k_z = -1f;

	string m_prefabName;

	public BalloonText( string prefabName )
	{
		m_prefabName = prefabName;
	}

	public void ShowTextAtLocation( string text, float x, float y )
	{
		GameObject prefab = PrefabDB.GetPrefab( m_prefabName );
		if( prefab == null )
		{
			GuiManager.ErrorMessage( "No balloon text prefab " + m_prefabName + " to show: " + text );
			return;
		}

		FloatingText.Create( text, TextTypeID.Text, prefab, new Vector3( x, y, k_z ), k_riseDistance, 0f, 0f, 1f );
	}
}
