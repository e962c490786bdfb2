using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On an object that heals the dead land around it: when tapped, and whenever a cell next to it
/// comes back to life, it sends a pulse of healing of its strength into each dead cell around its
/// own. A pulse that revives a neighbour can set off further healers in a chain.
/// </summary>
public class Component_NeighborHealer : MonoBehaviour
{
	DrawnObject m_owner;
	bool m_pulsing;

	void Awake()
	{
		m_owner = GetComponent<DrawnObject>();
	}

	public void Tapped()
	{
		Pulse();
	}

	public void NeighborWasHealed()
	{
		Pulse();
	}

	void Pulse()
	{
		// A pulse that revives a neighbour calls back here; that call is the same pulse.
		if( m_pulsing || m_owner == null || m_owner.Dead || !Singleton<Board>.Exists )
			return;

		Board board = Singleton<Board>.Instance;
		Cell center = board.GetCell( m_owner.X, m_owner.Y );
		if( center == null )
			return;

		m_pulsing = true;

		Globals.CreateFromPrefabAt( PrefabDB.kPrefabName_Particles_NeighborHealBurst, m_owner.DrawnObjectPosition );
		float strength = ( m_owner.Strength > 0f ) ? m_owner.Strength : 1f;

		List<Cell> ring = board.GetCellRing( center, 1 );
		foreach( Cell cell in ring )
			if( cell != null && cell.DeathComponent != null )
				cell.DeathComponent.HitByLifeParticle( strength, m_owner.Definition.ItemLevel );

		m_pulsing = false;
	}
}
