/*
 * Reads one spawner's settings from a spreadsheet row. Required columns are cast directly, while
 * sound, count range, cycle charges and progress bar fall back to defaults when absent or blank.
 */
using System;
using UnityEngine;

/// <summary>
/// Immutable object defining the behavior for a spawning drawn object.
/// </summary>
public class SpawnBehaviorDefinition
{
    public LootTable SpawnNearby_LootTable;
    public RangeI SpawnCountPerPulse;
    public RangeF SpawnPulseSecondsRange;
    /// <summary>
    /// -1 marks unlimited charges and stays when the charges cell is blank. HasInfiniteSpawns
    /// treats any negative value as infinite, while 0 is finite.
    /// </summary>
    public int SpawnCycleCharges = -1;
    public bool SuppressSpawnSwoop;
    public bool ShowProgressBar;
    public int SpawnRadius;
    public AudioClip SFX_SpawnItem;

    public SpawnBehaviorDefinition(ExcelRow row)
    {
        SpawnNearby_LootTable = Globals.TryGetLoot((string)row["Loot Spawn Nearby"]);
        SpawnPulseSecondsRange = (RangeF)row["Loot Spawn Pulse Time Range"];
        SpawnRadius = (int)row["Loot Spawn Radius"];
        SuppressSpawnSwoop = (bool)row["Loot Spawn Suppress Swoop"];
        // The SFX and progress-bar columns are checked with HasColumn, so rows without them still
        // load; the other columns are read unguarded.
        if (row.HasColumn("Loot Spawn SFX") && row["Loot Spawn SFX"].HasValue)
            SFX_SpawnItem = Singleton<AudioManager>.Instance.GetClipByVariableName((string)row["Loot Spawn SFX"]);

        // Define count range or at default the value 1 scalar.
        if (row["Loot Spawn Count Range"].HasValue)
            SpawnCountPerPulse = (RangeI)row["Loot Spawn Count Range"];
        else
            SpawnCountPerPulse = new RangeI(1,1);

        if (row["Loot Spawn Cycle Charges"].HasValue)
            SpawnCycleCharges = (int)row["Loot Spawn Cycle Charges"];

        if (row.HasColumn("Loot Spawn Show Progress Bar"))
            ShowProgressBar = (bool)row["Loot Spawn Show Progress Bar"];
    }

    /// <summary>
    /// The object will produce spawns forever.
    /// </summary>
    public bool HasInfiniteSpawns => (SpawnCycleCharges < 0);

}
