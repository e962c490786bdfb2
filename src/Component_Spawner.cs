/*
 * Drives timed spawning for one DrawnObject. Init takes the owner and its spawn definition, and
 * Start draws the first countdown and may attach a progress meter. Update counts the timer down
 * while the game runs and the owner can spawn. Each expiry rolls a number of loot drops near the
 * owner, plays effects, spends a charge when needed and draws a new countdown.
 */
using UnityEngine;


public class Component_Spawner : MonoBehaviour
{
	public SpawnBehaviorDefinition m_spawnDef;
	DrawnObject m_drawnObject;
	float m_timeToNextSpawn;
	float m_initialTimeToNextSpawn;

	/// <summary>
	/// Must run before Start and Update, which read m_drawnObject, and this is the only place it is
	/// set.
	/// </summary>
	public void Init(DrawnObject drawnObject)
	{
		m_drawnObject = drawnObject;
		m_spawnDef = drawnObject.Definition.SpawnDefinition;
	}
	void Start()
	{
		ResetSpawnTimer();
		TryAddProgressMeter();
	}
	void ResetSpawnTimer()
	{
		m_timeToNextSpawn		= m_spawnDef.SpawnPulseSecondsRange.Random();
		m_initialTimeToNextSpawn = m_timeToNextSpawn;
	}
	void TryAddProgressMeter()
	{
		if (!Game.InLevelOrHome) return;
		if (m_spawnDef.ShowProgressBar)
			if (m_drawnObject.HasProgressMeter)
				GuiManager.ErrorMessage("Trying to attach a Spawner Progress Meter to an object that already has a progress meter.");
			else
				m_drawnObject.AttachProgressBar("NGUI_InWorld_ProgressMeter_Emit", Event_UpdateSpawnProgressMeter, false, 0, null);
	}
	public void Event_UpdateSpawnProgressMeter(UISlider slider, UILabel label)
	{
		// Fraction of the countdown already elapsed, e.g. a 10 second wait with 4 seconds left
		// gives 0.6.
		slider.value = (m_initialTimeToNextSpawn - m_timeToNextSpawn) / m_initialTimeToNextSpawn;
	}
	void Update()
	{
		if (Game.IsSimulationPaused() || !Game.InLevelOrHome) return;
		if (Game.InAnEventArea_Type2_ScorePuzzle) return;
		if( ! m_spawnDef.HasInfiniteSpawns && m_drawnObject.m_spawnChargesLeft <= 0 )
		{
			// Disabling stops Unity from calling Update, so spawning from this component stops
			// until something enables it again.
			enabled = false;
			return;
		}
		if (!m_drawnObject.CanSpawnObjectsRightNow()) return;
		
		m_timeToNextSpawn -= Time.deltaTime;
		if (m_timeToNextSpawn <= 0)
			TrySpawn();
	}
	void TrySpawn()
	{
		int spawnCount = m_spawnDef.SpawnCountPerPulse.Random();
		bool didSpawn = false;
		for (int i = 0; i < spawnCount; i++ )
		{
			// didSpawn keeps only the last attempt's result, so a pulse of three whose second drop
			// fails plays no animation and uses no charge.
			didSpawn = SpawnSomething();
			if (!didSpawn) break;
		}

		// It's possible that spawn failed.
		if (didSpawn)
		{
			ObjectAnim.PlaySpawnedSomething(m_drawnObject);
			if( ! m_spawnDef.HasInfiniteSpawns )
				m_drawnObject.m_spawnChargesLeft--;
		}
		// The timer resets whether or not anything spawned, so a failed pulse waits a full new
		// interval.
		ResetSpawnTimer();
	}

	bool SpawnSomething()
	{
		DrawnObject droppedObject = m_spawnDef.SpawnNearby_LootTable.TryDropWithinRadius(m_drawnObject, m_spawnDef.SpawnRadius, !m_spawnDef.SuppressSpawnSwoop);

		if( droppedObject != null )
		{
			if( m_spawnDef.SFX_SpawnItem != null )
				Singleton<AudioManager>.Instance.PlayAt( m_spawnDef.SFX_SpawnItem, droppedObject.gameObject );
			else
				Singleton<AudioManager>.Instance.PlayAt( Singleton<AudioManager>.Instance.SFX_ObjectGrowsOrMiscAppears, droppedObject.gameObject );
		}
		return droppedObject != null;
	}
}
