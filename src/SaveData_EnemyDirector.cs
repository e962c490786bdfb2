/*
 * Holds the enemy director's spawn and onslaught state for saving. Write emits the format, the two
 * state enums as their names, the interval and counters, then the nested range and three timers,
 * which write themselves. Read consumes the same items in the same order when the format is 1 or
 * higher and reads nothing more for a lower format.
 */
using UnityEngine;

public class SaveData_EnemyDirector {
	public const int Format = 1;
	
	public EnemyDirectorSpawnStateID m_spawnState;
	public OnslaughtStateID m_onslaughtState;
	
	public float m_normalSpawnIntervalSeconds;

	public int m_numToSpawnThisInterval;
	public int m_totalSpawned_Normal;
	
	public int m_numSpawned_thisOnslaught;
	public int m_numSpawnedThisInterval;
	public int m_onslaughtWave;
	public int m_numToSpawnThisOnslaught;
	
	public SaveData_RangeF m_onslaughtTimeRange;
	
	public SaveData_Timer m_spawnTimer;
	public SaveData_Timer m_onslaughtTimer;
	public SaveData_Timer m_onslaughtRapidSpawnTimer;
	
	public int m_initialSpawnPointItemLevelTotal;
	
	public SaveData_EnemyDirector() { }
	
	public SaveData_EnemyDirector(GGBinaryReader r) { Read(r); }
	
	public void Write(GGBinaryWriter w) {
		w.Write(Format);
		
		// Enums are saved by name and turned back with Globals.GetEnumValue in Read, so loading
		// relies on the saved names still matching enum members.
		w.Write(m_spawnState.ToString());
		w.Write(m_onslaughtState.ToString());
		
		w.Write(m_normalSpawnIntervalSeconds);
	
		w.Write(m_numToSpawnThisInterval);
		w.Write(m_totalSpawned_Normal);
		
		w.Write(m_numSpawned_thisOnslaught);
		w.Write(m_numSpawnedThisInterval);
		w.Write(m_onslaughtWave);
		w.Write(m_numToSpawnThisOnslaught);
		
		// The range and all three timers must be non-null here; each writes its own data in place,
		// matching the constructors Read uses.
		m_onslaughtTimeRange.Write(w);
		m_spawnTimer.Write(w);
		m_onslaughtTimer.Write(w);
		m_onslaughtRapidSpawnTimer.Write(w);
		
		w.Write(m_initialSpawnPointItemLevelTotal);
	}
	
	
	public void Read(GGBinaryReader r) {
		int format = r.Read<System.Int32>();
		string enumString = string.Empty;

		if(format >= 1) {
			enumString = r.Read<System.String>();
			m_spawnState = Globals.GetEnumValue<EnemyDirectorSpawnStateID>(enumString);
			enumString = r.Read<System.String>();
			m_onslaughtState = Globals.GetEnumValue<OnslaughtStateID>(enumString);
			
			// 间隔多长时间生成怪物
			m_normalSpawnIntervalSeconds = r.Read<System.Single>();
			
			// 每次多生成几个怪物
			m_numToSpawnThisInterval = r.Read<System.Int32>();
			m_totalSpawned_Normal = r.Read<System.Int32>();
			
			m_numSpawned_thisOnslaught = r.Read<System.Int32>();
			m_numSpawnedThisInterval = r.Read<System.Int32>();
			m_onslaughtWave = r.Read<System.Int32>();
			m_numToSpawnThisOnslaught = r.Read<System.Int32>();
			
			// Each constructor reads its own portion of the stream, so their order here must match
			// Write.
			m_onslaughtTimeRange = new SaveData_RangeF(r);
			
			// 怪物生成倒计时
			m_spawnTimer = new SaveData_Timer(r);
			m_onslaughtTimer = new SaveData_Timer(r);
			m_onslaughtRapidSpawnTimer = new SaveData_Timer(r);
			
			m_initialSpawnPointItemLevelTotal = r.Read<System.Int32>();

		
		}
		
	}

} // class SaveData_EnemyDirector
