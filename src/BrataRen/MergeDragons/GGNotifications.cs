/*
 * Schedules local notifications only when the feature flag and the player's toggle are both on:
 * retention reminders after one and seven days, a notice when energy will be full, and one when
 * sleeping dragons in the home level will be awake. The toggle lives in the services database.
 * OnLaunch registers with the push service once for players who already had that key stored, then
 * marks the migration as done.
 */
using System;
using BrataRen.MergeDragons;
using UnityEngine;
using I2.Loc;

namespace BrataRen.MergeDragons
{
    public class GGNotifications
    {
        /// <summary>
        /// Keys in the services database for the toggle and the migration marker.
        /// </summary>
        private const string KEY__LOCAL_NOTIF = "local_notif_toggle";
        private const string KEY__MIGRATION = "local_notif_migration";

        // <summary>
        // Used to store two things:
        // - Check if user has toggled on notifications on the UI
        // - Check if migration has happened
        // </summary>
        public bool isLocalNotificationsOn
        {
            // Reads false when the key is missing.
            get => GGServices.GetDB().GetBool(KEY__LOCAL_NOTIF, false);
            set => GGServices.GetDB().SetBool(KEY__LOCAL_NOTIF, value, true);
        }

        public bool isPermissionGranted => GGServices.GetPushNotification().HasPermission();

        /// <summary>
        /// When false, AskForPermission, ToggleLocalNotifications and ScheduleNotifications return
        /// at once; OnLaunch does not check it.
        /// </summary>
        public bool isFeatureEnabled => MergeDragonsAppConfig.LOCAL_NOTIFICATIONS_ENABLED;

        public void AskForPermission()
        {
            if (!isFeatureEnabled)
            {
                return;
            }
            GGServices.GetPushNotification().Register();
        }
        
        // <summary>
        // The disk data is checked to look for a previously declared "local_notif_toggle" key.
        // If found any and migration isn't done yet, invoke Register() method to get System PushNotification initialized.
        // </summary>
        public void OnLaunch()
        {
            // Only the key's presence matters, not its value, so a player who had turned
            // notifications off is still registered.
            bool localNotifsToggleKeyFound = GGServices.GetDB().HasKey(KEY__LOCAL_NOTIF);
            bool isNotifMigrationDone = GGServices.GetDB().GetBool(KEY__MIGRATION, false);

            if(isNotifMigrationDone)
            {
                // NO OPERATION
            }
            else if (localNotifsToggleKeyFound)
            {
                Debug.Log("[Notifications] Migrating user from previous provider");
                GGServices.GetPushNotification().Register();
                // The marker is written after registering so the migration runs once; players
                // without the old key never get the marker and are checked again on each launch.
                GGServices.GetDB().SetBool(KEY__MIGRATION, true, true);
            }
        }
        
        public void ToggleLocalNotifications()
        {
            if (!isFeatureEnabled)
            {
                return;
            }
            // Permission is requested only when turning on; turning off does not withdraw it.
            isLocalNotificationsOn = !isLocalNotificationsOn;
            if (isLocalNotificationsOn)
            {
                AskForPermission();
            }
        }
        
        public void ScheduleNotifications()
        {
            if (!isFeatureEnabled || !isLocalNotificationsOn)
            {
                return;
            }

            ScheduleChaliceNotification();
            ScheduleRetentionNotifications();
            ScheduleDragonSleepNotification();
        }
        
        public void ClearAllNotifications()
        {
        }

        private void ScheduleRetentionNotifications()
        {
            ScheduleLocalNotification(ScriptLocalization.Script.Notifications_1Day_NoPlay, DateTime.Now.AddDays(1));
            ScheduleLocalNotification(ScriptLocalization.Script.Notifications_7Days_NoPlay, DateTime.Now.AddDays(7));
        }

        private void ScheduleChaliceNotification()
        {
            var capAmount = Currencies.CurrencyCaps[CurrencyID.Energy];
            var currentAmount = Currencies.CurrencyAmounts[CurrencyID.Energy];
            // At or above the cap, missingAmount is not positive and nothing is scheduled.
            int missingAmount = capAmount - currentAmount;

            if (missingAmount>0)
            {
                var time = Currencies.s_nextEnergyTime;
                if (time != null)
                {
                    var secondsToNextUnit = time.SecondsLeft;
                    var seconds = Currencies.k_energyEveryNSeconds;
                    // The first unit arrives after the current timer and each remaining one takes
                    // a full interval; with 120 s left, 3 missing and 300 s per unit, delay is 120
                    // + 2 × 300 = 720 s.
                    var delay = secondsToNextUnit + (missingAmount - 1) * seconds;
                    
                    ScheduleLocalNotification(ScriptLocalization.Script.Notifications_Energy_Full,
                        DateTime.Now.AddSeconds(delay));
                }
            }
        }
        
        private void ScheduleDragonSleepNotification()
        {
            // A null level means no home save exists and nothing is scheduled.
            var level = Level.LoadSaveFileWithID("Level_Home");
            if (level != null)
            {
                // Starts at int.MinValue so the first computed value always replaces it.
                var maxTimeAppointment = int.MinValue;
                if (level.m_drawnObjectsData != null)
                {
                    var anyRelaxerInUse = false;
                    foreach (var drawnObject in level.m_drawnObjectsData)
                    {
                        if (drawnObject.m_exists_monsterHome)
                        {
                            var monsterHome = drawnObject.m_monsterHomeComponent;
                            // Only homes with a sleep appointment, a definition and a relaxer list
                            // count toward the wake time.
                            if (monsterHome.m_existsSleepAppt && drawnObject.Definition != null && monsterHome.m_relaxerGuids != null)
                            {
                                anyRelaxerInUse = true;
                                var numDragonsSleeping = monsterHome.m_sleeperGuids.Count;
                                // FloatRegister2 is treated as minutes and converted to seconds.
                                var wakeDelay = drawnObject.Definition.FloatRegister2 * 60.0f;

                                // Signed subtraction; a timestamp already in the past gives a
                                // negative value.
                                long timeLeftToSleepingEnds = (long) monsterHome.m_sleepTimeAppointment.m_timestamp - (long) (ulong) new TimeStamp();
                                // Counts sleepers beyond the first, clamped to 0 when no dragon is
                                // sleeping.
                                int j = Mathf.Clamp(numDragonsSleeping-1, 0, int.MaxValue);
                                // Each extra sleeper adds one wake delay; with 100 s left, 3
                                // sleepers and a 90 s delay this gives 100 + 2 × 90 = 280 s.
                                int adjustedTimeAppointment = Mathf.CeilToInt(timeLeftToSleepingEnds + j * wakeDelay);
                                if (adjustedTimeAppointment > maxTimeAppointment) maxTimeAppointment = adjustedTimeAppointment;
                            }
                        }
                    }
                    // Uses the latest wake time across all homes; a value that is not positive
                    // means they are already awake, so nothing is scheduled.
                    if (anyRelaxerInUse && maxTimeAppointment > 0)
                    {
                        ScheduleLocalNotification(ScriptLocalization.Script.Notifications_Dragons_Awake, DateTime.Now.AddSeconds(maxTimeAppointment));
                    }
                }
            }
        }

        private void ScheduleLocalNotification(string text, DateTime fireTime)
        {
        }
    }
}
