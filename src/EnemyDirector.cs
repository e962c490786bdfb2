/*
 * Schedules enemy spawns for a level through two independent schedules. Normal spawns come in
 * timed bursts, limited by a concurrent-enemy cap and a scenario total. Optional onslaught waves
 * grow with each wave. Setup waits in Update until the level has loaded and a few frames have run,
 * then reads the scenario from level data and destroys the component if there is none. Each spawn
 * attempt succeeds with a chance that shrinks as the summed ItemLevel of the remaining caves
 * falls. Save and load copy every counter and timer; a loaded director skips the fresh setup of
 * that state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnemyDirector : Singleton<EnemyDirector>
{
	/// <summary>
	/// SpawnAnEnemy appends a random level and "_Root", so level 3 gives "Nexus_Zomblin3_Root".
	/// </summary>
	public const string k_NexusBaseName = "Nexus_Zomblin";

	/// <summary>
	/// Stays null until TrySetup succeeds, and SetupComplete uses it as the setup flag.
	/// </summary>
	private EnemyScenarioDefinition Scenario;

	/// <summary>
	/// Set by InitFromSaveData so that TrySetup only reloads Scenario and keeps the restored
	/// counters and timers.
	/// </summary>
	private bool m_loadedFromSave = false;
	
	
	private EnemyDirectorSpawnStateID	m_spawnState;
	private OnslaughtStateID			m_onslaughtState;

	/// <summary>
	/// Fixed denominator of the spawn-chance ratio, captured once at setup (or restored from a
	/// save).
	/// </summary>
	private int m_initialSpawnPointItemLevelTotal;

	private float m_normalSpawnIntervalSeconds;

	private int m_numToSpawnThisInterval;


	/// <summary>
	/// Counts only spawns whose chance roll passed, and is compared against TotalEnemiesAllowed.
	/// </summary>
	private int m_totalSpawned_Normal;

	/// <summary>
	/// Counts wave attempts, including failed chance rolls.
	/// </summary>
	private int m_numSpawned_thisOnslaught;

	
	/// <summary>
	/// Counts attempts in the current burst, including failed chance rolls.
	/// </summary>
	private int m_numSpawnedThisInterval;				
		
	Timer m_spawnTimer;
	int m_onslaughtWave;
	

	private int m_numToSpawnThisOnslaught;			

	Timer m_onslaughtTimer;
	RangeF m_onslaughtTimeRange;


	
	/// <summary>
	/// Sets the gap between single spawns within a normal burst.
	/// </summary>
	private Timer m_rapidSpawnTimer = new Timer(0.3f);
	private Timer m_onslaughtRapidSpawnTimer;
	


	private bool SetupComplete			=> Scenario != null;	
	
	private int m_firstFrameCount;




	/// <summary>
	/// Update calls this every frame until Scenario is set, so each early return just retries on
	/// the next frame.
	/// </summary>
	private void TrySetup()
	{
		if (Game.Instance.CurrentLevel == null || !Game.Instance.CurrentLevel.LoadComplete)
			return;

        if (!FirstFramesPassed())
            return;
			
		
		Scenario = Game.Instance.CurrentLevel.Data.EnemyScenario;
		if (Scenario == null)
		{
			Destroy(this);
			return;
		}

		if (m_loadedFromSave)
			return;




		m_initialSpawnPointItemLevelTotal = GetSpawnPointItemLevelTotalLeft();
		if (m_initialSpawnPointItemLevelTotal == 0)
			GuiManager.ErrorMessage("EnemyDirector exists for this level, but there are no Zomblin Caves.");

	
		if (Scenario.HasOnslaughts)
		{	
			m_onslaughtRapidSpawnTimer = new Timer();         

			// Scales the scenario's fractions by the level's good time target; fractions 0.2–0.4
			// with a 300 s target give gaps of 60–120 s.
			m_onslaughtTimeRange = new RangeF(Scenario.Onslaught_BetweenWaveTimeRange.Min * Game.Instance.CurrentLevel.Data.TimeTarget_Good, Scenario.Onslaught_BetweenWaveTimeRange.Max * Game.Instance.CurrentLevel.Data.TimeTarget_Good);

			m_onslaughtTimer = new Timer(m_onslaughtTimeRange);  
			
			// Starts wave 1 in the BetweenWaves state, so the first wave waits out a full gap.
			SetUpNextOnslaught();
		}

		// Creates m_spawnTimer, which UpdateNormalSpawns advances every frame once setup is
		// complete.
		Init_SetUpSpawnInterval();
	}


    /// <summary>
    /// The counter only rises on calls that reach this point, so it returns true from the sixth
    /// such call onward.
    /// </summary>
    private bool FirstFramesPassed()
    {
        m_firstFrameCount++;
        return m_firstFrameCount > 5; //4 FirstFrames to estimate medium unit level, then resolve all, then start at the 5th frame.
    }
	/// <summary>
	/// Sums ItemLevel over all ZomblinSpawner objects and returns 0 if the category or its list is
	/// absent.
	/// </summary>
	private int GetSpawnPointItemLevelTotalLeft()
	{
		if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.ZomblinSpawner))
			return 0;

		List<DrawnObject> zomblinCaves = DrawnObject.CategoryObjects[CategoryID.ZomblinSpawner];
		if (zomblinCaves == null)
			return 0;

		int totalLeft = 0;
		foreach (DrawnObject cave in zomblinCaves)
			totalLeft += cave.Definition.ItemLevel;

		return totalLeft;
	}





	/// <summary>
	/// Returns the fraction of cave item levels still standing. With an initial total of 10 and 4
	/// left, it returns 0.4. A zero on either side returns 0 and avoids dividing by zero.
	/// </summary>
	private float GetSpawnChanceModulator()
	{
		if (m_initialSpawnPointItemLevelTotal == 0 ||
		    GetSpawnPointItemLevelTotalLeft() == 0)
			return 0;

		return (float)GetSpawnPointItemLevelTotalLeft() / (float)m_initialSpawnPointItemLevelTotal;
	}





	private bool SpawnChanceSucceeds()
	{
		return Globals.Chance(GetSpawnChanceModulator());
	}
	
	
	
	
	/// <summary>
	/// A return here also stops every timer from advancing, so pausing freezes both schedules.
	/// </summary>
	private void Update()
	{
		if (!SetupComplete)
		{
			TrySetup();
			return;
		}

		if (Game.IsSimulationPaused() || DEBUG.EnemiesOff || Game.Instance.CurrentLevel.State == LevelStateID.Complete)
			return;


		UpdateNormalSpawns();

		if (Scenario.HasOnslaughts)
			UpdateOnslaughts();
	}



	private void UpdateNormalSpawns()
	{
		// Advances in every state, including after normal spawns finish.
		m_spawnTimer.Update(Time.deltaTime);


		if (m_spawnState == EnemyDirectorSpawnStateID.LeadInToSpawnZone)
		{
			UpdateNormalSpawns_LeadInToSpawnZone();

		} else if (m_spawnState == EnemyDirectorSpawnStateID.InSpawnZone) {
			
			UpdateNormalSpawns_InSpawnZone();
	
		} else if (m_spawnState == EnemyDirectorSpawnStateID.FinishedNormalSpawns) {
		//no more spawns
		} else {
			GuiManager.ErrorMessage("Hey dude. You aren't handling a state in the EnemeyDirector Update: " + m_spawnState);
		}
	}
	





	/// <summary>
	/// Waits out the first interval from Init_SetUpSpawnInterval before any burst starts.
	/// </summary>
	private void UpdateNormalSpawns_LeadInToSpawnZone()
	{
		if (m_spawnTimer.Done)
		{
			SetUpNextSpawnInterval();
			m_spawnState = EnemyDirectorSpawnStateID.InSpawnZone;
		}
	}

	

	
	


	/// <summary>
	/// Fires one spawn per rapid-timer tick once the interval timer has run out; the rapid timer
	/// only advances after that.
	/// </summary>
	private void UpdateNormalSpawns_InSpawnZone()
	{
		if (m_spawnTimer.Going)
			return;

		m_rapidSpawnTimer.Update(Time.deltaTime);
		if (m_rapidSpawnTimer.Going)
			return;
		

		// Above the cap, the burst is skipped entirely and a fresh interval begins with no spawn.
		if (Enemy.GetNumLivingEnemies() > Scenario.MaxConcurrentEnemies)
		{
			SetUpNextSpawnInterval();
			return;
		}

		if (TrySpawnAnEnemy())
			m_totalSpawned_Normal++;

		// Failed rolls still use up a slot in the burst.
		m_numSpawnedThisInterval++;
			
		m_rapidSpawnTimer.Reset();
		
		
		// Reaching the total ends normal spawning for good; only onslaughts and forced spawns
		// continue.
		if (m_totalSpawned_Normal >= Scenario.TotalEnemiesAllowed)
		{
			m_spawnState = EnemyDirectorSpawnStateID.FinishedNormalSpawns;
		} else {
			//Soft cap. Let the Timeout expire:
			if (m_numSpawnedThisInterval >= m_numToSpawnThisInterval)
				SetUpNextSpawnInterval();
		}
			
	}





	/// <summary>
	/// Spreads the allowed total over part of the good time target. With a target of 300 s and a
	/// timer range of 0.2–0.8, spawnTime is 180 s. With a total of 30 and a midpoint of 3, that
	/// makes 10 intervals of 18 s each.
	/// </summary>
	private void Init_SetUpSpawnInterval()
	{
		float goodDuringSeconds = Game.Instance.CurrentLevel.Data.TimeTarget_Good;
		
		float spawnTime = goodDuringSeconds * Scenario.SpawnTimerRange.Max - (goodDuringSeconds * Scenario.SpawnTimerRange.Min);
		float totalIntervals = Scenario.SpawnAtOnceRange.Midpoint;
		float spawnIntervals = (float)Scenario.TotalEnemiesAllowed / totalIntervals;


		m_normalSpawnIntervalSeconds = spawnTime / spawnIntervals;


		m_spawnTimer = new Timer(m_normalSpawnIntervalSeconds);
	}





	/// <summary>
	/// Clamps the drawn burst size to what remains of the total; with a total of 30, 28 spawned and
	/// a draw of 4, the burst becomes 2.
	/// </summary>
	private void SetUpNextSpawnInterval()
	{
		m_spawnTimer.Reset();
		m_numSpawnedThisInterval = 0;
		
		m_numToSpawnThisInterval = Scenario.SpawnAtOnceRange.Random();
		
		if (m_numToSpawnThisInterval + m_totalSpawned_Normal > Scenario.TotalEnemiesAllowed)
			m_numToSpawnThisInterval = Scenario.TotalEnemiesAllowed - m_totalSpawned_Normal;
	}
	
	
	
	private static RangeF k_maxConcurrentEnemiesTimeout = new RangeF(10f, 45f);
	
	
	
	
	
	private void UpdateOnslaughts()
	{
		// Advances even while the state is NA.
		m_onslaughtTimer.Update(Time.deltaTime);
		
		if (m_onslaughtState == OnslaughtStateID.NA)
			return;
		
		
		if (m_onslaughtState == OnslaughtStateID.BetweenWaves)
			UpdateOnslaughts_BetweenWaves();
		else if (m_onslaughtState == OnslaughtStateID.Wave)
			UpdateOnslaughts_Wave();
		else
			GuiManager.ErrorMessage("Hey bro. You aren't handling a state in the EnemeyDirector Update: " + m_onslaughtState);
	}
	
	
	
	
	
	private void UpdateOnslaughts_BetweenWaves()
	{
		if (m_onslaughtTimer.Going)
			return;
		
		m_onslaughtState = OnslaughtStateID.Wave;
	}

	
	
	
	/// <summary>
	/// Makes one attempt per rapid-timer tick and starts the next gap once the wave's count of
	/// attempts is reached.
	/// </summary>
	private void UpdateOnslaughts_Wave()
	{		
		m_onslaughtRapidSpawnTimer.Update(Time.deltaTime);
		if (m_onslaughtRapidSpawnTimer.Going)
			return;
		
		TrySpawnAnEnemy();
			
		m_numSpawned_thisOnslaught++;
		
		m_onslaughtRapidSpawnTimer.Reset();
		
		
		if (m_numSpawned_thisOnslaught >= m_numToSpawnThisOnslaught)
			SetUpNextOnslaught();
	}
	
	
	/// <summary>
	/// Full width of the per-spawn interval range, i.e. ±1.5 s around the average.
	/// </summary>
	private const float k_intervalVariationDuringOnslaughtWave = 3f;
	
	private void SetUpNextOnslaught()
	{
		m_onslaughtWave++;
		m_numSpawned_thisOnslaught = 0;
		
		m_onslaughtState = OnslaughtStateID.BetweenWaves;
		m_onslaughtTimer.Reset();
		
		m_numToSpawnThisOnslaught = Scenario.Onslaught_NumEnemiesRange.Random();
		// Wave size grows linearly with the wave number: a draw of 10 with a multiplier of 0.5 in
		// wave 3 gives 10 + (int)(2 × 0.5 × 10) = 20.
		m_numToSpawnThisOnslaught = m_numToSpawnThisOnslaught + (int)((m_onslaughtWave - 1) * Scenario.Onslaught_WaveEnemyAdditiveMutliplier * m_numToSpawnThisOnslaught);
		
		
		float averageWaveDuration = Scenario.Onslaught_WaveDurationTimeRange.Random();
		float averageTimeInterval = averageWaveDuration / (float)m_numToSpawnThisOnslaught;



		// A 40 s wave of 20 spawns averages 2 s, which gives a range of 0.5–3.5 s; averages below
		// 1.5 s get their minimum clamped to 0.
		RangeF intervalRange = new RangeF(averageTimeInterval-k_intervalVariationDuringOnslaughtWave/2f, averageTimeInterval+k_intervalVariationDuringOnslaughtWave/2f);
		intervalRange.ClampMinAt(0);


		m_onslaughtRapidSpawnTimer.Set(intervalRange);
	}
	
	
	
	/// <summary>
	/// In lead-in, this jumps straight to InSpawnZone without drawing a new burst size; after the
	/// total is reached, it forces a spawn instead.
	/// </summary>
	public void Cheat_SpawnNextEnemy()
	{
		m_spawnTimer.TimeTravelTo(0);
		
		if (m_spawnState == EnemyDirectorSpawnStateID.LeadInToSpawnZone)
			m_spawnState = EnemyDirectorSpawnStateID.InSpawnZone;
		

		if (m_spawnState == EnemyDirectorSpawnStateID.FinishedNormalSpawns)
		{
			Globals.LogUnityMessage("Finished all " + Scenario.TotalEnemiesAllowed + "enemy spawns. Forcing an enemy.");
			ForceAnEnemy();
		}
	}
	
	
	
	/// <summary>
	/// Only shortens a BetweenWaves gap; during a wave, the timer is not checked.
	/// </summary>
	public void ForceNextOnslaught()
	{
		m_onslaughtTimer.TimeTravelTo(0);
	}






	/// <summary>
	/// Skips the chance roll and leaves every counter unchanged.
	/// </summary>
	public void ForceAnEnemy()
	{
		SpawnAnEnemy();
	}
	





	private bool TrySpawnAnEnemy()
	{
		if (SpawnChanceSucceeds())
		{
			SpawnAnEnemy();
			return true;
		}

		return false;
	}






	private void SpawnAnEnemy()
	{
		// Prefers a random cave's meta cell and falls back to an outer-ring cell when there are no
		// caves or the cave has no meta cell.
		MetaCell metaCell = GetSpawnPosition_Caves();
		Vector2 spawnPosition = (metaCell != null) ? metaCell.Center : GetCellToSpawnIn_FreeForm().Center;
			 

		string nexusName = k_NexusBaseName + Scenario.EnemyLevelsRange.Random() + "_Root";
		DrawnObject nexus = DrawnObject.Create(nexusName);
		nexus.SetRootPosition(spawnPosition);
	}
	






	private MetaCell GetSpawnPosition_Caves()
	{
		if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.ZomblinSpawner))
			return null;

		List<DrawnObject> zomblinCaves = DrawnObject.CategoryObjects[CategoryID.ZomblinSpawner];
		if (zomblinCaves == null ||
			zomblinCaves.Count == 0)
			return null;
			

		DrawnObject cave = Globals.RandomElement<DrawnObject>(zomblinCaves);
		return cave.m_metaCell;
	}






	/// <summary>
	/// Prefers dead cells on the outer ring and otherwise picks any outer-ring cell.
	/// </summary>
	private Cell GetCellToSpawnIn_FreeForm()
	{
		/// Free Form:

		if (Board.Instance.OutterRingDeadCells.Count > 0)
			return Globals.RandomElement<Cell>(Board.Instance.OutterRingDeadCells);

		return Globals.RandomElement<Cell>(Board.Instance.OutterRingCells);
	}
	
	
	public SaveData_EnemyDirector GetSaveDataObject()
	{
		SaveData_EnemyDirector saveData = new SaveData_EnemyDirector();
		
		
		saveData.m_spawnState = m_spawnState;
		saveData.m_onslaughtState = m_onslaughtState;
		saveData.m_normalSpawnIntervalSeconds = m_normalSpawnIntervalSeconds;
		saveData.m_numToSpawnThisInterval = m_numToSpawnThisInterval;
		
		saveData.m_totalSpawned_Normal = m_totalSpawned_Normal;
		saveData.m_numSpawned_thisOnslaught = m_numSpawned_thisOnslaught;
		saveData.m_numSpawnedThisInterval = m_numSpawnedThisInterval;
		saveData.m_onslaughtWave = m_onslaughtWave;

		saveData.m_numToSpawnThisOnslaught = m_numToSpawnThisOnslaught;
		saveData.m_onslaughtTimeRange = (m_onslaughtTimeRange ?? new RangeF(0f, 0f)).GetSaveDataObject();
		
		saveData.m_spawnTimer = m_spawnTimer.GetSaveDataObject();
		saveData.m_onslaughtTimer = (m_onslaughtTimer ?? new Timer()).GetSaveDataObject();
		saveData.m_onslaughtRapidSpawnTimer = (m_onslaughtRapidSpawnTimer ?? new Timer()).GetSaveDataObject();
		
		saveData.m_initialSpawnPointItemLevelTotal = m_initialSpawnPointItemLevelTotal;

		return saveData;
	}
	
	/// <summary>
	/// Setting the flag makes TrySetup keep these values rather than recomputing the cave total,
	/// the intervals and the first onslaught.
	/// </summary>
	public void InitFromSaveData(SaveData_EnemyDirector data)
	{
		m_loadedFromSave = true;
		
		m_spawnState = data.m_spawnState;
		m_onslaughtState = data.m_onslaughtState;
		
		m_normalSpawnIntervalSeconds = data.m_normalSpawnIntervalSeconds;
		m_numToSpawnThisInterval = data.m_numToSpawnThisInterval;	
		
		m_totalSpawned_Normal = data.m_totalSpawned_Normal;
		m_numSpawned_thisOnslaught	= data.m_numSpawned_thisOnslaught;
		
		m_numSpawnedThisInterval = data.m_numSpawnedThisInterval;
		m_onslaughtWave = data.m_onslaughtWave;

		m_numToSpawnThisOnslaught = data.m_numToSpawnThisOnslaught;
		m_onslaughtTimeRange = new RangeF(data.m_onslaughtTimeRange);
		

		m_spawnTimer = new Timer(data.m_spawnTimer);
		m_onslaughtTimer = new Timer(data.m_onslaughtTimer);
		m_onslaughtRapidSpawnTimer = new Timer(data.m_onslaughtRapidSpawnTimer);


		m_initialSpawnPointItemLevelTotal = data.m_initialSpawnPointItemLevelTotal;
	}	
}
