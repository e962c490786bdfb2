/*
 * Static helpers for save data. They show a confirm dialog that wipes all local saves and quits,
 * expose a flag that blocks saving, and add items to the stored bring-home reward list. Deletion
 * sets the block flag so nothing is written between the wipe and the quit.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using BrataRen.MergeDragons;
using System;

public class SaveLoad  {

    public static bool DISABLE_SAVE_FOR_SAVE_DELETION = false;

    public static void DELETE_ALL_SAVES()
    {
        string header = "WARNING!";
        string body = "Do you want to delete ALL SAVE DATA? This includes your balance of currencies!";
        string button = "DELETE SAVES";
        bool closeWithExternal = true;
        // The confirm handler is created once and cached in a static field, then reused on later
        // calls.
        if (DELETE_ALL_SAVES_PressDelete == null) DELETE_ALL_SAVES_PressDelete = DELETE_ALL_SAVES_CONFIRMED;
        GuiManager.ShowModal_2Button(
            header, body, button, closeWithExternal, DELETE_ALL_SAVES_PressDelete);
    }

    /// <summary>
    /// Saving counts as disabled if either flag is set.
    /// </summary>
    public static bool SAVE_DISABLED { get { return DISABLE_SAVE_FOR_SAVE_DELETION || GameRecompiled_SAVE_DISABLED; } }

    static System.Action DELETE_ALL_SAVES_PressDelete;
    private static void DELETE_ALL_SAVES_CONFIRMED()
    {
        // Saves are wiped first, then further saving is blocked and the application quits.
        GGSaveLoad.localManager.DeleteAll();

        //no more save for now...
        DISABLE_SAVE_FOR_SAVE_DELETION = true;

        Application.Quit();
    }
    
    
    static public void ProcessRewardObjectForSave(DrawnObject obj)
    {
        // Only monsters are touched: their level ID is cleared before saving.
        if (obj.IsAMonster) obj.AsMonster.m_currentLevelID = string.Empty;
    }


    public static SaveData_DrawnObject AddItemToSavedBringHomeRewards(string prefabName)
    {
        // The indexer needs prefabName to be a known definition key.
        var definition = MatchObjectDefinition.Definitions[prefabName];
        var saveData = DrawnObject.Create_SaveData(definition);

        AddItemToSavedBringHomeRewards(saveData);

        return saveData;
    }

    public static void AddItemToSavedBringHomeRewards(SaveData_DrawnObject reward)
    {
        // If no bring-home data is stored yet, a new record with an empty list is created, so the
        // first reward starts a list of one.
        var saveData_bringHome = GGSaveLoad.LoadBringHomeData();
        if (saveData_bringHome == null)
        {
            saveData_bringHome = new SaveData_BringHome();
            saveData_bringHome.m_drawnObjectsData = new List<SaveData_DrawnObject>();
        }


        saveData_bringHome.m_drawnObjectsData.Add(reward);

        // The button's count is set from the updated list before the data is written back.
        Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = saveData_bringHome.m_drawnObjectsData.Count;


        GGSaveLoad.SaveBringHomeData(saveData_bringHome);

     
    }
    

    public static bool GameRecompiled_SAVE_DISABLED = true;
}
