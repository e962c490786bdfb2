using UnityEngine;

/*	This object lives in the world, its purpose in life is to init an enemy
 *		and watch for when its ok to spawn it.
 * 
 *	It currently disappears when it spawns.
 */
public class EnemySpawnNexus : MonoBehaviour
{
	string		m_enemyPrefabName;
	DrawnObject	m_owner;
	bool		m_spawned;
	/// <summary>
	/// Each nexus waits a random 2 to 4 seconds, and the delay is not saved.
	/// </summary>
	Timer		m_spawnDelay	= new Timer(Globals.Random(2.0f,4.0f));

	public void InitZomblinType_NoPositionChange (string enemyPrefabToSpawn)
	{
		UniversalInit();

		m_enemyPrefabName	= enemyPrefabToSpawn;
	}

	private void UniversalInit()
	{
		m_owner				= GetComponent<DrawnObject>();
	}
	
	void Update()
	{
		// be gone!
		if( m_spawned )
			return;
		
		// wait till spawn delay is over to spawn
		if( Game.IsSimulationPaused() )
			return;
		
		// The delay only counts down while the simulation runs.
		m_spawnDelay.Update(Time.deltaTime);
		
		if( m_spawnDelay.Going )
			return;
		
		// spawn the enemy
		SpawnEnemy();
		
		// don't spawn again
		m_spawned	= true;
	}
	
	public void SpawnEnemy()
	{
		DrawnObject obj	= DrawnObject.Create(PrefabDB.GetPrefab(m_enemyPrefabName));
		// The enemy spawns at this nexus's root position.
		obj.SetRootPosition(m_owner.Root.transform.position);		// spawn over top self
		obj.AsEnemy.SpawnInit();

		Singleton<AudioManager>.Instance.PlayAt_ItemLevelBased(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyAppear, BundlePlayTypeID.BasedOnItemLevel, gameObject, obj.Definition.ItemLevel);
		// A 25% chance of an extra laugh sound.
		if(Globals.Chance(0.25f))
			Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_EnemyLaugh,BundlePlayTypeID.Random, gameObject);
	
		ObjectAnim.PlayNewEnemyAppear(obj);
	}
	
	public SaveData_EnemyNexus GetSaveDataObject()
	{
		SaveData_EnemyNexus saveData	= new SaveData_EnemyNexus();
		saveData.m_enemyPrefabName		= m_enemyPrefabName;
		saveData.m_spawned				= m_spawned;
		return saveData;
	}
	
	/// <summary>
	/// Init runs after the saved fields are set; a saved m_spawned of true stops it spawning again.
	/// </summary>
	public void InitFromSaveData (SaveData_EnemyNexus data)
	{
		m_enemyPrefabName	= data.m_enemyPrefabName;
		m_spawned			= data.m_spawned;

		UniversalInit();
	}
}
