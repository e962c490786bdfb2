/*
 * Builds enemy definitions from the "Enemy Definitions" tab of the enemy data spreadsheet and adds
 * each one to the shared match-object definition dictionary. LoadEnemyDefs calls LoadSheet. For
 * every row with a prefab, LoadSheet fills the base being fields first, then the enemy fields,
 * then registers the result. Each of the three annoyance behaviours is switched on only when its
 * weight column has a value; otherwise its flag and tuning fields keep their defaults.
 */
using System;
using UnityEngine;

public class EnemyDefinition : BeingDefinition
{
    // -----------------------------------------
	private const string k_DataResourceFileName = "_Data_Enemy Definitions";
	private const string k_DataTabName = "Enemy Definitions";

    // -----------------------------------------
    // BASIC
    public RangeF IdleTimeRange;
    public float Chance_EvilAction;
    public float AttackObjectRange;

    // -----------------------------------------
    // ANNOYANCES
    public float Weight_Break;
    public float Weight_KillTile;
    public float Weight_Steal;

    public bool Breaks;
    public bool KillsTiles;
    public bool Steals;

    public int Break_UpToLevel;
    public RangeF SecondsToAttackForRange;
    
    public int KillTile_UpToLevel;
    public float KillTile_Seconds;
    
    public int Steal_UpToLevel;
    public float Steal_SecondsPerLevel;
    public string ChannelSpellPrefabEffectName;

    public EnemyDefinition()
    {
    }

    public static void LoadEnemyDefs()
    {
        LoadSheet(k_DataTabName);
    }

    private static void LoadSheet(string sheetName)
    {
        ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName, sheetName);

        EnemyDefinition def = null;

        foreach (ExcelRow row in database.Rows)
        {
            // Rows with an empty prefab cell are skipped, so blank or spacer rows in the sheet
            // produce no definition.
            if ((string)row["Prefab"] == string.Empty)
            {
                continue;
            }
            def = new EnemyDefinition();
            // The order matters: anything LoadRowEnemyData assigns overrides whatever
            // LoadRowBaseData may have set for the same field.
            def.LoadRowBaseData(row);
            def.LoadRowEnemyData(row);

            MatchObjectDefinition.AddDefinitionToDictionary(def);
        }
    }

    private void LoadRowEnemyData(ExcelRow row)
    {
        Type = MatchObjectDefinitionTypeID.Enemy;

        // BASIC
        WalkSpeed = (float)row["Move Speed (Normal)"];
        FastSpeed = (float)row["Move Speed (Fast)"];
        IdleTimeRange = (RangeF)row["Idle Time Range Seconds"];
        Chance_EvilAction = (float)row["Evil Action Chance"];
        AttackObjectRange = (float)row["Attack Object Range"];
        ChannelSpellPrefabEffectName = (string)row["Channel Spell Particle Prefab"];

        // ANNOYANCES
        if (row["Break Obj: Weight"].HasValue)
        {
            Weight_Break = (float)row["Break Obj: Weight"];
            Break_UpToLevel = (int)row["Break Obj: Up to Level"];
            SecondsToAttackForRange = (RangeF)row["Break Obj: Seconds to Attack For"];
            Breaks = true;
        }

        if (row["Kill Tile: Weight"].HasValue)
        {
            Weight_KillTile = (float)row["Kill Tile: Weight"];
            KillTile_UpToLevel = (int)row["Kill Tile: Death Level"];
            KillTile_Seconds = (float)row["Kill Tile: Seconds"];
            KillsTiles = true;
        }

        if (row["Steal: Weight"].HasValue)
        {
            Weight_Steal = (float)row["Steal: Weight"];
            Steal_UpToLevel = (int)row["Steal: Up To Level"];
            Steal_SecondsPerLevel = (float)row["Steal: Secs per Item Level"];
            Steals = true;
        }

        // These are set after the row fields, so both values hold for every enemy whatever the
        // sheet says.
        RequiresCellPlacement = false;
        ImmuneToDeathComponent = true;
    }

}
