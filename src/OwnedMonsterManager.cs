using System.Collections.Generic;
using BrataRen.MergeDragons;

// This class has TWO responsibilities
// 1. Save/Load monsters ONCE from "_ownedMonsters.txt", since the player's pet is CONSTANT throughout the game.
// 2. Provide this info to any Level Initializer that loads from scene OR from SaveFile

public class OwnedMonsterManager
{
    // This is in SECONDS
    public const float k_unSummonTime = 5.0f;

    /// <summary>
    /// This matches GGSaveLoad's MONSTERS key, so the same file name is used in both places.
    /// </summary>
    private const string k_file = "_ownedMonsters";

    public static string SaveFileName
    {
        get { return k_file + ".txt"; }
    }

    public static string TempSaveFileName
    {
        get { return k_file + "_TEMP.txt"; }
    }

    public static string BackupSaveFileName
    {
        get { return k_file + "_BACKUP.txt"; }
    }

    // This var holds all monsters that the player owns at most, with updated MonsterData
    public static UberDictionary<ulong, SaveData_DrawnObject> OwnedMonsters = new UberDictionary<ulong, SaveData_DrawnObject>("Owned Monsters", "OwnedMonsterManager.cs");

    public static void Init(SaveData_OwnedMonsters data)
    {
        // The loaded dictionary replaces the old one rather than being merged into it; a null
        // argument throws.
        OwnedMonsters = data.OwnedMonsters;
    }

    public static SaveData_OwnedMonsters GetSaveData()
    {
        var ownedMonsters = new SaveData_OwnedMonsters();
        // This holds the live dictionary, so later changes before serialization end up in the
        // saved data.
        ownedMonsters.OwnedMonsters = OwnedMonsters;
        return ownedMonsters;        
    }

    public static void TryAddMonster(Monster monster)
    {
        // Don't try to add something that is already in the dictionary...
        if (OwnedMonsters.ContainsKey(monster.GUID))
            return;

        var dataObj = monster.GetSaveDataObject();
        OwnedMonsters.Add(monster.GUID, dataObj);
    }

    public static void TryRemoveMonster(Monster monster)
    {
        if (!OwnedMonsters.ContainsKey(monster.GUID))
            return;

        OwnedMonsters.Remove(monster.GUID);
    }

    public static List<SaveData_DrawnObject> GetMonstersWithCurrentLevel(string currentLevelID)
    {
        var drawnObjects = new List<SaveData_DrawnObject>();
        foreach(var drawnObjData in OwnedMonsters.Values)
            if (drawnObjData.m_monsterData.m_currentLevelID == currentLevelID)
                drawnObjects.Add(drawnObjData);

        return drawnObjects;
    }

    public static void UpdateMonsterData(Monster monsterToUpdate)
    {
        if (MonsterBelongsInOwnedList(monsterToUpdate))
        {
            TryAddMonster(monsterToUpdate);
            // TryAddMonster is a no-op for monsters already in the list; this assignment then
            // refreshes their stored data.
            OwnedMonsters[monsterToUpdate.GUID] = monsterToUpdate.GetSaveDataObject();
        }
        else
            TryRemoveMonster(monsterToUpdate);
    }

    public static void UpdateAllOwnedMonsterDataFromCurrentLevel()
    {
        foreach (var monster in Monster.Monsters)
        {
            UpdateMonsterData(monster);
        }
    }

    public static bool MonsterBelongsInOwnedList(Monster monster)
    {
        if (!monster.ShouldSave())
            return false;

        // Only monsters with a home level belong to the owned list. Those without one are saved
        // into level files instead, so the two checks exclude each other.
        if (monster.m_homeLevelID == string.Empty)
            return false;

        return true;
    }

    public static bool ShouldSaveMonsterToNormalLevelFile(Monster monster)
    {
        if (!monster.ShouldSave())
            return false;

        if (monster.m_homeLevelID != string.Empty)
            return false;

        if (monster.m_currentLevelID == string.Empty)
            return false;

        return true;
    }

    /// <summary>
    /// The scan starts at a random position and wraps around once. With 3 monsters and rand = 1, it
    /// checks indexes 1 and 2, then 0 and 1.
    /// </summary>
    public static SaveData_DrawnObject GetMonsterOfTypeFromHomeArea(MonsterTypeID type, bool allowMonstersThatAreCarryingSomething)
    {
        // This is not a proper way to generate a random key...
        int rand      = Globals.RandomInt(0, OwnedMonsters.Count-1);
        // Returns null when no monster at home matches the type and carry rule, and also when the
        // list is empty.
        var foundMon  = (SaveData_DrawnObject)null;
        var objValues = OwnedMonsters.Values;
        {
            int index = -1;
            foreach (var drawnObjData in OwnedMonsters)
            {
                // Skip to the random index
                index++;
                if (index < rand)
                {
                    continue;
                }

                // The index argument is not used by the check.
                if (IsMonsterAtIndexOfTypeAndAtHome(index, type, drawnObjData.Value))
                {
                    if (!allowMonstersThatAreCarryingSomething && drawnObjData.Value.m_monsterData.m_exists_carryObject)
                    {
                        continue;
                    }

                    foundMon = drawnObjData.Value;
                    break;
                }
            }    
        }

        if (foundMon == null)
        {
            // We wern't found... Start from the beginning... Go to the rand spot...
            int index = -1;
            foreach (var drawnObjData in OwnedMonsters)
            {
                index++;

                // We hit our random index already... We didn't find anything...
                if (index > rand)
                {
                    break;
                }

                if (IsMonsterAtIndexOfTypeAndAtHome(index, type, drawnObjData.Value))
                {
                    if (!allowMonstersThatAreCarryingSomething && drawnObjData.Value.m_monsterData.m_exists_carryObject)
                    {
                        continue;
                    }

                    foundMon = drawnObjData.Value;
                    break;
                }
            }
        }

        return foundMon;
    }

    static bool IsMonsterAtIndexOfTypeAndAtHome(int index, MonsterTypeID type, SaveData_DrawnObject objData)
    {
        var def = (MonsterDefinition)null;
        if (objData.m_monsterData.IsAtHome)
        {
            // The cast gives null when the definition is not a MonsterDefinition, and the type
            // check below then throws unless type is RANDOM.
            def = MatchObjectDefinition.Definitions[objData.m_prefabName] as MonsterDefinition;
            if (type == MonsterTypeID.RANDOM || def.MonsterType == type)
                return true;
        }

        return false;
    }

    public static void UnSummon(Monster monster)
    {
        // Both the live monster and its stored data point back to the home level, so a later save
        // puts it at home.
        monster.m_currentLevelID = monster.m_homeLevelID;

        // This throws if the monster is not in the owned list.
        var monsterData = OwnedMonsters[monster.GUID].m_monsterData;
        monsterData.m_currentLevelID = monster.m_homeLevelID;

        // Fancy poof particles
        Globals.CreateFromPrefabAt("ParticleRoot_UnSummon", monster.transform.position);

        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_UnSummonDragon, monster.transform.position, 1.0f);
        FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_ReturningToCamp, InfoTextColorID.Green, monster);

        // Spawn a few random matching particles for flavor...
        DrawnObject.CreateMatchParticlesFor(monster);

        // Let the monster die after the particles have played out
        bool result = monster.TrySetToSetToDying(DeathReasonID.UnSummoned, false, k_unSummonTime);
        // A false result means the dying state was not set, so the monster is destroyed at once
        // instead.
        if (result == false)
        {
            // All we need to do is destroy IF we aren't currently dying...
            monster.DestroyDrawnObject(DeathReasonID.UnSummoned);    
        }
    }
}
