/*
 * Reads enemy spawning scenarios from the "Enemy Scenarios" tab into the static Scenarios
 * dictionary, keyed by scenario ID. LoadEnemyScenarioDefs calls LoadSheet, which builds one
 * definition for each row with a non-empty ID. The constructor reads the fixed spawn columns, then
 * the optional onslaught columns.
 */
using System;
using UnityEngine;

public class EnemyScenarioDefinition
{
    // -----------------------------------------
	private const string k_DataResourceFileName = "_Data_Enemy Scenarios";
	private const string k_DataTabName = "Enemy Scenarios";

    public static UberDictionary<String, EnemyScenarioDefinition> Scenarios = new UberDictionary<String, EnemyScenarioDefinition>("Enemy Scenarios", "EnemyScenarioDefinition");

    // -----------------------------------------
    public string ID;
    public int TotalEnemiesAllowed;
    public float MaxConcurrentEnemies;
    public RangeI EnemyLevelsRange;
    public RangeI SpawnAtOnceRange;
    public RangeF SpawnTimerRange;
    public bool HasOnslaughts;
    public RangeF Onslaught_BetweenWaveTimeRange;
    public RangeF Onslaught_WaveDurationTimeRange;
    public RangeI Onslaught_NumEnemiesRange;
    public float Onslaught_WaveEnemyAdditiveMutliplier;
	
	// -----------------------------------------
	public EnemyScenarioDefinition(ExcelRow row)
    {
        ID = (string)row["Scenario ID"];
        TotalEnemiesAllowed = (int)row["Total Enemies"];
        MaxConcurrentEnemies = (float)row["Max Concurrent Enemies"];
        EnemyLevelsRange = (RangeI)row["Enemy Level Range"];
        SpawnTimerRange = (RangeF)row["Spawn Timer Range"];
        SpawnAtOnceRange = (RangeI)row["Spawn At Once Range"];

        // The "Every Time Range" cell gates all onslaught data. When it is blank, HasOnslaughts
        // stays false, the other onslaught columns are never read, and their fields keep their
        // defaults.
        if (row["Onslaught: Every Time Range"].HasValue)
        {
            HasOnslaughts = true;
            Onslaught_BetweenWaveTimeRange = (RangeF)row["Onslaught: Every Time Range"];
            Onslaught_WaveDurationTimeRange = (RangeF)row["Onslaught: Lasts For Seconds"];
            Onslaught_NumEnemiesRange = (RangeI)row["Onslaught: Num Enemies Range"];
            Onslaught_WaveEnemyAdditiveMutliplier = (float)row["Onslaught: Enemy Count Additional Multiplier Per Wave"];
        }
    }

    public static void LoadEnemyScenarioDefs()
    {
        LoadSheet(k_DataTabName);
    }

    private static void LoadSheet(string sheetName)
    {
        ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName, sheetName);

        EnemyScenarioDefinition def = null;

        foreach (ExcelRow row in database.Rows)
        {
            // Rows without a scenario ID are skipped before construction, because the ID becomes
            // the dictionary key.
            if ((string)row["Scenario ID"] == string.Empty)
            {
                continue;
            }

            def = new EnemyScenarioDefinition(row);

            // The key is the ID read in the constructor, so two rows that share an ID map to the
            // same key.
            Scenarios.Add(def.ID, def);
        }
    }
}
