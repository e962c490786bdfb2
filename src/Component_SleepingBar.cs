/*
 * Shows a rewarded-video button on a sleeping bar and wakes that home's dragons when the video
 * pays out. A static claim lets only one bar show the button at a time. ShowRewardedVideoButton
 * takes the claim, and HideRewardedVideoButton or OnDestroy releases it. A click opens a confirm
 * modal; confirming plays the video with the home attached. Update hides the button as soon as any
 * monster is active.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using I2.Loc;

public class Component_SleepingBar : MonoBehaviour
{
    /// <summary>
    /// The only bar allowed to show its button; no other bar can claim it until this one is
    /// released.
    /// </summary>
    public static Component_SleepingBar activeRewardedVideoButton;

    [SerializeField] private GameObject rewardedVideoButton;
    private Component_MonsterHome showingForHome;

    private void Awake()
    {
        // Hides the button on every bar except the current holder of the claim.
        if (activeRewardedVideoButton != this)
            rewardedVideoButton.SetActive(false);
    }

    public void ShowRewardedVideoButton(Component_MonsterHome forHome)
    {
        // Does nothing while any bar, this one included, already holds the claim.
        if (activeRewardedVideoButton == null)
        {
            GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "visible");
            rewardedVideoButton.SetActive(true);
            showingForHome = forHome;
            activeRewardedVideoButton = this;
        }
    }

    public void HideRewardedVideoButton()
    {
        rewardedVideoButton.SetActive(false);
        showingForHome = null;
        if (activeRewardedVideoButton == this)
            activeRewardedVideoButton = null;
    }
    
    public void OnRewardedButtonClicked()
    {
        GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "click");
        string title = ScriptLocalization.Script.Rewarded_Dragon_Sleep_Ask_Title;
        string message = ScriptLocalization.Script.Rewarded_Dragon_Sleep_Ask_Description;
        string rightButton = ScriptLocalization.Script.Rewarded_Ask_Confirm_Button;

        GuiManager.ShowModal_2Button(title, message, rightButton, ScriptLocalization.Script.Button_Cancel, 
            delegate { WatchRewardedVideoConfirmed();}, null, WatchRewardedVideoCancelled);
    }

    private void WatchRewardedVideoConfirmed()
    {
        GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "confirm");
        // The home is passed in as data and read back in the callback, so the right home wakes
        // even if the button has since been hidden.
        GGAds.ShowRewardedVideo("wake_dragons", showingForHome,
            (string tag, object data) =>
            {
                if (tag.Equals("wake_dragons"))
                {
                    GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "success");
                    Component_MonsterHome home = data as Component_MonsterHome;
                    if (home != null)
                        home.ForceWakeUpDragons(Random.Range(3, 6));
                    showingForHome = null;
                }
            });
    }

    private void WatchRewardedVideoCancelled()
    {
        GGAnalyticsHelper.SendRewardedFunnelEvent("wake_up", "cancel");
    }

    private void Update()
    {
        // Hides the button as soon as any monster is active.
        if (rewardedVideoButton.activeSelf && Monster.ActiveMonsters.Count != 0)
        {
            HideRewardedVideoButton();
        }
    }

    private void OnDestroy()
    {
        if (activeRewardedVideoButton == this)
            HideRewardedVideoButton();
    }
}
