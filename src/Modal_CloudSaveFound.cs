/*
 * Shows the dialog raised when a cloud save differs from the local one, so the player can compare
 * the two and either load the cloud copy or keep the local one. Show stores the mismatch, fills
 * every label from the local and remote metadata, then plays the transition. The stored mismatch
 * is shared by the button handlers and is cleared once the player closes the dialog or a choice
 * finishes. Retrieving goes through two confirmation dialogs before the cloud save manager is
 * asked to load the remote save. Keeping local hands the mismatch on to the upload-choice dialog.
 */
using UnityEngine;

using BrataRen.MergeDragons;
using BrataRen.Framework.Core.App;

public class Modal_CloudSaveFound : MonoBehaviour
{
    /// <summary>
    /// Placeholder in the incompatible subheader's text that ShowCloudSaveSection replaces with the
    /// remote save's app version.
    /// </summary>
    public const string k_VERSION_REPLACE_TOKEN = "{VER}";
    
    public UILabel m_label_dateTime;

    public UILabel m_label_starProgress_cloud;
    public UILabel m_label_starProgress_local;

    public UILabel m_label_dragonPowerProgress_cloud;
    public UILabel m_label_dragonPowerProgress_local;

    public UILabel m_label_save_cloudHeader;
    public UILabel m_label_save_localHeader;

    public GameObject m_subheader_normal;
    public GameObject m_subheader_incompatible;

    public GameObject m_cloudSaveArea_normal;
    public GameObject m_cloudSaveArea_incompatible;

    /// <summary>
    /// Looked up lazily in Show, so Hide relies on Show having run at least once.
    /// </summary>
    private Component_NGUI_UITransition m_transitioner;

    /// <summary>
    /// The mismatch being shown. Show sets it, the retrieve and keep-local paths read it, and it is
    /// set to null when the dialog is closed or a choice finishes.
    /// </summary>
    private GGCloudSaveMismatch mismatchData;

    public void Show(GGCloudSaveMismatch mismatch)
	{
        GGAnalyticsHelper.SendCloudSaveEvent("save_found", "cloud_save_found");

        mismatchData = mismatch;
		// Labels are filled before the transition starts, so the dialog appears with this
		// mismatch's values rather than those of an earlier one.
		RefreshDynamicText();
		
        if(m_transitioner == null)
            m_transitioner = GetComponent<Component_NGUI_UITransition>();
        m_transitioner.Show();
    }

	public void Hide()
    {
        m_transitioner.Hide();
    }

	private void RefreshDynamicText()
	{
        int localStars = mismatchData.localMetadata.stars;
		int localDragonPower = mismatchData.localMetadata.dragonPower;

        // Only the remote save gets a date and time; the local save is described by stars and
        // dragon power alone.
        string remoteDateString = mismatchData.remoteMetadata.date.ToString("dd/MM/yyyy");
		string remoteTimeString = mismatchData.remoteMetadata.date.ToString("H:mm");

		int remoteStars = mismatchData.remoteMetadata.stars;
		int remoteDragonPower = mismatchData.remoteMetadata.dragonPower;
		
		// The localized template carries {DATE} and {TIME} placeholders, which are replaced in two
		// passes on the same label text.
		m_label_dateTime.text = I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_When.Replace("{DATE}", remoteDateString);
        m_label_dateTime.text = m_label_dateTime.text.Replace("{TIME}", remoteTimeString);
		
		m_label_starProgress_cloud.text = I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", remoteStars.ToString());
		m_label_starProgress_local.text = I2.Loc.ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}", localStars.ToString());
		
		m_label_dragonPowerProgress_cloud.text = I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", remoteDragonPower.ToString());
		m_label_dragonPowerProgress_local.text = I2.Loc.ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}", localDragonPower.ToString());

		// Headers are reset to their plain text first, so a most-progress tag from an earlier Show
		// does not carry over.
		m_label_save_localHeader.text = I2.Loc.ScriptLocalization.Script.CurrentGame;
		m_label_save_cloudHeader.text = I2.Loc.ScriptLocalization.Script.CloudSave;
		// A save is tagged as having most progress only when it leads on both stars and dragon
		// power. For example, local 10 stars and 5 dragon power against cloud 8 and 7 tags neither
		// save, and a tie on either count also tags neither.
		if((localStars > remoteStars) && (localDragonPower > remoteDragonPower))
		{
			m_label_save_localHeader.text = I2.Loc.ScriptLocalization.Script.CurrentGame + " " + I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		}
		else if((remoteStars > localStars) && (remoteDragonPower > localDragonPower))
		{
			m_label_save_cloudHeader.text = I2.Loc.ScriptLocalization.Script.CloudSave + " " + I2.Loc.ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		}

        string remoteVersion = mismatchData.remoteMetadata.appVersion;
		// A remote save made by the same or an older app version counts as compatible; a newer one
		// switches the dialog to its incompatible layout.
		ShowCloudSaveSection(IsLocalVersionEqualOrGreaterThanRemoteVersion(remoteVersion), remoteVersion);
	}

    private bool IsLocalVersionEqualOrGreaterThanRemoteVersion(string remoteVersion)
    {
        // A result of zero or more is read as the running app's version being equal to or newer
        // than the remote one.
        int comparirsonResult = GGUtils.CompareAppVersions(GGApp.AppVersion, remoteVersion);
        return comparirsonResult >= 0;
    }

    private void ShowCloudSaveSection(bool isSaveCompatible, string remoteVersion)
	{
		// Exactly one of each normal/incompatible pair is active at a time.
		m_subheader_normal.SetActive(isSaveCompatible);
		m_subheader_incompatible.SetActive(!isSaveCompatible);
		
		m_cloudSaveArea_normal.SetActive(isSaveCompatible);
		m_cloudSaveArea_incompatible.SetActive(!isSaveCompatible);
        
		if(!isSaveCompatible)
		{
            UILabel label = m_subheader_incompatible.GetComponent<UILabel>();
            // The Localize component is switched off so it stops managing this label's text, which
            // keeps the substituted version in place.
            label.GetComponent<I2.Loc.Localize>().enabled = false;
            string replacedString = label.text.Replace(k_VERSION_REPLACE_TOKEN, remoteVersion);
			label.text = replacedString;
		}
	}

	public void Event_ButtonPress_CloseX()
    {
        Hide();
		// Closing drops the mismatch without resolving it through the cloud save manager.
		mismatchData = null;
    }

    public void Event_ButtonPress_RetrieveCloudSave()
    {
        Hide();

        GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save", "cloud_save_found");

        var header = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Header;
        var body = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Body;
		var confirmButton = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_ConfirmButton;

        // First of two confirmations. Confirming leads to Step1, while cancelling only logs an
        // analytics event.
        GuiManager.ShowModal_2Button(header, body, confirmButton, I2.Loc.ScriptLocalization.Script.Button_Cancel, Event_RetrieveCloudSave_Confirmed_Step1, null, Event_RetrieveCloudSave_DialogCancelled1);
    }

    public void Event_RetrieveCloudSave_Confirmed_Step1()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_confirm", "cloud_save_found");

        var header = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Confirmed_Header;
        var body = I2.Loc.ScriptLocalization.Script.RetrieveCloudSave_Confirmed_Body;
		var confirmButton = I2.Loc.ScriptLocalization.Script.Button_Continue;

        // Second confirmation. Only its confirm button reaches Step2, which is where the cloud
        // save actually gets loaded.
        GuiManager.ShowModal_2Button(header, body, confirmButton, I2.Loc.ScriptLocalization.Script.Button_Cancel, Event_RetrieveCloudSave_Confirmed_Step2, null, Event_RetrieveCloudSave_DialogCancelled2);
    }

    void Event_RetrieveCloudSave_DialogCancelled1()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_cancel", "cloud_save_found");
    }

    void Event_RetrieveCloudSave_DialogCancelled2()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_cancel2", "cloud_save_found");
    }
    
    public void Event_RetrieveCloudSave_Confirmed_Step2()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("retrieve_save_confirm2", "cloud_save_found");
        // Uses the mismatch stored by Show, so this must run before anything clears mismatchData.
        // On success the game reloads from the loaded save; on failure an error dialog is shown.
        Game.Instance.CloudSaveManager.ResolveMismatch(
            mismatchData,
            GGCloudSaveMismatch.Action.LoadFromRemote,
            (bool isSucessfull) => {

                if(isSucessfull) {
                    GGAnalyticsHelper.SendCloudSaveEvent("retrieve_success", "cloud_save_found");
                    Game.Instance.ReloadFromSave();
                }
                else {
                    GGAnalyticsHelper.SendCloudSaveEvent("retrieve_fail", "cloud_save_found");
                    Event_RetrieveCloudSaveFailed();
                }

                // Cleared whichever way the load ends, and the HUD cloud button is refreshed to
                // match the manager's new state.
                mismatchData = null;
                Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
            }
        );
    }

	public void Event_RetrieveCloudSaveFailed()
    {
        var header = I2.Loc.ScriptLocalization.Script.Cloud_Modal_RetrieveSaveFailed_Header;
        var body = I2.Loc.ScriptLocalization.Script.Cloud_Modal_RetrieveSaveFailed_Body;

        GuiManager.ShowModal_1Button(header, body); 

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_ButtonPress_KeepLocalSave()
    {
        Hide();

        GGAnalyticsHelper.SendCloudSaveEvent("keep_current", "cloud_save_found");
        // The mismatch is handed to the upload-choice dialog before it is cleared here, so that
        // dialog can still resolve it.
        Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveUploadChoiceDialog(mismatchData);
        mismatchData = null;

        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
    }

    public void Event_ButtonPress_CheckForUpdates()
    {
        // Offered on the incompatible layout, where the cloud save came from a newer app version.
        GGUtils.OpenMergeDragonsStorePage();
    }
}
