/*
 * Gathers state from Currencies, Game, Level, Monster and several managers into one versioned
 * player record. GetSaveDataObject collects it, Write and Read stream it, and
 * InitGameWithLoadedPlayerData pushes it back into the game. The fields that Read takes without
 * checks are the format 1 core. Each later format adds a block at the end, and Read checks the
 * stored format before reading each block. Six managers and controllers receive the whole object
 * through OnSave and OnLoad, so they can fill in and use their own fields.
 */
using System;


using System.Collections.Generic; // List, Dictionary
using UnityEngine;


/// <summary>
/// Data class that all of the player's MANUALLY SAVED data is stored inside of. This class has all of the
/// SaveData objects sub-contained within it that are sub-saveable (i.e. this is the complete top-level data class for everything we need to save)
/// </summary>
public class SaveData_PlayerData : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 16;
	
	const string k_playerDataFileName = "_playerData";

	// ------- ADD YOUR DATA (VARIABLES, OBJECTS) BELOW HERE --------- //
	public ulong m_guidCounter; // value of unique ID counter for DrawnObject class

	// MAGIC NUMBER WARNING - be sure the number of indexes here matches CurrencyID.Length
	// CAP
	public int m_cap_emblems;
	public int m_cap_stone;
	public int m_cap_premium;
	public int m_cap_energy;

	// QUANTITY
	public int m_emblems;
	public int m_stone;
	public int m_premium;
	public int m_energy;


	// ENERGY TIMER
	public SaveData_TimeStamp m_saveDataNextEnergyTimestamp;

	// Monster Harvesting
	public int m_earnedAdditionalConcurrentHarvesters;

	//-- LEVEL / HOME --
	public string m_mostRecentHomeID;
	public bool m_unlockedAnyCamps;
	public bool m_wasSavedInLevel;
	/// <summary>
	/// This is written and read only when m_wasSavedInLevel is true; otherwise it stays null.
	/// </summary>
	public string m_savedInLevelID;

	// - bools/communication with menu/bottom info bar - 
	public bool m_showingInfoBar;

	public bool m_scrollLockActive;
	public bool m_optOutFromAnalytics;

	// Permanent Cost Increment Manager
	public SaveData_PermaCostIncs m_permaCostIncs;

	// Shop Save Manager
	public SaveData_Shop m_shopSaveData;

	// Purple Star Manager
	public SaveData_PurpleStarManager m_purpleStarManagerData;

	public bool m_notificationsPermission_asked_1;
	public bool m_notificationsPermission_asked_2;

	/// <summary>
	/// Read appends to these lists instead of replacing them, so they hold only the loaded entries
	/// when Read runs on a new instance, as the reader constructor does.
	/// </summary>
	public List<int> spawnedStarGoals = new List<int>();

	public List<string> purchasedAlarmIds = new List<string>();

	// Sleep Reduction
	public int totalSleepReduction;

	// Event Currency
	public int eventCurrencyValue;

	// Free gacha timer
	public long timeOfLastFreeGacha;

	// List of events that have been started and need the alarm manually turned off
	public List<string> startedEvents = new List<string>();

	// Event end time
	public long timeOfEventEnd;

	// DAILY CHEST
	public long timeOfLastDailyChest;
	public int totalDailyChestsReceived;

	// VICTORY CHEST
	public List<SaveData_VictoryChest> victoryChestsInventory = new List<SaveData_VictoryChest>();
	public SaveData_DailyQuest m_dailyQuestData;

	// Events data
	public List<SaveData_Event> eventsData = new List<SaveData_Event>();

	public bool HasReceivedFreeTimeBoost;

	// Life stuff


	// MAGIC NUMBER WARNING - be sure the number of indexes here matches CurrencyID.Length
	// CAP
	public int m_cap_life;
	public int m_life;

	// LIFE TIMER
	public SaveData_TimeStamp m_saveDataNextLifeTimestamp;

	// Challenge stuff

	// number of spins
	public int m_numberOfSpins = 0;

	// riggedSpinNumber
	public int m_riggedSpinNumber = -1;

	// Events data
	public List<SaveData_Event_Challenge> eventsData_Challenge = new List<SaveData_Event_Challenge>();

    // Booster Quantity
    public int m_boosterShovelQuantity;
    public int m_boosterBombQuantity;
    public int m_boosterSwapperQuantity;

	//BUILD CHAIN REACTIONS
	public bool m_campMergeRequiresOverlap;
	/// <summary>
	/// True stays the value for files older than format 14, which carry no value for this field.
	/// </summary>
	public bool m_campAllowChainReactions = true;

	////Flying Dragon
	public SaveData_TimeStamp m_dragonWakingTimestamp;
	/// <summary>
	/// The -1 stays for files older than format 16, because Read sets this field only at the
	/// current format.
	/// </summary>
	public int m_totalDragonActions = -1;
	// ------- ADD YOUR DATA (VARIABLES, OBJECTS) ABOVE HERE --------- //
	


	public static string SaveFileName { get { return k_playerDataFileName + ".txt"; } }
	public static string TempSaveFileName { get { return k_playerDataFileName + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName { get { return k_playerDataFileName + "_BACKUP" + ".txt"; } }

	public SaveData_PlayerData()
	{
	}

    public SaveData_PlayerData(GGBinaryReader r) { Read(r); }


    /// <summary>
    /// Each value must be written in the same order Read takes it. New fields go at the end,
    /// together with a matching format-gated read.
    /// </summary>
    public void Write(GGBinaryWriter w)
	{
		w.Write(Format);
		
		// ------- ADD YOUR SAVE CODE BELOW HERE --------- //
		w.Write( m_guidCounter );

		//MAGIC NUMBER CHECKPOINT
		w.Write( this.m_cap_emblems );
		w.Write( this.m_cap_stone );
		w.Write( this.m_cap_premium );
		w.Write( this.m_cap_energy );

		w.Write( this.m_emblems );
		w.Write( this.m_stone );
		w.Write( this.m_premium );
		w.Write( this.m_energy );
		// The nested timestamp and manager objects must not be null here; GetSaveDataObject fills
		// them before a write.
		this.m_saveDataNextEnergyTimestamp.Write( w);

		
		// Monster Harvesting
		w.Write( m_earnedAdditionalConcurrentHarvesters );

		w.Write( m_mostRecentHomeID );
		w.Write( this.m_unlockedAnyCamps );
        w.Write( this.m_optOutFromAnalytics );
		w.Write( m_wasSavedInLevel );
		// The level ID follows the flag only when the flag is true. Read checks the same flag to
		// decide whether the string is there.
		if ( m_wasSavedInLevel ) w.Write( m_savedInLevelID );

		w.Write( m_showingInfoBar );
		w.Write( m_scrollLockActive );

		m_permaCostIncs.Write( w);
		m_shopSaveData.Write( w);


		w.Write( m_notificationsPermission_asked_1);
		w.Write( m_notificationsPermission_asked_2);

		//v4
		w.Write(spawnedStarGoals.Count);
		foreach(int spawnedstargoal in spawnedStarGoals)
		{
			w.Write(spawnedstargoal);
		}

		w.Write(purchasedAlarmIds.Count);
		foreach(string alarmid in purchasedAlarmIds)
		{
			w.Write(alarmid);
		}

		w.Write(totalSleepReduction);

		//v5
		w.Write(eventCurrencyValue);

		w.Write(timeOfLastFreeGacha);

		//v7
		w.Write(startedEvents.Count);
		foreach(string entry in this.startedEvents)
		{
			w.Write(entry);
		}

		//v8
		w.Write(timeOfEventEnd);

		//v9
		w.Write(timeOfLastDailyChest);
		w.Write(this.totalDailyChestsReceived);
		w.Write(this.victoryChestsInventory.Count);
		foreach(SaveData_VictoryChest entry in this.victoryChestsInventory)
		{
			entry.Write(w);
		}

		// m_dailyQuestData is written on every save; GetSaveDataObject sets it from the
		// DailyQuestManager.
		this.m_dailyQuestData.Write(w);

		//v10
		w.Write(this.eventsData.Count);
		foreach(SaveData_Event entry in this.eventsData)
		{
			entry.Write(w);
		}

		w.Write(this.HasReceivedFreeTimeBoost);

		//v12
		w.Write(this.m_cap_life);
		w.Write(this.m_life);
		// The life cap, the current life and the life timer make up the format 12 block, along
		// with spin and challenge data.
		this.m_saveDataNextLifeTimestamp.Write( w);

		w.Write(this.m_numberOfSpins);

		w.Write(this.m_riggedSpinNumber);
		
		w.Write(this.eventsData_Challenge.Count);
		foreach(SaveData_Event_Challenge entry in this.eventsData_Challenge)
		{
			entry.Write(w);
		}

        //v13
        w.Write(this.m_boosterShovelQuantity);
        w.Write(this.m_boosterBombQuantity);
        w.Write(this.m_boosterSwapperQuantity);

		//v14
		w.Write(this.m_campMergeRequiresOverlap);
		w.Write(this.m_campAllowChainReactions);

		//v15
		this.m_dragonWakingTimestamp.Write(w);

		w.Write(this.m_totalDragonActions);
		// ------- ADD YOUR SAVE CODE ABOVE HERE --------- //
	}

	public void Read(GGBinaryReader r)
	{
		int formatVersion = r.Read<int>();
	
		// ------- ADD YOUR LOAD CODE BELOW HERE --------- //
		m_guidCounter = r.Read<ulong>();

		this.m_cap_emblems = r.Read<int>();
		this.m_cap_stone = r.Read<int>();
		this.m_cap_premium = r.Read<int>();
		this.m_cap_energy = r.Read<int>();

		this.m_emblems = r.Read<int>();
		this.m_stone = r.Read<int>();
		this.m_premium = r.Read<int>();
		this.m_energy = r.Read<int>();
		m_saveDataNextEnergyTimestamp = new SaveData_TimeStamp(r);

		m_earnedAdditionalConcurrentHarvesters = r.Read<int>();

		m_mostRecentHomeID = r.Read<string>();
		this.m_unlockedAnyCamps = r.Read<bool>();
        this.m_optOutFromAnalytics = r.Read<bool>();
		m_wasSavedInLevel = r.Read<bool>();
		if ( m_wasSavedInLevel ) m_savedInLevelID = r.Read<string>();

		m_showingInfoBar = r.Read<bool>();
		m_scrollLockActive = r.Read<bool>();

		m_permaCostIncs = new SaveData_PermaCostIncs(r);
		m_shopSaveData = new SaveData_Shop(r);

		// Format 1 files carry a purple star block that Write no longer produces. It is read here
		// only so the reads after it stay lined up.
		if(formatVersion < 2)
		{
			m_purpleStarManagerData = new SaveData_PurpleStarManager(r);
		}

		if ( formatVersion >= 3)
		{
			m_notificationsPermission_asked_1 = r.Read<bool>();
			m_notificationsPermission_asked_2 = r.Read<bool>();
		}
		else
		{
			// Older files had no permission flags, so both flags are cleared so that the prompts
			// count as not yet shown.
			m_notificationsPermission_asked_1 = false;
			m_notificationsPermission_asked_2 = false;
		}

		//v4
		if(formatVersion >= 4)
		{
			// Each list is rebuilt by reading a count and then that many items, appended in stream
			// order.
			int count = r.Read<int>();
			for(int i = 0; i < count; ++i)
			{
				spawnedStarGoals.Add(r.Read<int>());
			}

			count = r.Read<int>();
			for(int i = 0; i < count; ++i)
			{
				this.purchasedAlarmIds.Add(r.Read<string>());
			}

			this.totalSleepReduction = r.Read<int>();
		}

		//v5
		if(formatVersion >= 5)
		{
			this.eventCurrencyValue = r.Read<int>();
		}
		else
		{
			// An explicit zero here, and for the gacha time below, resets any earlier value when
			// the file predates the field.
			this.eventCurrencyValue = 0;
		}
		
		if(formatVersion >= 6)
		{
			this.timeOfLastFreeGacha = r.Read<long>();
		}
		else
		{
			this.timeOfLastFreeGacha = 0;
		}

		//v7
		if(formatVersion >= 7)
		{
			int count = r.Read<int>();
			for(int i = 0; i < count; ++i)
			{
				this.startedEvents.Add(r.Read<string>());
			}
		}
		
		//v8
		if(formatVersion >= 8)
		{
			// This has no else branch, so an older file keeps the field's current value, which is
			// zero on a fresh instance.
			this.timeOfEventEnd = r.Read<long>();
		}

		//v9
		if(formatVersion >= 9)
		{
			this.timeOfLastDailyChest = r.Read<long>();
			this.totalDailyChestsReceived = r.Read<int>();
			int count = r.Read<int>();
			for(int i = 0; i < count; ++i)
			{
				this.victoryChestsInventory.Add(new SaveData_VictoryChest(r));
			}

			// Files before format 9 leave m_dailyQuestData null.
			this.m_dailyQuestData = new SaveData_DailyQuest(r);
		}
		else
		{
			this.timeOfLastDailyChest = 0;
			this.totalDailyChestsReceived = 0;
		}

		//v10
		if(formatVersion >= 10)
		{
			int count = r.Read<int>();
			for(int i = 0; i < count; ++i)
			{
				this.eventsData.Add(new SaveData_Event(r));
			}
		}

		if(formatVersion >= 11)
			this.HasReceivedFreeTimeBoost = r.Read<bool>();

		//v12
		if(formatVersion >= 12)
		{
			// Files before format 12 leave m_cap_life at 0 and the life timestamp null.
			// InitGameWithLoadedPlayerData treats both as signs of an older save.
			m_cap_life = r.Read<int>();
			m_life = r.Read<int>();
			m_saveDataNextLifeTimestamp = new SaveData_TimeStamp(r);
			
			this.m_numberOfSpins = r.Read<int>();

			this.m_riggedSpinNumber = r.Read<int>();

			int count = r.Read<int>();
			for(int i = 0; i < count; ++i)
			{
				this.eventsData_Challenge.Add(new SaveData_Event_Challenge(r));
			}
		}

        //v13
        if (formatVersion >= 13)
        {
            this.m_boosterShovelQuantity = r.Read<int>();
            this.m_boosterBombQuantity = r.Read<int>();
            this.m_boosterSwapperQuantity = r.Read<int>();
        }

		//v14
		if(formatVersion >= 14)
		{
			this.m_campMergeRequiresOverlap = r.Read<bool>();
			this.m_campAllowChainReactions = r.Read<bool>();
		}

		if(formatVersion >= 15)
		{
			this.m_dragonWakingTimestamp = new SaveData_TimeStamp(r);
		}

		// This compares against Format, currently 16, so the block is read only from files of the
		// current format.
		if(formatVersion >= Format)
		{
			this.m_totalDragonActions = r.Read<int>();
		}
		// ------- ADD YOUR LOAD CODE ABOVE HERE --------- //
	}

	#region Static Functions for Working With Save Data

	public static SaveData_PlayerData GetSaveDataObject()
	{
		SaveData_PlayerData dataObject = new SaveData_PlayerData();
		// The static unique-ID counter is saved so that IDs given out after a load keep counting
		// up from where they stopped.
		dataObject.m_guidCounter = DrawnObject.s_guidCounter;

		dataObject.m_cap_emblems = Currencies.CurrencyCaps[CurrencyID.Emblems];
		dataObject.m_cap_stone = Currencies.CurrencyCaps[CurrencyID.Stone];
		dataObject.m_cap_premium = Currencies.CurrencyCaps[CurrencyID.Premium];
		dataObject.m_cap_energy = Currencies.CurrencyCaps[CurrencyID.Energy];
		dataObject.m_cap_life = Currencies.CurrencyCaps[CurrencyID.Life];

		dataObject.m_emblems = Currencies.Emblems;
		dataObject.m_stone = Currencies.Stone;
		dataObject.m_premium = Currencies.Premium;
		dataObject.m_energy = Currencies.Energy;
		dataObject.m_life = Currencies.Life;

        dataObject.m_boosterShovelQuantity = Currencies.Booster_Shovel;
        dataObject.m_boosterBombQuantity = Currencies.Booster_Bomb;
        dataObject.m_boosterSwapperQuantity = Currencies.Booster_Swapper;
        

		// Each timer is turned into its own saveable form, which the loader turns back into a
		// TimeStamp.
		dataObject.m_saveDataNextEnergyTimestamp = Currencies.s_nextEnergyTime.GetSaveDataObject();
		dataObject.m_saveDataNextLifeTimestamp = Currencies.s_nextLifeTime.GetSaveDataObject();

		dataObject.m_earnedAdditionalConcurrentHarvesters = Monster.s_earnedAdditionalConcurrentHarvesters;

		// MOST RECENT HOME
		dataObject.m_mostRecentHomeID = Game.Instance.m_mostRecentHomeID;
		dataObject.m_unlockedAnyCamps = Level.UnlockedAnyCamps;
		// If the game was in a level, that level's ID is stored so the next load can restore
		// GamePreviouslyExitedOnLevelID.
		dataObject.m_wasSavedInLevel = Game.InLevelOrHome;
		if ( dataObject.m_wasSavedInLevel ) dataObject.m_savedInLevelID = Game.Instance.CurrentLevel.ID;

		// other
		dataObject.m_showingInfoBar = Game.Instance.ShowingObjectInfoBar;
		dataObject.m_scrollLockActive = Game.Instance.ScrollLock_SavedState;

		dataObject.m_campMergeRequiresOverlap = Game.CampMergeRequiresOverlapToInitiate;
		dataObject.m_campAllowChainReactions = Game.CampAllowChainReactions;

		// Permanent Cost Increment Save Manager
		dataObject.m_permaCostIncs = PermaCostIncManager.GetSaveDataObject(); 

		// Shop Save Manager
		dataObject.m_shopSaveData = ShopSaveManager.GetSaveDataObject();

		dataObject.m_notificationsPermission_asked_1 = Game.Instance.NotificationPermissionPromptShown_1;
		dataObject.m_notificationsPermission_asked_2 = Game.Instance.NotificationPermissionPromptShown_2;

		dataObject.m_dailyQuestData = Game.Instance.DailyQuestManager.GetSaveDataObject();

        dataObject.m_boosterShovelQuantity = Currencies.Booster_Shovel;
		dataObject.m_boosterBombQuantity = Currencies.Booster_Bomb;
		dataObject.m_boosterSwapperQuantity = Currencies.Booster_Swapper;

		// The managers run after the fixed fields are set, and each adds its own data to this same
		// object before it is returned.
		BrataRen.MergeDragons.GGAlarmClockManager.OnSave( dataObject );
		BrataRen.MergeDragons.GGEventManager.OnSave( dataObject );
		BrataRen.MergeDragons.GGDailyChestsManager.OnSave( dataObject );
		BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.OnSave( dataObject );
		GGChallengeLevelController.OnSave( dataObject );
		GGDragonSleepingController.OnSave( dataObject );

		return dataObject;
	}


	public void InitGameWithLoadedPlayerData()
	{
		Debug.Log("InitGameWithLoadedPlayerData");
		// -- LOAD ALL KEY DATA TO GAME OBJECTS HERE -- //
		DrawnObject.s_guidCounter = m_guidCounter;

		Currencies.CurrencyCaps[CurrencyID.Emblems] = this.m_cap_emblems;
		Currencies.CurrencyCaps[CurrencyID.Stone] = m_cap_stone;
		Currencies.CurrencyCaps[CurrencyID.Premium] = m_cap_premium;
		Currencies.CurrencyCaps[CurrencyID.Energy] = m_cap_energy;

		//support older saves - apply currency base value if there were no capability to obtain the currency previously
		if(m_cap_life == 0)
		{
			Currencies.CurrencyCaps[CurrencyID.Life] = Globals.CurrencyBaseStorageAmounts[CurrencyID.Life];
			Currencies.Life = Globals.CurrencyBaseStorageAmounts[CurrencyID.Life];
		}
		else
		{
			Currencies.CurrencyCaps[CurrencyID.Life] = m_cap_life;
			Currencies.Life = m_life;
		}

		Currencies.Emblems = m_emblems; 
		Currencies.Stone = m_stone; 
		Currencies.Premium = m_premium; 
		Currencies.Energy = m_energy;

        Currencies.Booster_Shovel = m_boosterShovelQuantity;
        Currencies.Booster_Bomb = m_boosterBombQuantity;
        Currencies.Booster_Swapper = m_boosterSwapperQuantity;
		

		// The energy timer is always rebuilt from saved data. The life timer below falls back to a
		// fresh k_lifeEveryNSeconds timer when no saved timestamp exists.
		Currencies.s_nextEnergyTime = new TimeStamp( m_saveDataNextEnergyTimestamp);

		//support older saves - set the currency to default
		if(m_saveDataNextLifeTimestamp == null)
			Currencies.s_nextLifeTime = new TimeStamp(Currencies.k_lifeEveryNSeconds);
		else
			Currencies.s_nextLifeTime = new TimeStamp( m_saveDataNextLifeTimestamp);
		

		// Monster Harvesting
		Monster.s_earnedAdditionalConcurrentHarvesters = m_earnedAdditionalConcurrentHarvesters;

		Game.Instance.m_mostRecentHomeID = m_mostRecentHomeID;
		Level.UnlockedAnyCamps = m_unlockedAnyCamps;
		// When the save was not made in a level, GamePreviouslyExitedOnLevelID is left as it was.
		if ( m_wasSavedInLevel )
			Game.Instance.GamePreviouslyExitedOnLevelID = m_savedInLevelID;

		Game.Instance.ShowingObjectInfoBar = m_showingInfoBar;
		Game.Instance.ScrollLock_SavedState = m_scrollLockActive;

		Game.CampMergeRequiresOverlapToInitiate = m_campMergeRequiresOverlap;
		Game.CampAllowChainReactions = m_campAllowChainReactions;

		// Permanent Cost Increment Save Manager
		PermaCostIncManager.InitFromSaveData(m_permaCostIncs);
		
		// Shop Save Manager
		ShopSaveManager.InitFromSaveData(m_shopSaveData);		

		// Notifications
		Game.Instance.NotificationPermissionPromptShown_1 = m_notificationsPermission_asked_1;
		Game.Instance.NotificationPermissionPromptShown_2 = m_notificationsPermission_asked_2;

		// The managers load in the same order as they saved, each reading its own fields from this
		// object.
		BrataRen.MergeDragons.GGAlarmClockManager.OnLoad( this);
		BrataRen.MergeDragons.GGEventManager.OnLoad( this);
		BrataRen.MergeDragons.GGDailyChestsManager.OnLoad( this);
		BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.OnLoad( this);
		GGChallengeLevelController.OnLoad( this);
		GGDragonSleepingController.OnLoad( this);
	}
	#endregion
}
