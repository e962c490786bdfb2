using System;

using UnityEngine;

using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
/// <summary>
/// Save structure for a single chest.
/// </summary>
public class SaveData_VictoryChest
{
	/// <summary>
	/// The format. Update this number if you need to restructure the savegame data format.
	/// </summary>
	public const int Format = 1;

	public string m_chestPrefabName;
	public long m_timeUnlockStarted;
	public bool m_hasStartedUnlocking;

	public SaveData_VictoryChest()
	{
	}

	public SaveData_VictoryChest(
		GGBinaryReader r
	)
	{
		this.Read(
			r: r
		);
	}

	public void Write(
		GGBinaryWriter w
	)
	{
		// The format number goes first so Read can branch on it; the field order below must match
		// Read exactly.
		w.Write( Format );
		w.Write( m_chestPrefabName );
		w.Write( m_timeUnlockStarted );
		w.Write( m_hasStartedUnlocking );
	}

	public void Read(
		GGBinaryReader r
	)
	{
		int fmt = r.Read<int>();
		// A format below 1 leaves every field at its default, so the chest stays as constructed.
		if ( fmt >= 1 )
		{
			m_chestPrefabName = r.Read<string>();
			m_timeUnlockStarted = r.Read<long>();
			m_hasStartedUnlocking = r.Read<bool>();
		}
	}

	public VictoryChestVO ToVictoryChestVO()
	{
		VictoryChestVO vo = new VictoryChestVO();
		vo.m_chestPrefabName = m_chestPrefabName;
		// The stored long is a UTC file time, as the daily chest timer's: read back as local time.
		vo.m_timeUnlockStarted = DateTime.FromFileTime( m_timeUnlockStarted );
		vo.m_hasStartedUnlocking = m_hasStartedUnlocking;
		return vo;
	}
}
