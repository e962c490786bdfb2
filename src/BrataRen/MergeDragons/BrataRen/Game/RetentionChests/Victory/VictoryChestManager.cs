/*
 * Keeps a three-slot inventory of victory reward chests in static state shared by every caller. A
 * chest goes into the first empty slot, is started unlocking by index and is emptied on
 * collection. Adding, starting and collecting raise UpdatedChests and send an analytics event.
 * OnSave appends every slot to the save object, and OnLoad copies saved slots back into the
 * existing slot objects by index. The class also picks a tier from the home level's healed-land
 * count and formats time spans with localized units.
 */
using UnityEngine;

using System;
using I2.Loc;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
	/// <summary>
	/// Victory chest manager.
	/// </summary>
	public class VictoryChestManager
	{
        /// <summary>
        /// Starts with an empty delegate, so raising it needs no null check when there are no
        /// subscribers.
        /// </summary>
        public static event Action UpdatedChests = delegate { };

        public static bool FeatureIsActive()
        {
            return MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED;
        }

		#region static
        /// <summary>
        /// Inclusive upper bounds for tiers 0 and 1. Healed land of 199 is tier 0, 200 is tier 1
        /// and 375 is tier 2.
        /// </summary>
        static int[] CHEST_THRESHOLDS = new int[] { 199, 374 };
		public static VictoryChestVO[] chestsInventory = new VictoryChestVO[]{ new VictoryChestVO(), new VictoryChestVO(), new VictoryChestVO() };

		public static int chestCount = 3;
		#endregion

		#region public
        public static void DeleteChestsInventory()
        {
            // Swaps in fresh slot objects, so any reference held to an old slot no longer reflects
            // the inventory.
            chestsInventory = new VictoryChestVO[] { new VictoryChestVO(), new VictoryChestVO(), new VictoryChestVO() };
        }

		public static int GetCurrentTierIndex()
		{
			if ( LevelDataManager.LevelData[ "Level_Home" ].HomeStats != null )
			{
				int amtLandHealed = LevelDataManager.LevelData[ "Level_Home" ].HomeStats.m_healedLand;
				if( amtLandHealed <= CHEST_THRESHOLDS[ 0 ] )
				{
					return 0;
				}
				else if( amtLandHealed <= CHEST_THRESHOLDS[ 1 ] )
				{
					return 1;
				}
				return 2;
			}
			// Without home stats the tier defaults to 0.
			return 0;
		}

		public static void AddNewChestToInventory( string prefabName )
		{
			if( IsThereFreeSpace() )
			{
                // Sent before the chest is placed, so the occupied-slot count excludes the new
                // chest.
                GGAnalyticsHelper.SendRewardChestEvent( "victory", "received", prefabName, NumberOfOccupiedSlots(), -1 );
				foreach( VictoryChestVO chestVO in chestsInventory )
				{
					// Look for the first empty chest slot.
					if( chestVO.m_chestPrefabName == VictoryChestVO.k_Empty )
					{
						// Set chest data.
						chestVO.m_chestPrefabName = prefabName;
						chestVO.m_timeUnlockStarted = DateTime.Now;
						// The new chest starts in the not-unlocking state.
						chestVO.m_hasStartedUnlocking = false;
                        UpdatedChests();
						Debug.Log( "[BRATAREN] Victory Chest: Added chest" );
						break; // Found an empty chest slot, don't execute the entire cycle.
					}
				}
				return;
			}
			// A full inventory drops the chest and shows this error instead.
			GuiManager.ErrorMessage("Tried to add victory chest to inventory but it's full.");
		}

		#region save/load stuff
		public static void OnLoad( SaveData_PlayerData data )
		{
			// Copies field by field into the existing slot objects. Slots beyond the saved count
			// keep their current contents.
			for( int i = 0; i < data.victoryChestsInventory.Count; i++ )
			{
				VictoryChestVO victoryChestVO = data.victoryChestsInventory[ i ].ToVictoryChestVO();
				chestsInventory[ i ].m_chestPrefabName = victoryChestVO.m_chestPrefabName;
				chestsInventory[ i ].m_timeUnlockStarted = victoryChestVO.m_timeUnlockStarted;
				chestsInventory[ i ].m_hasStartedUnlocking = victoryChestVO.m_hasStartedUnlocking;
			}
		}

		public static void OnSave( SaveData_PlayerData data )
		{
			// Appends rather than replacing, and writes every slot, empty ones included.
			foreach( VictoryChestVO chestVO in chestsInventory )
			{
				SaveData_VictoryChest saveChestObject = chestVO.ToSaveData();
				data.victoryChestsInventory.Add( saveChestObject );
			}
		}
		#endregion

		#region states
		public static int NumberOfOccupiedSlots()
		{
			int count = 0;
			foreach( VictoryChestVO chestVO in chestsInventory )
			{
				if( chestVO.m_chestPrefabName != VictoryChestVO.k_Empty )
				{
					count++;
				}
			}
			return count;
		}

		public static bool IsThereFreeSpace()
		{
			foreach(VictoryChestVO chestVO in chestsInventory)
			{
				if( chestVO.m_chestPrefabName == VictoryChestVO.k_Empty )
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsUnlockingInProgress()
		{
			foreach( VictoryChestVO chestVO in chestsInventory )
			{
				// A chest counts as unlocking from StartUnlocking until IsReady reports true.
				if( chestVO.m_hasStartedUnlocking && !chestVO.IsReady() )
				{
					return true;
				}
			}
			return false;
		}

		public static VictoryChestVO GetChestCurrentlyUnlocking()
		{
			foreach( VictoryChestVO chestVO in chestsInventory )
			{
				if( chestVO.m_hasStartedUnlocking && !chestVO.IsReady() )
				{
					return chestVO;
				}
			}
			// No chest is mid-unlock.
			return null;
		}

		public static bool CanStartUnlocking()
		{
			return !IsUnlockingInProgress();
		}
		#endregion

		public static void CollectChest( int chestIndex, bool isSkipped = false )
		{
			VictoryChestVO chestVO = chestsInventory[ chestIndex ];
            string collectionType = isSkipped ? "unlock_skipped" : "collected";
            // Read before SetEmpty clears the slot, so the occupied count sent still includes this
            // chest.
            int timeToUnlockForAnalytics = chestVO.TimeToUnlockInSeconds();
            GGAnalyticsHelper.SendRewardChestEvent( "victory", collectionType, chestVO.m_chestPrefabName, NumberOfOccupiedSlots(), timeToUnlockForAnalytics );

			chestVO.SetEmpty();
			// Persists the emptied slot right away.
			GGSaveLoad.SavePlayerData( SaveData_PlayerData.GetSaveDataObject() );
            UpdatedChests();
		}

		public static string FormatTimeSpanWithUnits( TimeSpan timeSpan )
		{
			if( timeSpan.Ticks < 0 )
			{
				// A negative span shows as zero seconds.
				return string.Format( ScriptLocalization.Script.Time_Second_Unit, 0 );
			}
			else if( timeSpan.TotalHours > 0 )
			{
				// Days are folded into hours: 1 day 2 h 5 min 7 s shows as 26 h, 5 min and 7 s.
				// Each unit's wording comes from a localized format string.
				return ( string.Format( "{0} {1} {2}", string.Format( ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + timeSpan.Days * 24 ), string.Format( ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes ), string.Format( ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds ) ) );
			}
			else if( timeSpan.TotalMinutes > 0 )
			{
				return ( string.Format( "{0} {1}", string.Format( ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes ), string.Format( ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds ) ) );
			}
			return string.Format( ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds );
		}

		public static string FormatHours( TimeSpan timeSpan )
		{
			// Shows whole hours only, with days folded in and minutes dropped: 1 day 2 h 59 min
			// gives 26.
			return string.Format( "{0}", string.Format( ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + timeSpan.Days * 24 ) );

		}

		public static void StartUnlocking( int chestIndex )
		{
			VictoryChestVO chestVO = chestsInventory[ chestIndex ];
			// Nothing here checks whether another chest is already unlocking; CanStartUnlocking is
			// a separate query.
			chestVO.StartUnlocking();
			UpdatedChests();
            GGAnalyticsHelper.SendRewardChestEvent( "victory", "unlock_started", chestVO.m_chestPrefabName, NumberOfOccupiedSlots(), -1 );

        }

        #region editor functions
        public static void Debug_ReduceUnlockTimeInUnlockingChest()
		{
			for( int i = 0; i < chestsInventory.Length; i++ )
			{
				VictoryChestVO chestVO = chestsInventory[ i ];
				if( chestVO.IsUnlocking() )
				{
					// Backdates the start so that about 30 seconds of unlocking remain: the start
					// becomes now, minus the full unlock time, plus 30 s.
					chestVO.m_timeUnlockStarted = ( DateTime.Now - chestVO.TimeToUnlockFromDefinition() ) + TimeSpan.FromSeconds( 30f );
				}
			}
		}
		#endregion

		public static void ChestIsNowReady()
		{
			// Only raises the change event; no slot changes here.
			UpdatedChests();
		}
		#endregion
	}
}
