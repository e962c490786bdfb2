/*
 * Shows a cloud save found on the server next to the current game when their app versions differ,
 * so the player can decide what to keep. Show stores the mismatch, fills every label from it, then
 * plays the transition in. The labels show the cloud save's date and time, stars and dragon power
 * for each side, and both app versions. Closing with X only hides the modal and forgets the
 * mismatch. Keeping the local save also sends an analytics event, hands the mismatch to the world
 * map's upload-choice dialog and refreshes the cloud settings button.
 */
using UnityEngine;
using I2.Loc;

public class Modal_CloudSaveVersionIncompatible : MonoBehaviour
{
	public UILabel		m_label_dateTime;
	public UILabel		m_label_remoteAppVersion;
    public UILabel      m_label_localAppVersion;

    public UILabel m_label_starProgress_cloud;
    public UILabel m_label_starProgress_local;

    public UILabel m_label_dragonPowerProgress_cloud;
    public UILabel m_label_dragonPowerProgress_local;

    public UILabel m_label_save_cloudHeader;
    public UILabel m_label_save_localHeader;


/* -------------------------------------------------------------------------------- */
	Component_NGUI_UITransition m_transitioner;
/* -------------------------------------------------------------------------------- */
	public void Show( BrataRen.MergeDragons.GGCloudSaveMismatch mismatch )
	{
		// Must be stored before RefreshDynamicText, which reads every value from it.
		mismatchData = mismatch;
		RefreshDynamicText();
		// Cached on the first Show; Hide uses this cached reference.
		if( m_transitioner == null ) m_transitioner = GetComponent<Component_NGUI_UITransition>();
		m_transitioner.Show();
	}
	public void Hide()
	{
		m_transitioner.Hide();
	}
/* -------------------------------------------------------------------------------- */
	private void RefreshDynamicText()
	{
		int localStars = mismatchData.localMetadata.stars;
		int localDragonPower = mismatchData.localMetadata.dragonPower;

        string remoteSaveDate = mismatchData.remoteMetadata.date.ToString("dd/MM/yyyy");
        // "H:mm" gives 24-hour time with no leading zero on the hour, e.g. 9:05 or 14:05.
        string remoteSaveTime = mismatchData.remoteMetadata.date.ToString("H:mm");

		int remoteStars = mismatchData.remoteMetadata.stars;
		int remoteDragonPower = mismatchData.remoteMetadata.dragonPower;

        // The two placeholders are filled in two passes, the second working on the text the first
        // wrote.
        m_label_dateTime.text = ScriptLocalization.Script.CloudSave_SaveFound_When.Replace("{DATE}",remoteSaveDate);
        m_label_dateTime.text = m_label_dateTime.text.Replace("{TIME}",remoteSaveTime);


        m_label_starProgress_cloud.text = ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}",remoteStars.ToString());
        m_label_starProgress_local.text = ScriptLocalization.Script.CloudSave_StarProgress.Replace("{STARCOUNT}",localStars.ToString());

        m_label_dragonPowerProgress_cloud.text = ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}",remoteDragonPower.ToString());
        m_label_dragonPowerProgress_local.text = ScriptLocalization.Script.CloudSave_DragonPowerProgress.Replace("{DPCOUNT}",localDragonPower.ToString());


        // Both headers are reset to plain text here, so a "most progress" tag from an earlier Show
        // does not carry over.
        m_label_save_localHeader.text = ScriptLocalization.Script.CurrentGame;
        m_label_save_cloudHeader.text = ScriptLocalization.Script.CloudSave;

		// A side is tagged only when it is strictly ahead on both counts, e.g. local 10 stars and
		// 50 power against cloud 8 and 60 tags neither, and so do ties.
		if( localStars > remoteStars && localDragonPower > remoteDragonPower )
			m_label_save_localHeader.text = ScriptLocalization.Script.CurrentGame + " "+ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;
		else if( remoteStars > localStars && remoteDragonPower > localDragonPower )
			m_label_save_cloudHeader.text = ScriptLocalization.Script.CloudSave + " "+ScriptLocalization.Script.CloudSave_SaveFound_MostProgress;


        m_label_remoteAppVersion.text = string.Format("{0}", mismatchData.remoteMetadata.appVersion);
        m_label_localAppVersion.text = string.Format("{0}", BrataRen.Framework.Core.App.GGApp.AppVersion);
	}
/* -------------------------------------------------------------------------------- */
	BrataRen.MergeDragons.GGCloudSaveMismatch mismatchData;

	public void Event_ButtonPress_CloseX()
	{
		Hide();
		mismatchData = null;
	}

	public void Event_ButtonPress_KeepLocalSave()
	{
		Hide();
		BrataRen.MergeDragons.GGAnalyticsHelper.SendCloudSaveEvent("keep_current", "cloud_save_found");
		// The mismatch is passed on before the next line clears the field.
		Singleton<WorldMap_UIEventHandler>.Instance.ShowCloudSaveUploadChoiceDialog( mismatchData );
		mismatchData = null;
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();

    }
/* -------------------------------------------------------------------------------- */
}
