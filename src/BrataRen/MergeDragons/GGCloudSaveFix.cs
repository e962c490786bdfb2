using System;
using UnityEngine;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Recovers cloud save from backend errors that have no known cause by redoing the device
    /// mapping: the stored flag that says this device's backend player is mapped to the user is
    /// cleared, the backend authenticates again (which maps them anew), and the player's active
    /// state is asked once more. The fix is tried at most once per launch, and after
    /// MAX_FAILED_FIX_ATTEMPTS fixes in a row without a successful request it is not tried any
    /// more until a request succeeds.
    /// </summary>
    public static class GGCloudSaveFix
    {
        private const string DB_KEY__FAILED_FIX_ATTEMPTS = "cloud_save_fix_attempts";
        /// <summary>
        /// The flag the GameSparks authentication keeps once the device's player is mapped with
        /// the user; while it is set, the mapping is not sent again.
        /// </summary>
        private const string DB_KEY__DEVICE_MAPPING_SUCCEEDED = "gamesparksServogramMappingSucceeded";
        private const int MAX_FAILED_FIX_ATTEMPTS = 3;

        private static IPersistencyService db;
        private static bool fixTriedThisLaunch;

        private static IGameBackendService backend => GGServices.GetGameBackendService();

        public static void OnLaunch(IPersistencyService i_db)
        {
            db = i_db;
            fixTriedThisLaunch = false;
        }

        /// <summary>
        /// A request that reached the backend and came back fine shows the mapping works, so the
        /// count of failed fixes starts again.
        /// </summary>
        public static void OnSuccessfullRequest()
        {
            if (db != null && db.GetInt(DB_KEY__FAILED_FIX_ATTEMPTS, 0) != 0)
                db.SetInt(DB_KEY__FAILED_FIX_ATTEMPTS, 0, true);
        }

        public static bool ShouldApplyFix(GameBackendServiceException i_exception)
        {
            if (i_exception == null || db == null || fixTriedThisLaunch)
                return false;

            return db.GetInt(DB_KEY__FAILED_FIX_ATTEMPTS, 0) < MAX_FAILED_FIX_ATTEMPTS;
        }

        /// <summary>
        /// Calls i_callback exactly once, with true only when the backend reports the player
        /// active after the new mapping.
        /// </summary>
        public static void ApplyFix(Action<bool> i_callback)
        {
            fixTriedThisLaunch = true;

            if (db == null)
            {
                i_callback?.Invoke(false);
                return;
            }

            // Counted before the result is known, so a fix that never reports back still counts.
            db.SetInt(DB_KEY__FAILED_FIX_ATTEMPTS, db.GetInt(DB_KEY__FAILED_FIX_ATTEMPTS, 0) + 1, false);
            db.SetBool(DB_KEY__DEVICE_MAPPING_SUCCEEDED, false, true);

            Debug.Log("[CloudSave] Applying fix: mapping the device again");

            backend.Authenticate(() =>
            {
                backend.IsPlayerActive((isActive, reason) =>
                {
                    if (isActive)
                        OnSuccessfullRequest();
                    else
                        Debug.Log("[CloudSave] Player is not active after the fix, reason: " + reason);

                    i_callback?.Invoke(isActive);
                },
                (ex) =>
                {
                    Debug.Log("[CloudSave] Error while checking the player after the fix: " + ex);
                    i_callback?.Invoke(false);
                });
            },
            (ex) =>
            {
                Debug.Log("[CloudSave] Error while authenticating for the fix: " + ex);
                i_callback?.Invoke(false);
            });
        }
    }
}
