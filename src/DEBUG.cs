using UnityEngine;

/**
 * A centralized location for all debug toggles. This gives us a consistent and tidy way to
 * change debug output during development.
 *
 ***/
public class DEBUG
{
    /// <summary>
    /// When true, the editor ignores application pause events; the flag's name limits it to the
    /// editor.
    /// </summary>
    public static bool SkipApplicationPauseEventInEditor = true;

    // Toggle this switch to turn debug statements on/off
    public static bool PrintDebugLogMessages = true;

    // Normally, you don't ever need to use this toggle, but you can during localization. It checks for missing and duplicate text keys.
    // You can effectively clear it by marking them with =false in the loc file.
    public static bool CheckForMissingOrDupedKeys = true;                       // LoadLocalization.cs

    /// <summary>
    /// Debug-print switches in this class default to false, so turning one on only adds log output
    /// and leaves game behaviour unchanged.
    /// </summary>
    public static bool PrintInput = false;                                    // InputManager.cs
    public static bool PrintMouseCoords = false;      // InputManager.cs



    // Debugging Spam
    public static bool CheckErrors_ThisIsASlowOperation = false;                 // ObjectView.cs - Will do some checks to throw some errors/messages about animation
    public static bool LogRecipes = false;                                      // RecipeManager.cs




    #region Game
    /// <summary>
    /// Game print switches; each trailing comment names the file that reads the flag.
    /// </summary>
    public static bool PrintClickedObjects = false;                             // PlayerIO.cs
    public static bool PrintObjectCreation = false;                             // MatchObject.cs
    public static bool PrintLootTables = false;                                 // LootManager.cs
    public static bool PrintNoMatchRecipeWarning = false;                       // RecipeManager.cs
    public static bool PrintHarvestableCount = false;                           // SpawnHarvestables.cs
    public static bool PrintObjectDestruction = false;                          // MatchObject.cs
    public static bool PrintMatchChains = false;                             // Chain.cs
    public static bool PrintObjectCreationTimes = false;                        // LoadMatchPrefab.cs
    public static bool PrintCurrencyCapUpdates = false;                         // PurchaseManager.cs
    public static bool PrintSaveLoadMessages = false;                           // SaveLoad.cs
    public static bool PrintSharedDeadMaterialCounts = false;                   // ObjectView.cs
    #endregion


    #region Monsters
    /// <summary>
    /// These flags apply to every monster and sit alongside the per-object inspector booleans named
    /// in the comments.
    /// </summary>
    public static bool ForceAllMonstersToRelax = false;                         // RelaxingMonster.cs - additional boolean you can set from unity inspector 
    public static bool ForceAllMonstersToSleep = false;                         // SleepingMonster.cs - additional boolean you can set from unity inspector 
    #endregion

    #region CheckDayOrNight
    /// <summary>
    /// Read by the day-or-night check; when true, enemies stay off.
    /// </summary>
    public static bool EnemiesOff = false;
    #endregion

    /// <summary>
    /// When true, tips may repeat, so a small tip set can be cycled through during testing.
    /// </summary>
    public static bool Tips_AllowRepeats = false;                              // TipManager.cs - Helps make testing tips easier

    /// <summary>
    /// Gameplay-changing switch: when true, every level counts as unlocked regardless of progress.
    /// </summary>
    public static bool UnlockAllLevels = false;                                 // Game.cs

    /// <summary>
    /// Allows crashing into data loading when true; defaults to false.
    /// </summary>
    public static bool AllowCrashIntoDataLoading = false;

    #region Camera
    /// <summary>
    /// When true, camera boundaries are ignored and the view can scroll past them.
    /// </summary>
    public static bool CameraBoundsUnlocked = false;                            //CameraController.cs - When true, camera boundaries are ignored - can overscroll
    public static bool CameraDebugCoordsEnabled = false;                        //EditorCameraMover.cs
    public static bool CameraDebugStateEnabled = false;                         //EditorCameraMover.cs
    #endregion

    //Editor -- ---------------------------------------------------------------
    public static bool DisableMatching = false;                                 //  MatchObject.cs
    /// <summary>
    /// When true, the ad timeouts in BaseAds are skipped, so ads can be shown back to back while
    /// testing.
    /// </summary>
    public static bool BypassAdTimeouts = false;                                //  BaseAds.cs

    //"Back Button" -- -------------------------------------------------------
    public static bool PrintBackButtonStack = false;                             //TitleScreen.cs and StateManager.cs

    public static bool PrintGoalsOnLoad = false;                                //LevelGoals.cs
}
