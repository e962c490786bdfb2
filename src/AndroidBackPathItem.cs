using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One entry on the back-button history: either the world map or a specific level to re-enter.
/// </summary>
class AndroidBackPathItem
{
    public AndroidBackPathItemTypeID Type;
    public string TargetLevelID = string.Empty;
    public AndroidBackPathItem(AndroidBackPathItemTypeID type, string levelID = "")
    {
        Type = type;
        TargetLevelID = levelID;
    }

    /// <summary>
    /// Used as a stack, the last element is the most recent location and is the one popped on back.
    /// </summary>
    public static List<AndroidBackPathItem> BackButtonStack = new List<AndroidBackPathItem>();

    public static void ResetAndInitStack()
    {
        BackButtonStack.Clear();
    }

    public static void AndroidBackButtonPressed()
    {
        // Each guard below swallows the press while something else owns input: a world-map modal,
        // a screen with its own back handler, an active pauser, or a level not in the Playing
        // state.
        if (Game.InWorld && Game.NumModalsShowingOnWorldMap > 0)
        {
            // there must be a modal currently showing, so ignore the back button
            return;
        }

        if (Game.NumAndroidBackButtonHandlersShowing > 0)
        {
            return;
        }

        if (Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.ActivePausers.Count > 0)
        {
            return;
        }

        // set back to default for each pressing of the back button
        ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;

        if (Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.State != LevelStateID.Playing)
        {
            return;
        }

        // Trim entries that point at where the player already is, so a press never "goes back" to
        // the current screen.
        CleanLastItemsIfDupesOfCurrentLocation();

        // exit, since there's nothing left in the menu to go back to
        if (BackButtonStack.Count == 0)
        {
            Game.Instance.Quit();
            return;
        }

        // store the item we'll try loading and remove it from the stack
        // (we don't want dupes)
        AndroidBackPathItem toLoad = BackButtonStack[BackButtonStack.Count-1];
        // Popped before loading so that the destination is not pushed again as a duplicate when it
        // adds itself.
        BackButtonStack.RemoveAt(BackButtonStack.Count-1);

        // attempt to load the back-page
        if (toLoad.Type == AndroidBackPathItemTypeID.LoadWorldMap)
        {
            Game.Instance.Request_LoadWorldMap();

        }
        else if (toLoad.Type == AndroidBackPathItemTypeID.LoadLevel)
        {
            // A level that cannot be entered (for example, not enough energy) is pushed back so
            // the history is left unchanged.
            if( !WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(toLoad.TargetLevelID) )
            {
                // if the level failed to load, then be sure to restore it to the stack
                // (we removed it earlier, being sure not to create dupes)
                BackButtonStack.Add(toLoad);
            }
        }
        else
        {
            GuiManager.ErrorMessage("Android Back Path Item tried to attempt travelling back, but there was an unknown type: " + toLoad.Type.ToString() );
        }

        TryPrintDebugBackButtonStack();
    }

    static void CleanLastItemsIfDupesOfCurrentLocation()
    {
        // ensure we don't have any dupes clogging up our stack
        for (int i = BackButtonStack.Count-1; i >= 0; --i)
        {
            AndroidBackPathItem item = BackButtonStack[i];

            if (item.Type == AndroidBackPathItemTypeID.LoadWorldMap)
            {
                if (Game.InWorld)
                {
                    BackButtonStack.RemoveAt(i);
                    continue;
                }
                else
                {
                    return;
                }
            }
            else if (item.Type == AndroidBackPathItemTypeID.LoadLevel)
            {
                // This happens immediately before the victory page it seems, because we're still in the level.
                // In this case, just counteract that because we're about to win now!
                if( Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.Data.LevelID == item.TargetLevelID )
                {
                    BackButtonStack.RemoveAt(i);
                    continue;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // An unknown type is reported but not removed, and the loop keeps going past it.
                GuiManager.ErrorMessage("Unknown type in AndroidBackPathItem::CleanLastItemsIfDupesOfCurrentLocation(): " + item.Type);
            }
        }
    }

    public static void AddWorldMap()
    {
        // Consecutive world-map entries are collapsed, but the same location can still appear
        // further down the stack.
        if (IsLastItemWorldMap()) return;

        BackButtonStack.Add(new AndroidBackPathItem(AndroidBackPathItemTypeID.LoadWorldMap));
        TryPrintDebugBackButtonStack();
    }

    public static void AddLevel(string levelID)
    {
        if (IsLastItemLevelId(levelID)) return;

        BackButtonStack.Add(new AndroidBackPathItem(AndroidBackPathItemTypeID.LoadLevel, levelID));
        TryPrintDebugBackButtonStack();
    }

    static bool IsLastItemWorldMap()
    {
        if (BackButtonStack.Count == 0) return false;

        AndroidBackPathItem lastItem = BackButtonStack[BackButtonStack.Count - 1];
        return (lastItem.Type == AndroidBackPathItemTypeID.LoadWorldMap);
    }

    static bool IsLastItemLevelId(string levelID)
    {
        if (BackButtonStack.Count == 0) return false;

        AndroidBackPathItem lastItem = BackButtonStack[BackButtonStack.Count - 1];
        if (lastItem.Type == AndroidBackPathItemTypeID.LoadLevel)
        {
            return (lastItem.TargetLevelID == levelID);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// After a level ends, a world-map entry on top is dropped and every entry for that level is
    /// removed anywhere in the stack, so back never reloads a finished level.
    /// </summary>
    public static void LevelJustWonOrLost(string levelID)
    {
        if (BackButtonStack.Count == 0) return;

        AndroidBackPathItem lastItem = BackButtonStack[BackButtonStack.Count - 1];
        if (lastItem.Type == AndroidBackPathItemTypeID.LoadWorldMap)
        {
            BackButtonStack.RemoveAt(BackButtonStack.Count - 1);
        }

        // don't attempt to auto load this same level we just finished
        for (int i = BackButtonStack.Count-1; i >= 0; --i)
        {
            AndroidBackPathItem item = BackButtonStack[i];
            if (item.Type == AndroidBackPathItemTypeID.LoadLevel && item.TargetLevelID == levelID)
            {
                BackButtonStack.RemoveAt(i);
            }
        }
    }

    public static void TryPrintDebugBackButtonStack()
    {
        if (DEBUG.PrintBackButtonStack)
        {
            string contents = GetAsString();

            Globals.LogUnityMessage("BACK BUTTON STACK:\n" + contents);
        }
    }

    public static string GetAsString()
    {
        string contents = string.Empty;
        for (int i = 0; i < BackButtonStack.Count; ++i)
        {
            AndroidBackPathItem item = BackButtonStack[i];

            string sLevelData = "[" + i + "] - " + item.Type;
            if (item.Type == AndroidBackPathItemTypeID.LoadLevel)
            {
                // Assumes every stored level ID is present in LevelDataManager.LevelData; an
                // unknown ID would throw here.
                LevelData data = LevelDataManager.LevelData[item.TargetLevelID];
                if (data.IsAHomeArea)
                {
                    sLevelData += "--> ---HOME---";
                }
                else
                {
                    sLevelData += data.LevelBanner;

                }
            }

            sLevelData += "    ";

            contents += sLevelData;
        }

        return contents;
    }
}
