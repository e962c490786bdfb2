using System;


using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Static daily reward timer; a chest unlocks 23 hours after the last claim.
    /// </summary>
    public class GGDailyChestsManager
    {
        //The daily chests that you get.
        private static TimeSpan dailyChestInterval = new TimeSpan( 23, 0, 0 );
        /// <summary>
        /// Local time is used here, as in OnLoad, which reads it back from the save.
        /// </summary>
        private static DateTime timeOfLastDailyChest = DateTime.Now - TimeSpan.FromDays( 5 ); //Now - five days (so that user doesn't have to wait to claim their day-one chest)
        private static int totalDailyFreeChestsReceived = 0;

        private const string plinthID = "DailyChestPlinth_Root";
        private static MatchObjectDefinition plinthDef = null;

        public static void OnLoad( SaveData_PlayerData data )
        {
            // The value is stored as a UTC file time and read back as local time, as the
            // comparisons below use DateTime.Now.
            timeOfLastDailyChest = DateTime.FromFileTime( data.timeOfLastDailyChest );
            totalDailyFreeChestsReceived = data.totalDailyChestsReceived;
        }

        public static void OnSave( SaveData_PlayerData data )
        {
            data.timeOfLastDailyChest = timeOfLastDailyChest.ToFileTimeUtc();
            data.totalDailyChestsReceived = totalDailyFreeChestsReceived;
        }

        public static bool IsDailyChestUnlocked()
        {
            return ( DateTime.Now > ( timeOfLastDailyChest + dailyChestInterval ) );
        }

        public static TimeSpan GetTimeUntilDailyChestUnlocked()
        {
            return ( timeOfLastDailyChest + dailyChestInterval - DateTime.Now );
        }

        public static void ResetDailyChestTimer()
        {
            timeOfLastDailyChest = DateTime.Now;
            totalDailyFreeChestsReceived++;
            // The player data is saved at once so a claimed chest cannot be claimed again after a
            // restart.
            GGSaveLoad.SavePlayerData( SaveData_PlayerData.GetSaveDataObject() );
        }

        public static string GetIdOfNextDailyChest()
        {
            return DailyChestDefinition.GetChestDefinitionAfterDays( totalDailyFreeChestsReceived ).ChestId;
        }

        public static int GetNextChestNumber()
        {
            // Counts 1-based and cycles through the definitions; for example, with 7 definitions
            // and 9 chests received this gives 3.
            return ( totalDailyFreeChestsReceived % DailyChestDefinition.Definitions.Count ) + 1;
        }

        public static int GetTotalChestsCollected()
        {
            return totalDailyFreeChestsReceived;
        }

        public static float GetFractionOfTimeLeft()
        {
            // This fraction goes past 1 once the timer has passed; for example, at 30 minutes
            // overdue it is about 1.02.
            return 1 - (float)( GetTimeUntilDailyChestUnlocked().TotalSeconds / dailyChestInterval.TotalSeconds );
        }

        public static void TryClaimChest()
        {
            if ( IsDailyChestUnlocked() )
            {

                string chestToDraw = GetIdOfNextDailyChest();

                DrawnObject objectToTrack = null;

                // The start point must be found before the chest is created, so the chest swoops
                // out of the plinth.
                Vector3 startingPos = GetStartingPointForChest();
                objectToTrack = DrawnObject.CreateAtPointAndSwoopToFreeCell( PrefabDB.GetPrefab( chestToDraw ), startingPos, null, PrefabDB.GetPrefab( "ParticleRoot_ShopBuyImpact" ) );

                FloatingText.CreateInfoText( "+" + objectToTrack.Definition.Name + "!", InfoTextColorID.Green, objectToTrack );

                Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Moon_GachaHit, 1 );

                //In edit mode, the screen is already zoomed out so we need this to make it zoom up to the pulled out object.
                CameraManager.Instance.SetFollowTarget( objectToTrack, true );

                //Reset the timer!
                ResetDailyChestTimer();

                GGAnalyticsHelper.SendRewardChestEvent( "loyalty", "collected", chestToDraw, -1, -1 );
            }
        }

        private static Vector3 GetStartingPointForChest()
        {
            // The plinth definition is cached once it is found; while it is missing, the lookup is
            // tried again on each call.
            if ( plinthDef == null && MatchObjectDefinition.Definitions.ContainsKey( plinthID ) )
            {
                plinthDef = MatchObjectDefinition.Definitions[plinthID];
            }
            if ( plinthDef != null && DrawnObject.DrawnObjectLists.ContainsKey( plinthDef ) && DrawnObject.DrawnObjectLists[plinthDef].Count > 0 )
            {
                return DrawnObject.DrawnObjectLists[plinthDef][0].DrawnCenter;
            }

            // With no plinth placed, the chest starts from the world origin.
            return Vector3.zero;
        }
    }
}
