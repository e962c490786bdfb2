/*
 * Tracks one victory chest slot: which chest prefab it holds, whether its timed unlock has begun,
 * and when it began. The k_Empty name marks an empty slot, and GetState works out Empty, Locked,
 * Unlocking or Ready from these three fields. Timing compares local DateTime.Now with the start
 * time and with the TimedUnlockSeconds of the chest's MatchObjectDefinition, which is looked up by
 * prefab name. ToSaveData copies the fields into a SaveData_VictoryChest and stores the start time
 * as a UTC file time.
 */
using System;
using UnityEngine;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    public class VictoryChestVO
    {
        /// <summary>
        /// Slot emptiness is decided only by string equality with this name, so any prefab with
        /// exactly this name would read as empty.
        /// </summary>
        public static string k_Empty = "Empty";

        public bool m_hasStartedUnlocking;
        public string m_chestPrefabName = k_Empty;
        public DateTime m_timeUnlockStarted = DateTime.Now;


        public SaveData_VictoryChest ToSaveData()
        {
            SaveData_VictoryChest saveData = new SaveData_VictoryChest();

            saveData.m_chestPrefabName = m_chestPrefabName;
            // The local start time is stored as a UTC Windows file-time count rather than as local
            // ticks.
            saveData.m_timeUnlockStarted = m_timeUnlockStarted.ToFileTimeUtc();
            saveData.m_hasStartedUnlocking = m_hasStartedUnlocking;

            return saveData;
        }


        public VictoryChestState GetState()
        {
            // An empty slot reports Empty whatever the unlocking flag says.
            if (m_chestPrefabName == k_Empty)
                return VictoryChestState.Empty;

            if (m_hasStartedUnlocking)
            {
                if (IsReady())
                    return VictoryChestState.Ready;
                else
                    return VictoryChestState.Unlocking;
            }

            // A chest whose unlock has not started stays Locked no matter how much time has
            // passed.
            return VictoryChestState.Locked;
        }

        public bool IsReady()
        {           
            // The chest is ready once the elapsed time reaches the duration, inclusive: 60 s
            // elapsed on a 60 s unlock is ready.
            return TimeSinceUnlockStarted() >= TimeToUnlockFromDefinition();
        }

        public TimeSpan TimeToUnlockFromDefinition()
        {
            return TimeSpan.FromSeconds(MatchObjectDefinition.Definitions[m_chestPrefabName].TimedUnlockSeconds);
        }

        public TimeSpan TimeSinceUnlockStarted()
        {
            // Uses local wall-clock time, so changing the device clock shifts this value.
            return DateTime.Now - m_timeUnlockStarted;
        }

        public int TimeToUnlockInSeconds()
        {
            // The result is truncated and clamped at zero. For example, 59.7 s left gives 59, and
            // 5 s past ready gives 0 rather than -5.
            return Mathf.Max(0, (int)((TimeToUnlockFromDefinition() - TimeSinceUnlockStarted()).TotalSeconds));
        }

        public void StartUnlocking()
        {
            m_hasStartedUnlocking = true;
            m_timeUnlockStarted = DateTime.Now;
            // Saves the whole player data right after the change, using
            // SaveData_PlayerData.GetSaveDataObject.
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public void SetEmpty()
        {
            m_hasStartedUnlocking = false;
            m_chestPrefabName = k_Empty;
            // Also resets the timestamp, which puts the slot back into its freshly constructed
            // state.
            m_timeUnlockStarted = DateTime.Now;
        }

        public bool IsNotEmpty()
        {
            return m_chestPrefabName != k_Empty;
        }

        public bool IsUnlocking()
        {
            return m_chestPrefabName != k_Empty && m_hasStartedUnlocking;
        }

        public string GetFormattedTimeRemaining()
        {
            // Unlike TimeToUnlockInSeconds this is not clamped, so a ready chest passes a negative
            // span to the formatter.
            var timeLeftToRead = TimeToUnlockFromDefinition() - TimeSinceUnlockStarted();

            return VictoryChestManager.FormatTimeSpanWithUnits(timeLeftToRead);
        }

        public double GetElapsedTimeFraction()
        {
            // This is elapsed over total time. It goes above 1 after the chest is ready; for
            // example 90 s of a 60 s unlock gives 1.5.
            return TimeSinceUnlockStarted().TotalMilliseconds / TimeToUnlockFromDefinition().TotalMilliseconds;
        }
    }
}
