/*
 * Shows the choice offered after the player keeps the local save over a differing cloud save: keep
 * it and stop using cloud saving, or upload it over the cloud copy. Show stores the mismatch, and
 * both choices pass it to the cloud save manager to resolve. Uploading asks for confirmation
 * first, then reports success or failure in a message.
 */
using UnityEngine;

using I2.Loc;

using BrataRen.MergeDragons;

public class Modal_CloudSaveUploadChoice : MonoBehaviour
{
    private Component_NGUI_UITransition m_transitioner;

    private GGCloudSaveMismatch mismatchData;

	void Start ()
	{
	}

    public void Show(GGCloudSaveMismatch mismatch)
	{
        if(m_transitioner == null)
            m_transitioner = GetComponent<Component_NGUI_UITransition>();
        m_transitioner.Show();

        mismatchData = mismatch;
    }

	public void Hide()
    {
        m_transitioner.Hide();
    }

	public void Event_ButtonPress_CloseX()
    {
        // Closing only hides the dialog; the mismatch is neither resolved nor cleared.
        Hide();
    }
	
	public void Event_ButtonPress_KeepLocal()
	{
		Hide();

        GGAnalyticsHelper.SendCloudSaveEvent("dont_upload", "cloud_upload_choice");
        // No callback is passed, so the outcome of disconnecting is not reported to the player.
        Game.Instance.CloudSaveManager.ResolveMismatch(
            mismatchData,
            GGCloudSaveMismatch.Action.KeepLocalAndDisconnect,
            null
        );
        mismatchData = null;       
        
        Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}

	public void Event_ButtonPress_Upload()
	{
		Hide();

        GGAnalyticsHelper.SendCloudSaveEvent("upload_save", "cloud_upload_choice");

        var header = "Upload";
        var body = "Your current game will be now be uploaded to the cloud.";
        var confirmButton = "Upload Now";

        // Only the confirm button goes on to Event_InitiateUploadNow; cancelling just logs an
        // analytics event.
        GuiManager.ShowModal_2Button(header, body, confirmButton, I2.Loc.ScriptLocalization.Script.Button_Cancel, Event_InitiateUploadNow, null, Event_UploadConfirmation_DialogCancelled);
    }

    void Event_UploadConfirmation_DialogCancelled()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("upload_save_cancel", "cloud_upload_choice");
    }

    public void Event_InitiateUploadNow()
    {
        GGAnalyticsHelper.SendCloudSaveEvent("upload_save_confirm", "cloud_upload_choice");
        // Overwrites the cloud copy with the local save. mismatchData must still hold the value
        // stored by Show at this point.
        Game.Instance.CloudSaveManager.ResolveMismatch(
            mismatchData, 
            GGCloudSaveMismatch.Action.OverrideRemoteWithLocal,
            (bool success) => {
                if (success)
                    Event_UploadSuccessful();
                else
                    Event_UploadFailed();
            }
        );
    }

	public void Event_UploadSuccessful()
	{
        string header = "Success!";
        string body = "Your current game is now in the cloud and available for playing on other devices.";
		
		GuiManager.ShowModal_1Button(header, body);
		
		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}
	public void Event_UploadFailed()
	{
        string header = "Whoops!";
        string body = "Upload failed for some reason. Cloud save will not be used for now. Try again later.";
		
		GuiManager.ShowModal_1Button(header, body);
		
		Singleton<HUD_Button_CloudSettings>.Instance.RefreshVisualState();
	}
}
