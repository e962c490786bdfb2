/*
 * Hides the button container on start. When pressed, it sends a HUD analytics event and asks for
 * confirmation in a two-button modal. Only the confirm button opens the discussion page.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using I2.Loc;

public class Discuss_Button : Singleton<Discuss_Button>
{
    public GameObject ButtonContainerObj;

    void Start()
    {
        ButtonContainerObj.SetActive(false);
    }

    public void Event_Pressed()
    {
        // Analytics
        GGAnalyticsHelper.SendUIEvent("HUD", "Discuss");
        GuiManager.ShowModal_2Button(
            ScriptLocalization.Script.Dialog_DiscussConfirm_Title,
           ScriptLocalization.Script.Dialog_DiscussConfirm_Body,
            ScriptLocalization.Script.Button_Discuss, ScriptLocalization.Script.Button_Cancel, Discuss_Confirmed, null, null, true, true, "Icon_SpeechWithDragon");
    }

    /// <summary>
    /// Reached only through the callback that Event_Pressed passes to the modal.
    /// </summary>
    void Discuss_Confirmed()
    {
        Application.OpenURL("http://www.gameforum.example/discuss.html");
    }
}
