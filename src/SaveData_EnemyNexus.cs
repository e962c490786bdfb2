/// <summary>
/// Versioned binary save record for an enemy nexus's prefab name and spawned flag. Read expects
/// Write's order and leaves both fields at their defaults for a version below 1.
/// </summary>
public class SaveData_EnemyNexus
{
	public const int Format = 1;

	public string		m_enemyPrefabName;
	public bool			m_spawned;

	public SaveData_EnemyNexus(){}

	public SaveData_EnemyNexus(GGBinaryReader r)
	{
		Read(r);
	}

	public void Write( GGBinaryWriter w )
	{
		w.Write(Format);
		w.Write(m_enemyPrefabName);
		w.Write(m_spawned);
	}

	public void Read( GGBinaryReader r )
	{
		int version = r.Read<int>();

		if( version >= 1 ) {
			m_enemyPrefabName		= r.Read<string>();
			m_spawned				= r.Read<bool>();
		}
	}
}
