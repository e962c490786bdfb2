using System.Collections.Generic;
using System.Linq;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;
using UnityEngine;

//============================================================
// ShopSaveManager.cs
//
// This is for anything that applies to the SaveData_PlayerData.Shop category.
//
//============================================================

public class ShopSaveManager : MonoBehaviour
{
    /// Regarding the bundle chest purchases, we are requested on many places in many different ways.
    /// In the shop, we need to know which we bought to lock the ui. In bundle chest ui, we need to know which timed item we bought to lock it.
    /// In timed shop, we need the count.                  
    public static void PurchasedTimedBundleChest(string timedBundleChestId)
    {
        // The list is kept free of duplicates so Contains answers "bought" without counting
        // entries.
        if (!PurchasedTimedBundleChests.Contains(timedBundleChestId))
        {
            PurchasedTimedBundleChests.Add(timedBundleChestId);
        }
    }
    
    public static bool HasPurchasedTimedBundleChest(string timedBundleChestId)
    {
        return PurchasedTimedBundleChests.Contains(timedBundleChestId);
    }
    public static void PurchasedProgressionDupe(string progressionDupeId)
    {
        if (!PurchasedProgressionDupes.Contains(progressionDupeId))
        {
            PurchasedProgressionDupes.Add(progressionDupeId);
        }
    }
    
    public static bool HasPurchasedProgressionDupe(string progressionDupeId)
    {
        return PurchasedProgressionDupes.Contains(progressionDupeId);
    }
    public static void RemovePurchasedProgressionDupe(string progressionDupeId)
    {
        if (PurchasedProgressionDupes.Contains(progressionDupeId))
        {
            PurchasedProgressionDupes.Remove(progressionDupeId);
        }
    }
    
    
    public static void PurchaseSmartTimedShopItem(TimedShopMenu_ItemDefinition definition)
    {
        SaveData_TimedShopEntry entry = GetSaveDataForTimedShopDefinition(definition);
        // An item with no matching save entry is not counted, but the save below still runs.
        if(entry != null) entry.m_timesPurchased++;
        // Persists immediately so the purchase count survives a crash right after buying.
        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
    }

    public static SaveData_TimedShopEntry GetSaveDataForTimedShopDefinition(TimedShopMenu_ItemDefinition definition)
    {
        // Returns the first entry whose id matches, or null when none does; duplicate ids beyond
        // the first are never seen.
        return SmartTimedShopEntries.Where(x => x.m_timedShopId == definition.TimedShopId).FirstOrDefault();
    }
    
    
    //- - - - - - - - - - - - - - - - - - - - - - - //
    // Save Data Persistence
    //- - - - - - - - - - - - - - - - - - - - - - - //

    /// This should be called by SaveData_Player to fill the DataPlayer.Shop object data
    /// which wasn't previously parsed before the Shop was instantiated.
    public static SaveData_Shop GetSaveDataObject()
    {
        SaveData_Shop saveData = new SaveData_Shop();
        // The lists are assigned by reference, so the save object and the static state share them
        // until the save is serialized.
        saveData.UnlocksActivatedByPlayer = PlayerActivatedUnlocks;
        saveData.HardCoinIDsPurchased = HardCoinIDsPurchased;
        saveData.m_dailyPass = DailyPass.GetSaveDataObject();
        saveData.DidPurchasePremiumLand = DidPurchasePremiumLand;
        saveData.DidPurchaseStarterPack = DidPurchaseStarterPack;
        // Copied into a new list because the live set is a HashSet while the save format holds a
        // List.
        saveData.EventTimedOffersPurchased = new List<string>(EventTimedOffersPurchased);
        saveData.PurchasedTimedBundleChests = PurchasedTimedBundleChests;
        saveData.PurchasedProgressionDupes = PurchasedProgressionDupes;
        saveData.SmartTimedShopEntries = SmartTimedShopEntries;
        
        return saveData;
    }

    // This function should be called once the local player data is loaded/instantiated,
    // by the Save_LocalData Singleton class Init function.
    // It loads the shop-specific stored static variable values from Save Data.
    public static void InitFromSaveData(SaveData_Shop data)
    {
        PlayerActivatedUnlocks = data.UnlocksActivatedByPlayer;
        HardCoinIDsPurchased = data.HardCoinIDsPurchased;
        DidPurchasePremiumLand = data.DidPurchasePremiumLand;
        DidPurchaseStarterPack = data.DidPurchaseStarterPack;
        // Rebuilt as a HashSet so duplicates in the stored list collapse and lookups stay constant
        // time.
        EventTimedOffersPurchased = new HashSet<string>(data.EventTimedOffersPurchased);
        // These assignments keep the deserialized list instances, so later Add calls mutate the
        // loaded save data directly.
        PurchasedTimedBundleChests = data.PurchasedTimedBundleChests;
        PurchasedProgressionDupes = data.PurchasedProgressionDupes;
        SmartTimedShopEntries = data.SmartTimedShopEntries;
        // Older saves may carry no daily pass block; the daily pass then keeps its current state.
        if (data.m_dailyPass != null)
            DailyPass.InitFromSaveData(data.m_dailyPass);
    }


    /// If the player has successfully purchased any 1-time-only purchases by activating them,
    /// their local saved data has to have these unlocks recorded so that they don't remain locked on app relaunch.
    public static bool DidPlayerActivateUnlock(string shopItemSaveID)
    {
        return PlayerActivatedUnlocks.Contains(shopItemSaveID);
    }

    public static void NewUnlockActivated(string shopItemSaveID)
    {
        // A repeat activation is reported as an error and not added, so the list holds each ID at
        // most once.
        if (PlayerActivatedUnlocks.Contains(shopItemSaveID))
        {
            GuiManager.ErrorMessage($"ShopSaveManager already contains {shopItemSaveID} in its PlayerAcivatedUnlocks list, but you're trying to add it again.");
        }
        else
        {
            PlayerActivatedUnlocks.Add(shopItemSaveID);
        }
    }

    public static void HardCoinPurchaseMade(PremiumCurrencyPackDefinition def)
    {
        if (!HardCoinIDsPurchased.Contains(def.SaveID))
        {
            HardCoinIDsPurchased.Add(def.SaveID);
        }
    }

    public static bool HardCoinEverPurchased(PremiumCurrencyPackDefinition def)
    {
        return HardCoinIDsPurchased.Contains(def.SaveID);
    }

    public static bool DidPurchasePremiumLand = false;
    public static bool DidPurchasePremiumLand2 = false;
    public static bool DidPurchaseStarterPack = false;
    public static  List<string> PlayerActivatedUnlocks = new List<string>(); // a list of ShopItemSaveID
    public static List<string> HardCoinIDsPurchased = new List<string>(); // a List of HardCoin IDs
    public static HashSet<string> EventTimedOffersPurchased = new HashSet<string>(); // a list of purchased event timed offers
    public static List<string> PurchasedTimedBundleChests = new List<string>(); // a list of ids of purchased timed bundle chest offers
    
    public static List<string> PurchasedProgressionDupes = new List<string>(); // a list of ids of purchased Progression dupes

    public static List<SaveData_TimedShopEntry> SmartTimedShopEntries = new List<SaveData_TimedShopEntry>();

    /// For anything that resets hardcoin purchases... mainly RESET SAVE DATA
    public static void Debug_ResetOneTimePurchases()
    {
        // Only hard coin IDs are cleared; unlocks, flags and other purchase lists stay as they
        // are.
        if (HardCoinIDsPurchased != null)
            HardCoinIDsPurchased.Clear();
    }

    /// Same as above but when we just want to reset the unlocks if the player wipes the game.
    public static void Debug_ResetShopUnlocks()
    {
        if(PlayerActivatedUnlocks != null)
            PlayerActivatedUnlocks.Clear();
    }

    public static void EventTimedOfferPurchased(string id)
    {
        // Adding an id that is already present is a no-op on a HashSet.
        EventTimedOffersPurchased.Add(id);
    }

    public static bool DidPurchaseEventTimedOffer(string id)
    {
        return EventTimedOffersPurchased.Contains(id);
    }
}
