/*
 * Builds monster definitions from the "Monster Definitions" tab and adds each one to the shared
 * match-object definition dictionary. LoadSheet skips rows without a prefab and fills the base
 * being fields before the monster fields, so monster values override anything the base step set.
 * Fast speed is not read from the sheet but derived from walk speed. Build speed keeps its default
 * of 1 when its column is blank.
 */
using System;
using UnityEngine;
using BrataRen.MergeDragons;

public class MonsterDefinition : BeingDefinition
{
    // -----------------------------------------
	private const string k_DataResourceFileName = "_Data_Monster Definitions";
	private const string k_MonsterDataTabName = "Monster Definitions";

    private const float k_fastSpeedMultiplierOnWalkSpeed = 2f;

    // -----------------------------------------
    public MonsterTypeID MonsterType;
    public int DragonPower;
    public bool Harvests;
    public float HarvestSpeedMultiplier = 1.0f;
    public float BuildSpeedMultiplier = 1.0f;
    private int WorkCapacityLegacy;

    public MonsterDefinition()
    {
    }

    public static void LoadMonsterDefs()
    {
        LoadSheet(k_MonsterDataTabName);
    }

    private static void LoadSheet(string sheetName)
    {
        ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName, sheetName);

        MonsterDefinition def = null;

        foreach (ExcelRow row in database.Rows)
        {
            if ((string)row["Prefab"] == string.Empty)
            {
                continue;
            }
            def = new MonsterDefinition();
            def.LoadRowBaseData(row);
            def.LoadRowMonsterData(row);

            MatchObjectDefinition.AddDefinitionToDictionary(def);
        }
    }

    private void LoadRowMonsterData(ExcelRow row)
    {
        Type = MatchObjectDefinitionTypeID.Monster;

        Harvests = (bool)row["Harvests"];
        HarvestSpeedMultiplier = (float)row["Harvest Multiplier"];
        
        WalkSpeed = (float)row["Walk Speed"];
        // This is derived rather than read: a Walk Speed of 1.5 gives a FastSpeed of 3.
        FastSpeed = WalkSpeed * k_fastSpeedMultiplierOnWalkSpeed;
        CarrySpeed = (float)row["Carry Speed"];
        this.MonsterType = row["Type"].Enum<MonsterTypeID>();
        this.DragonPower = (int)row["Dragon Power"];
        WorkCapacityLegacy = (int)row["Work Capacity"];

        // Build Multiplier is optional; without it, the field keeps its initializer value of 1.0.
        if (row["Build Multiplier"].HasValue) BuildSpeedMultiplier = (float)row["Build Multiplier"];

        if (MonsterType != MonsterTypeID.Normal)
        {
        }

        RequiresCellPlacement = false;
        ImmuneToDeathComponent = true;

    }

    // Abstract away different data dependencies
    public int WorkCapacity
    {
        // Both paths return WorkCapacityLegacy, so the result does not depend on
        // DRAGON_SLEEPING_VERSION.
        get
        {
            if (MergeDragonsAppConfig.DRAGON_SLEEPING_VERSION == 0) return WorkCapacityLegacy;//default/standard
            return WorkCapacityLegacy;
        }
    }
}
