/*
 * Drives the cloud save settings dialog. It shows whether cloud saving is connected through
 * Facebook, polls the cloud save manager every frame for sync progress and failure, and handles
 * connecting, disconnecting and a one-time gem reward. Connecting starts a Facebook login, but the
 * cloud save manager is activated from the adapter's logged-in event rather than from the login
 * call's own callbacks; that listener is registered in Awake and removed in OnDestroy. Activation
 * then succeeds, finds a differing cloud save and opens the save-found dialog, or fails with a
 * generic message. The gem reward follows the success message and is guarded by a persisted flag.
 */
using System;
using I2.Loc;

using UnityEngine;

using BrataRen.Framework.Services.SocialNetwork.Facebook;
using BrataRen.Framework.Core.App;

using BrataRen.MergeDragons;

public class Modal_CloudSaveSettings : MonoBehaviour
{
    public GameObject Container_NotConnected;
    public GameObject Container_Connected_Facebook;

    public GameObject Container_FirstTimeGemBonus;

    public GameObject Sync_Spinner;

    public GameObject Container_SyncFailed_Icon;
    public GameObject Container_SyncFailed_Label;

    public UILabel Label_FirstTimeGemBounsAmount;
    public UILabel Label_LastSave;

    private Component_NGUI_UITransition m_transitioner;

    /// <summary>
    /// Premium gems credited for the first successful connection. The same amount is shown as "+25"
    /// in the dialog and substituted into the reward messages.
    /// </summary>
    private const int k_firstTimeConnectGemBonus = 25;
    #region First Time Gem Mechanics
    /// <summary>
    /// Persisted in the game database under a fixed key, so the claimed state survives restarts.
    /// </summary>
    private bool collectedFirstTimeGemBonus
    {
        get { return GGServices.GetDB().GetBool("collected_fb_first_time_gem_bonus", false); }
        set { GGServices.GetDB().SetBool("collected_fb_first_time_gem_bonus", value, true); }
    }
    #endregion

    private bool CloudSaveActive { get { return Game.Instance.CloudSaveManager.isActive; } }

    private void Awake()
    {
        GGServices.GetFacebookAdapter().AddListener(FacebookEvent.LOGGED_IN, OnFacebookLogin);
    }

    private void Update()
    {
        // Polled every frame. The show/hide helpers act only when the state changes, so the
        // last-save label is rebuilt on transitions rather than on every frame.
        if(Game.Instance.CloudSaveManager.isSyncing) {
            ShowSpinner();
            HideSyncFailed();
        }
        else {
            HideSpinner();

            var saveManager = Game.Instance.CloudSaveManager;
            // Failure is shown only while cloud saving is active and either the manager is not
            // ready or its last sync failed.
            if(saveManager.isActive && (!saveManager.isReady || saveManager.didLastSyncFail))
                ShowSyncFailed();
            else
                HideSyncFailed();
        }
    }

    public void ShowSpinner()
    {
        if(Sync_Spinner.activeSelf == false) {
            Sync_Spinner.SetActive(true);
            // Rebuilt after the spinner changes state, because GetLastSaveString reads the spinner
            // to pick its text.
            UpdateLastSaveString();
        }
    }

    public void HideSpinner()
    {
        if(Sync_Spinner.activeSelf) {
            Sync_Spinner.SetActive(false);
            UpdateLastSaveString();
        }
    }

    public void ShowSyncFailed()
    {
        if(Container_SyncFailed_Icon.activeSelf == false) {
            Container_SyncFailed_Icon.SetActive(true);
            Container_SyncFailed_Label.SetActive(true);
        }
    }

    public void HideSyncFailed()
    {
        if(Container_SyncFailed_Icon.activeSelf) {
            Container_SyncFailed_Icon.SetActive(false);
            Container_SyncFailed_Label.SetActive(false);
        }
    }

    private void UpdateLastSaveString()
    {
        Label_LastSave.text = GetLastSaveString();
    }
    
    private string GetLastSaveString()
    {
        string prefaceString = ScriptLocalization.Script.CloudSave_LastSave_SavingNow;

        //Don't override string if already saving
        if (Sync_Spinner.activeSelf)
            return prefaceString;
       
        prefaceString = ScriptLocalization.Script.CloudSave_LastSave_Preface + " ";
        
        // With no successful sync yet, the label shows only the preface.
        if (Game.Instance.CloudSaveManager.lastSuccessfullSync == null)
            return prefaceString;

        // Elapsed time is floored to whole units. Hours and minutes are totals, but they are only
        // consulted when the larger unit is zero, so there they stay below 24 and 60.
        TimeSpan timeSinceLastSync = (DateTime.Now - Game.Instance.CloudSaveManager.lastSuccessfullSync.Value.time);
        int days = Mathf.FloorToInt((float)timeSinceLastSync.TotalDays);
        int hours = Mathf.FloorToInt((float)timeSinceLastSync.TotalHours);
        int minutes = Mathf.FloorToInt((float)timeSinceLastSync.TotalMinutes);

        // Worked cases: 2 days 3 hours gives days 2 and the plural days text; 1.5 days gives days
        // 1 and the singular; 5 hours 20 minutes gives hours 5 and the plural hours text; 1 minute
        // 40 seconds gives the singular minute; 45 seconds gives minutes 0 and the just-now text.
        if (days > 0)
            if (days > 1)
                prefaceString += string.Format(ScriptLocalization.Script.CloudSave_LastSave_Days_Plural, days);
            else
                prefaceString += ScriptLocalization.Script.CloudSave_LastSave_Days_Singular;
        else if (hours > 0)
            if (hours > 1)
                prefaceString += string.Format(ScriptLocalization.Script.CloudSave_LastSave_Hours_Plural, hours);
            else
                prefaceString += ScriptLocalization.Script.CloudSave_LastSave_Hours_Singular;
        else
            if (minutes > 1)
                prefaceString += string.Format(ScriptLocalization.Script.CloudSave_LastSave_Minutes_Plural, minutes);
            else if(minutes == 1)
                prefaceString += ScriptLocalization.Script.CloudSave_LastSave_Minutes_Singular;
            else
                prefaceString += ScriptLocalization.Script.CloudSave_LastSave_JustNow;
       
        return prefaceString;
    }

    private void OnDestroy()
    {
        GGServices.GetFacebookAdapter().RemoveListener(FacebookEvent.LOGGED_IN, OnFacebookLogin);
    }


    //Login callbacks
    private void OnFacebookLogin()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("fb_success", "cloud_settings");

        FBUser me = GGServices.GetFacebookAdapter().GetMe();
        Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% " + me.RawData);
        GGAnalyticsHelper.SendFacebookProfileEvent(me.RawData);

        // Activation uses the current Facebook access token. The callback reports a result and, on
        // a mismatch, the differing save.
        Game.Instance.CloudSaveManager.Activate(
             GGServices.GetFacebookAdapter().GetCurrentAccessToken(),
            (GGCloudSaveManager.Result result, GGCloudSaveMismatch mismatch) => {

                switch (result) {
                    case GGCloudSaveManager.Result.Success:
                        GGAnalyticsHelper.SendCloudSaveEvent("cloud_success", "cloud_settings");
                        Event_ConnectFacebook_HandleResult(CloudConnectResultID.Success);
                        GGSaveLoad.CloudSaveAll(null);
                        break;
                    case GGCloudSaveManager.Result.Fail_Mismatch:
                        GGAnalyticsHelper.SendCloudSaveEvent("cloud_success", "cloud_settings");
                        // The connection worked, so this is logged as a cloud success too, but no
                        // success message or gem reward follows. Instead the save-found dialog
                        // takes over and lets the player choose between the two saves.
                        Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveFoundDialog(mismatch);
                        break;
                    default:
                        GGAnalyticsHelper.SendCloudSaveEvent("cloud_fail", "cloud_settings");
                        // Every other result ends in the generic connection failure message.
                        Event_GenericConnection_Fail();
                        break;
                }
            }
        );
    }

    public void Show()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("open", "map");
        // The transitioner is fetched on each Show, so Hide works only after Show has run.
        m_transitioner = GetComponent<Component_NGUI_UITransition>();
        m_transitioner.Show();

        // Exactly one of the connected and not-connected containers is shown, based on the
        // manager's active flag at the moment the dialog opens.
        Container_Connected_Facebook.SetActive(CloudSaveActive);
        Container_NotConnected.SetActive(!CloudSaveActive);
        // The reward offer stays hidden once it has been claimed.
        Container_FirstTimeGemBonus.SetActive(!collectedFirstTimeGemBonus);
        Label_FirstTimeGemBounsAmount.text = "+" + k_firstTimeConnectGemBonus; 

        UpdateLastSaveString();
    }

	public void Hide()
    {
        m_transitioner.Hide();
    }

    public void Event_ButtonPress_Okay()
    {
        Hide();
    }
    
    public void Event_ButtonPress_CloseX()
    {
        Hide();
    }

    public void Event_ButtonPress_ConnectFacebook()
    {
        Hide();

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn, 1.0f);

        GGAnalyticsHelper.SendCloudSaveEvent("connect", "cloud_settings");
        IFacebook fbAdapter = GGServices.GetFacebookAdapter();
        // Success is handled by OnFacebookLogin through the logged-in event, so the success
        // callback here is empty. The failure callback treats cancellation and failure alike and
        // shows the connect-failed message.
        fbAdapter.Login(
          () => {
          },
            (bool cancelled) =>
            {
                GGAnalyticsHelper.SendCloudSaveEvent("fb_fail", "cloud_settings");
                Event_ConnectFacebook_HandleResult(CloudConnectResultID.Fail);
            });
    }

    public void Event_ConnectFacebook_HandleResult(CloudConnectResultID connectionResult)
    {
        // Results other than Success and Fail do nothing here.
        if(connectionResult == CloudConnectResultID.Success)
        {
            Event_ConnectFacebook_Success();
        }
        else if(connectionResult == CloudConnectResultID.Fail)
        {
            Event_ConnectFacebook_Fail();
        }
    }

    public void Event_ConnectFacebook_Success()
	{
        var header = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Success_Header;
        var body = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Success_Body;

        // Event_TryGiveFirstTimeGems is passed as this message's button callback, so the gem
        // reward follows the success message rather than appearing with it.
        GuiManager.ShowModal_1Button(header, body, ScriptLocalization.Script.Button_Okay, true, Event_TryGiveFirstTimeGems);

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

	public void Event_TryGiveFirstTimeGems()
    {
        // The persisted flag limits the reward to a single grant, even if the success message is
        // shown again after a later reconnect.
        if(collectedFirstTimeGemBonus)
            return;

        string header = ScriptLocalization.Script.CloudSave_FirstTimeGems_Received_Header;
        header = header.Replace("{GEMAMOUNT}", ("+" + k_firstTimeConnectGemBonus.ToString()));

        string body = ScriptLocalization.Script.CloudSave_FirstTimeGems_Received_Body;
        body = body.Replace("{GEMAMOUNT}", ("+" + k_firstTimeConnectGemBonus.ToString()));

        GuiManager.ShowModal_1Button(header, body);
       
        Currencies.Credit(CurrencyID.Premium, k_firstTimeConnectGemBonus);
        
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PremiumPurchased, 1.0f);
              
        // Set only after the gems are credited, so the flag marks a completed grant.
        collectedFirstTimeGemBonus = true;

        GGAnalyticsHelper.SendCloudSaveEvent("claim_gift", "cloud_settings");
    }

	public void Event_ConnectFacebook_Fail()
    {
        var header = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Fail_Header;
        var body = ScriptLocalization.Script.Cloud_Modal_ConnectFB_Fail_Body;

        GuiManager.ShowModal_1Button(header, body);

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

	public void Event_GenericConnection_Fail()
    {
        var header = ScriptLocalization.Script.Cloud_Modal_CannotConnectGeneric_Header;
        var body = ScriptLocalization.Script.Cloud_Modal_CannotConnectGeneric_Body;

        GuiManager.ShowModal_1Button(header, body);

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_ButtonPress_DisconnectFacebook()
    {
        Hide();

        GGAnalyticsHelper.SendCloudSaveEvent("cloud_logout", "cloud_settings");
        // The manager is deactivated before the confirmation appears, so the HUD refresh below
        // already sees cloud saving switched off.
        Game.Instance.CloudSaveManager.Deactivate();

        var header = ScriptLocalization.Script.Cloud_Modal_DisconnectFB_Success_Header;
        var body = ScriptLocalization.Script.Cloud_Modal_DisconnectFB_Success_Body;

        GuiManager.ShowModal_1Button(header, body);

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff, 1.0f);
    }
}
