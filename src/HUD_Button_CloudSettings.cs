/*
 * Reflects cloud save status on a HUD button. Connected and disconnected views are set only on
 * Start and when RefreshVisualState is called. The spinner and the sync-failed marker are checked
 * every frame: the spinner shows while syncing, and the marker shows when the cloud is active but
 * not ready or its last sync failed.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class HUD_Button_CloudSettings : Singleton<HUD_Button_CloudSettings> {

    public GameObject Container_Connected;
    public GameObject Container_Disconnected;
    public GameObject Container_Spinner;
    public GameObject Container_SyncFailed;

    void Start () {
        RefreshVisualState();
    }
	
	void Update () {
        if (Game.Instance.CloudSaveManager.isSyncing)
        {
            ShowSpinner();
            HideSyncFailed();
        }
        else
        {
            HideSpinner();
            
            GGCloudSaveManager cloud = Game.Instance.CloudSaveManager;

            // A failure is shown only while cloud saving is active; an inactive cloud hides the
            // marker.
            if (cloud.isActive && (!cloud.isReady || cloud.didLastSyncFail))
                ShowSyncFailed();
            else HideSyncFailed();
        }
    }

    public void RefreshVisualState() {
        Container_Connected.SetActive(Game.Instance.CloudSaveManager.isActive);
        Container_Disconnected.SetActive(!Game.Instance.CloudSaveManager.isActive);
    }

    public void ShowSpinner() {
        // SetActive is called only when the state actually changes.
        if (!Container_Spinner.activeSelf)
            Container_Spinner.SetActive(true);
    }

    public void HideSpinner() {
        if (Container_Spinner.activeSelf)
            Container_Spinner.SetActive(false);
    }

    public void ShowSyncFailed() {
        if (!Container_SyncFailed.activeSelf)
            Container_SyncFailed.SetActive(true);
    }

    public void HideSyncFailed() {
        if (Container_SyncFailed.activeSelf)
            Container_SyncFailed.SetActive(false);
    }

}
