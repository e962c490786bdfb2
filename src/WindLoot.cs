/*
 * Spawns waves of wind-carried loot, with speeds, counts and delays drawn from ranges in a
 * spreadsheet row. Update alternates between two phases: a spawn phase that drops one item each
 * time the spawn timer finishes, and a wave-delay phase that draws a fresh count when the wave
 * timer ends. InitForNewLevel must run before Update because it creates both timers. At home with
 * all monsters asleep, the wave delay is replaced by a draw from 6 to 120 seconds.
 */
using UnityEngine;

public class WindLoot {
	private LootTable m_loot;
	private RangeF m_speed_Range;
	private RangeF m_secondDelayBetweenSpawns_Range;
	private RangeI m_countPerWave_Range;
	private RangeF m_secondDelayBetweenWaves_Range;
	private const int s_atCampAllAsleepSpawnCountMultiplier = 1;
	private static RangeF s_campAllAsleepWaveTimerRange = new RangeF(6, 120);

	private int m_spawnsLeftThisWave;
	private Timer m_spawnTimer;
	private Timer m_waveTimer;
	private bool m_inWaveDelay;

	public WindLoot(ExcelRow row) {
		m_loot = LootTable.GetLoot_CreateIfNecessary((string)row["Wind Loot"]);
		m_speed_Range = (RangeF)row["Wind Loot Speed Range"];
		m_secondDelayBetweenSpawns_Range = (RangeF)row["Wind Loot Spawn Delay Range Seconds"];
		m_countPerWave_Range = (RangeI)row["Wind Loot Count per Wave Range"];
		m_secondDelayBetweenWaves_Range = (RangeF)row["Wind Loot Wave Delay Range Seconds"];
	}

	public void InitForNewLevel() {
		ResetSpawnCountForNewWave();
		m_spawnTimer = new Timer(m_secondDelayBetweenSpawns_Range);
		m_waveTimer = new Timer(m_secondDelayBetweenWaves_Range);
	}

	public void Update() {
		// Neither timer advances while the simulation is paused.
		if (Game.IsSimulationPaused()) return;
		
		if (m_inWaveDelay) {
			m_waveTimer.Update(Time.deltaTime);
			if (m_waveTimer.Done) {
				m_inWaveDelay = false;
				ResetSpawnCountForNewWave();
			}
		}
		else {
			m_spawnTimer.Update(Time.deltaTime);
			if (m_spawnTimer.Done) {
				SpawnAWindLootItem();
			}
		}
	}

	private void DecrementSpawnCount() {
		// The count drops before each spawn: in a wave of 3, the third spawn takes the count to 0
		// and starts the wave delay.
		m_spawnsLeftThisWave--;
		if (m_spawnsLeftThisWave > 0) {
			m_spawnTimer.Reset();
		}
		else {
			m_inWaveDelay = true;
			m_waveTimer.Reset();
			CheckForCampSnoozeTime();
		}
	}

	private void SpawnAWindLootItem() {
		DecrementSpawnCount();
		DrawnObject winnerOfRandomItemDrawing = m_loot.Drop();
		// The component is added first, then initialized with a speed drawn from the speed range.
		winnerOfRandomItemDrawing.gameObject.AddComponent<Component_WindCarried>();
		winnerOfRandomItemDrawing.GetComponent<Component_WindCarried>().Init(m_speed_Range.Random() );
	}

	private void CheckForCampSnoozeTime() {
		if (!Game.InAHomeArea) return;

		if (Monster.AllMonstersAlseep) {
			m_waveTimer.Set(s_campAllAsleepWaveTimerRange.Random());
		}
	}

	public void AllCampMonstersAsleep() {
		float newWaveTimerToUse = s_campAllAsleepWaveTimerRange.Random();

		// Only shortens a running wave delay. With 200 s left and a draw of 30, TimeTravelTo is
		// called with 30; a draw above the time left changes nothing.
		if(m_inWaveDelay && m_waveTimer.TimeLeft > newWaveTimerToUse) {
			m_waveTimer.TimeTravelTo(newWaveTimerToUse);
		}
	}

	private void ResetSpawnCountForNewWave() {
		m_spawnsLeftThisWave = m_countPerWave_Range.Random();
		if (Game.InAHomeArea && Monster.AllMonstersAlseep)  m_spawnsLeftThisWave = m_spawnsLeftThisWave;
	}
}
