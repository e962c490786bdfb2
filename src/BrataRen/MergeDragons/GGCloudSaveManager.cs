/*
 * Coordinates cloud saving through the game backend service. Initialize authenticates and, if sync
 * was left enabled, asks the backend whether the player is still active; a negative answer or a
 * fatal error turns sync off. Activate links an account with an access token and either enables
 * sync or reports a mismatch with existing remote data, which ResolveMismatch then settles by the
 * player's choice. Save uploads keyed data only while authenticated and enabled, runs one upload
 * at a time, and tracks unsent keys in pendingData, which OnApplicationPause persists and
 * Initialize restores. The enabled flag lives in the services database, so it survives restarts.
 */
using System;
using System.Linq;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.GameBackend;

//This file contains all classes related with the cloud save systems.
//When showing to the user the error codes of the sevices don't show the code in english.


namespace BrataRen.MergeDragons
{

    public class GGCloudSaveManager
    {
        /// <summary>
        /// Outcome passed to Activate's callback; only Fail_Mismatch comes with mismatch data,
        /// every other result with null.
        /// </summary>
        public enum Result
        {
            Success,
            Fail_NotAuthenticated,
            Fail_Mismatch,
            Fail_Backend
        }
        
        /// <summary>
        /// Time and failure flag of a sync; lastSync holds the most recent attempt and
        /// lastSuccessfullSync the latest upload that succeeded.
        /// </summary>
        public struct SyncInfo
        {
            public SyncInfo(DateTime time, bool didFail)
            {
                this.time = time;
                this.didFail = didFail;
            }
            
            public DateTime time;
            public bool didFail;
        }
        
        /// <summary>
        /// Activate and Save both check this before contacting the backend, so they do nothing
        /// useful until authentication has succeeded.
        /// </summary>
        public bool isReady => backend.IsAuthenticated;

        /// <summary>
        /// Backed by the services database rather than a field, so the enabled state survives
        /// restarts; it reads false when the key was never written.
        /// </summary>
        public bool isActive
        {
            get => GGServices.GetDB().GetBool("is_cloud_sync_enabled", false);
            private set => GGServices.GetDB().SetBool("is_cloud_sync_enabled", value, true);
        }
        
        /// <summary>
        /// Set before an upload starts and cleared in its callback; Save uses it to drop
        /// overlapping uploads.
        /// </summary>
        public bool isSyncing { get; private set; }
        public SyncInfo? lastSync { get; private set; }
        public SyncInfo? lastSuccessfullSync { get; private set; }
        
        /// <summary>
        /// False when no sync has been attempted yet, as well as when the last one succeeded.
        /// </summary>
        public bool didLastSyncFail => lastSync != null && lastSync.Value.didFail;
        
        /// <summary>
        /// Names of data keys handed to Save that have not yet been confirmed uploaded; keys are
        /// added on every Save call and removed only after a successful upload.
        /// </summary>
        public System.Collections.Generic.HashSet<string> pendingData = new System.Collections.Generic.HashSet<string>();

        private static IGameBackendService backend => GGServices.GetGameBackendService();
        
        public void Initialize(Action callback)
        {
            // One-time migration: the old key held a file-time long, which becomes
            // lastSuccessfullSync, and removing the key keeps this branch from running again.
            if (GGServices.GetDB().HasKey("last_sync_time"))
            {
                Debug.Log("[CloudSave] Migrating from previous sync time bookkeeping to the new one.");
                var time = DateTime.FromFileTime(GGServices.GetDB().GetLong("last_sync_time", 0));
                lastSuccessfullSync = new SyncInfo(time, false);
                GGServices.GetDB().Remove("last_sync_time");
            }
            
            // Restores the key set written by OnApplicationPause; when nothing was stored the
            // empty set from the field initializer is kept.
            var previousPendingData = GGPersistance.GetObject<System.Collections.Generic.HashSet<string>>("pending_data");
            if(previousPendingData != null)
            {
                Debug.Log($"[CloudSave] There are {previousPendingData.Count} pending data: ({string.Join(", ", previousPendingData.ToArray())})");
                pendingData = previousPendingData;
            }
                        
            // Every branch below ends by invoking callback, so startup continues whether
            // authentication, the activity check or the fix attempt succeeds or fails.
            backend.Authenticate(() =>
            {
                Log("[CloudSave] Backend successfully authenticated");
                
                if (isActive) 
                {
                    Log("[CloudSave] Cloud sync is active, will check if player is active");
                    // The lambda's isActive parameter shadows the property; inside it means the
                    // backend's answer, not the stored flag.
                    backend.IsPlayerActive((isActive, reason) =>
                    {
                        GGCloudSaveFix.OnSuccessfullRequest();

                        if (!isActive)
                        {
                            Log($"[CloudSave] Player is not active with reason: {reason}");
                            Deactivate();
                        }
                        else
                        {
                            Log($"[CloudSave] Player is still active");
                        }
                        callback?.Invoke();
                    },
                    (ex) =>
                    {
                        // Fatal errors are checked first, so the device is deactivated without
                        // trying the fix.
                        if (GGCloudHandler.ShouldDeactivatePlayer(ex))
                        {
                            Log($"[CloudSave] Fatal error while checking if player is active. Deactivating device: {ex}");
                            Deactivate();
                            callback?.Invoke();
                            return;
                        }
                        
                        if (GGCloudSaveFix.ShouldApplyFix(ex)) //Try for all weird errors
                        {
                            // The fix reports whether the player is active afterwards; only a
                            // negative answer turns sync off.
                            GGCloudSaveFix.ApplyFix((isPlayerActive) => {
                                if(!isPlayerActive)
                                {
                                    Log($"[CloudSave] Error after applying fix. Deactivating device: {ex}");
                                    Deactivate();
                                }
                                callback?.Invoke();
                            });
                        }
                        else
                        {
                            // Any other error leaves sync enabled, so a passing failure does not
                            // switch cloud save off.
                            Log($"[CloudSave] Device mapping won't be tried");
                            Log($"[CloudSave] Error while checking if player is active: {ex}");
                            callback?.Invoke();
                        }
                    });
                }
                else
                {
                    callback?.Invoke();
                }                
            }, (ex) =>
            {
                Log($"[CloudSave] Error while authenticating to backend: {ex}");
                callback?.Invoke();
            });
        }
        
        public void Activate(string i_accessToken, Action<Result, GGCloudSaveMismatch> callback)
        {
            // Fails at once without any backend call, so callers get Fail_NotAuthenticated
            // synchronously.
            if (!isReady)
            {
                Log("[CloudSave] Is not authenticated with backend");
                callback?.Invoke(Result.Fail_NotAuthenticated, null);
                return;
            }

            backend.SyncDataWithFacebookAuth(i_accessToken, (remoteData) => 
            {
                Log("[CloudSave] Activation successfull");
                GGCloudSaveFix.OnSuccessfullRequest();
                
                // Existing remote save data counts as a mismatch; isActive is not set here, so
                // sync stays off until ResolveMismatch runs.
                if (GGCloudHandler.HasRemoteSaveData(remoteData))
                {
                    Log("[CloudSave] Mismatch!");
                    
                    // With no callback the mismatch is not reported at all and sync simply stays
                    // off.
                    if (callback != null)
                    {
                        var mismatchData = GGCloudHandler.CreateMismatchData(remoteData);
                        if(mismatchData == null)
                        {
                            Log("[CloudSave] Cloudn't create mismatch data");
                            callback?.Invoke(Result.Fail_Backend, null);
                        }
                        else
                        {
                            callback(Result.Fail_Mismatch, mismatchData);
                        }
                    }
                }
                else
                {
                    Log("[CloudSave] No mismatch");
                    // No remote save exists, so the local data becomes the source and sync is
                    // turned on.
                    isActive = true;
                    callback?.Invoke(Result.Success, null);
                }
                
            }, (ex) =>
            {
                // Some errors may be recoverable: if the player is active after the fix,
                // activation is treated as a success.
                if (GGCloudSaveFix.ShouldApplyFix(ex))
                {
                    //Eat it up
                    GGCloudSaveFix.ApplyFix((isPlayerActive) =>
                    {
                        if(isPlayerActive)
                        {
                            isActive = true;
                            callback?.Invoke(Result.Success, null);
                        }
                        else
                        {
                            //Log error again
                            Log($"[CloudSave] Error while activating with backend: {ex}");
                            isActive = false;
                            callback?.Invoke(Result.Fail_Backend, null);
                        }
                    });
                }
                else
                {
                    Log($"[CloudSave] Device mapping won't be tried");
                    Log($"[CloudSave] Error while activating with backend: {ex}");
                    
                    isActive = false;
                    callback?.Invoke(Result.Fail_Backend, null);
                }
            });
        }

        /// <summary>
        /// Only clears the flag and sends an analytics event; pendingData and the sync timestamps
        /// are left as they are.
        /// </summary>
        public void Deactivate()
        {
            isActive = false;
            Log("[CloudSave] Deactivated cloud save");
            GGAnalyticsHelper.SendCloudSaveEvent("deactivate", GGAnalyticsHelper.GetCurrentScreenId());
        }
        
        /// <summary>
        /// Same condition that Save checks before uploading.
        /// </summary>
        public bool CanSave() => isReady && isActive;

        //Used when user selects which is the save file action to perform when a mismatch occurs
        public void ResolveMismatch(GGCloudSaveMismatch mismatchData, GGCloudSaveMismatch.Action chosenOption, Action<bool> callback)
        {
            // An option not listed here falls through the switch without invoking callback.
            switch(chosenOption)
            {
                case GGCloudSaveMismatch.Action.KeepLocalAndDisconnect:
                    isActive = false;
                    
                    callback?.Invoke(true);
                    break;
                    
                case GGCloudSaveMismatch.Action.LoadFromRemote:
                    
                    // Null means extraction failed; the sync flag is left unchanged in that case.
                    var saveDataString = GGCloudHandler.ExtractSaveDataFromRemoteData(mismatchData.remoteData);
                    if(saveDataString == null)
                    {
                        //Something went wrong extracting the save data
                        callback?.Invoke(false);
                        return;
                    }
                    
                    bool result = GGSaveLoad.ReplaceSave(saveDataString);
                    // Sync is enabled only if the local save was actually replaced.
                    isActive = result;
                    
                    callback?.Invoke(result);
                    break;
                    
                case GGCloudSaveMismatch.Action.OverrideRemoteWithLocal:
                    // Enabled before the upload starts; the callback reports the current isActive
                    // rather than the upload's result.
                    isActive = true;
                    GGSaveLoad.CloudSaveAll(a =>
                    {
                        callback?.Invoke(isActive);
                    });
                    break;
            }
        }
        
        public void Save(System.Collections.Generic.Dictionary<string, string> data, bool isPartial, Action<bool> callback)
        {
            // Returns without invoking callback, so callers get no answer while not authenticated
            // or not enabled.
            if (!isReady || !isActive) return;

            //Keep track of sent pending data. If all pending data is set as pending, we can mark all data as synced
            var dataNames = data.Keys;

            // Keys are recorded before the isSyncing check, so data from a call that is skipped
            // below still stays pending.
            pendingData.UnionWith(dataNames);

            // An overlapping call is dropped without invoking its callback.
            if (isSyncing)
            {
                Debug.Log("[CloudSave] Is already saving. Will skip.");
                return;
            }
            
            isSyncing = true;
            // Resets the failure flag but keeps the previous attempt's time; only the first ever
            // sync takes the current time. For example, a lastSync of time T that had failed
            // becomes (T, false).
            lastSync = new SyncInfo(lastSync == null ? DateTime.Now: lastSync.Value.time, false);

            Debug.Log("[CloudSave] Saving: " + string.Join(", ", data.Keys.ToArray()));

            GGCloudHandler.UploadSaveData(data, isPartial, (result) =>
            {
                isSyncing = false;
                
                var success = result == GGCloudHandler.Result.Success;
                if (success)
                {
                    // Removes only this call's keys, so keys added by calls skipped during the
                    // upload stay pending.
                    pendingData.ExceptWith(dataNames);
                    lastSuccessfullSync = new SyncInfo(DateTime.Now, false);
                }
                // lastSync.Value is set above before the upload, so it is never null here.
                lastSync = new SyncInfo(lastSync.Value.time, !success);
                
                // A device the backend reports as deactivated turns sync off after the failure is
                // recorded.
                if(result == GGCloudHandler.Result.Fail_DeactivedDevice)
                {
                    Deactivate();
                }

                callback?.Invoke(success);
            });
        }
        
        /// <summary>
        /// Persists pending keys for Initialize to restore; an upload still in flight is marked
        /// failed because its result may never arrive.
        /// </summary>
        public void OnApplicationPause()
        {
            GGPersistance.SetObject("pending_data", pendingData);
            if (isActive && isSyncing)
                lastSync = new SyncInfo(lastSync.Value.time, true);
        }
        
        private static void Log(string message) => Debug.Log(message);
    }
}
