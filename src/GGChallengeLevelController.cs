/*
 * Runs a challenge level's countdown as a singleton. Init sets the total and starts the timer;
 * Update subtracts frame time while Running, pushes the value to the level timer UI and, once time
 * is negative, opens the buy-time popup and moves to Finished. OnExtraTimePurchased charges
 * premium currency, with the first boost free, then AwardMoreTime adds time and resumes. A shop
 * tutorial advances from a game tip, shown at 30% time left, to a shop button once the tip has
 * been seen and nothing pauses the level. The free-boost flag is static and persisted through
 * OnLoad and OnSave.
 */
using System.Collections;
using UnityEngine;

public class GGChallengeLevelController : Singleton<GGChallengeLevelController>
{
    public enum TutorialState
    {
        ShowingGameTip,
        ShowShopButton,
        ShopIsOpen,
        Disabled
    }

    private enum LevelState
    {
        Intro,
        Running,
        Paused,
        Finished,
        Disabled
    }

    private LevelState levelState = LevelState.Intro;

    /// <summary>
    /// −1 means no saved time: Init only overwrites a negative value, so SetSavedData must run
    /// before Init to restore progress.
    /// </summary>
    private float timeLeftInSeconds = -1f;
    private float totalTimeInSeconds = 0f;
    public float TimeLeftInSeconds { get { return this.timeLeftInSeconds; } }

    private int numPurchasesMade = 0;
    public int NumPurchasesMade { get { return this.numPurchasesMade; } }

    /// <summary>
    /// Bonus time is not added to the total, so after a purchase this can be negative: total 100
    /// with 130 left gives −30.
    /// </summary>
    public float TotalTimeTaken { get { return this.totalTimeInSeconds - this.timeLeftInSeconds; } }

    private static bool hasReceivedFreeTimeBoost = false;

    public TutorialState ShopTutorialState = TutorialState.Disabled;

    public static void OnLoad(SaveData_PlayerData data)
    {
        hasReceivedFreeTimeBoost = data.HasReceivedFreeTimeBoost;
    }

    public static void OnSave(SaveData_PlayerData data)
    {
        data.HasReceivedFreeTimeBoost = hasReceivedFreeTimeBoost;
    }

    public void Init(float totalTimeInSeconds)
    {
        this.totalTimeInSeconds = totalTimeInSeconds;
        if (this.timeLeftInSeconds < 0f)
            this.timeLeftInSeconds = totalTimeInSeconds;

        InLevel_UIEventHandler.Instance.LevelTimer.gameObject.SetActive(true);
        this.levelState = LevelState.Intro;
        StartTimer();
    }

    public void OnExtraTimePurchased()
    {
        var levelBuyPrice = GetTimeBoostCost();
        var levelBuyAmount = GetTimeAwarded();

        if (!Currencies.CanAfford(CurrencyID.Premium, levelBuyPrice))
        {
            Currencies.ShowNotEnoughPremiumCurrency();
            return;
        }

        // The free boost does not count as a purchase, so successive prices are 0, 50, 100, 200,
        // 200…
        if (!hasReceivedFreeTimeBoost)
            SetFreeTimeBoostUsed();
        else
            this.numPurchasesMade++;

        Currencies.Charge(CurrencyID.Premium, levelBuyPrice);
        // The popup closes only after the charge and the time award.
        GGChallengeLevelController.Instance.AwardMoreTime(levelBuyAmount);
        InLevel_UIEventHandler.Instance.ModalBuyTime.gameObject.SetActive(false);

        AudioManager.Instance.Play(AudioManager.Instance.SFX_Challenge_TimeAdded);
        MusicManager.AudioPlayer.FadeIn();

        var level = Game.Instance.CurrentLevel;
        // The level's save data is written immediately after this counter changes.
        level.Data.TimesExitedWithoutEnd++;
        SaveData_Level saveData = level.GetSaveDataObject();
        BrataRen.MergeDragons.GGSaveLoad.SaveLevelData(saveData, level.ID);

        // For the free boost the logged price is 0.
        BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(
            CurrencyID.Premium, BrataRen.MergeDragons.EnumEconSpendType.BUY_TIME, Game.Instance.CurrentLevel.ID, null, -1, levelBuyPrice);
    }

    public int GetTimeBoostCost()
    {
        if (!hasReceivedFreeTimeBoost)
            return 0;

        // The exponent is capped at 2: purchases 0, 1, 2 and 3 cost 50, 100, 200 and 200.
        var exponent = Mathf.Min(this.numPurchasesMade, 2);
        return 50 * (int)Mathf.Pow(2, exponent);
    }

    private void SetFreeTimeBoostUsed()
    {
        hasReceivedFreeTimeBoost = true;
        // Player data is saved right away, so the free boost stays used even if no later save
        // happens.
        BrataRen.MergeDragons.GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
    }

    public float GetTimeAwarded()
    {
        return Game.Instance.CurrentLevel.Data.ChallengeTimeLimitSecondsPurchase;
    }

    public void OnExtraTimeCancelled()
    {
        // Cancelling with under 0.2 s left resets the level; otherwise the modal just closes and
        // the timer keeps its state.
        if (GGChallengeLevelController.Instance.IsTimeUp())
            Game.Instance.CurrentLevel.SetState(LevelStateID.Resetting);
        else
            InLevel_UIEventHandler.Instance.ModalBuyTime.gameObject.SetActive(false);
    }

    public void SetAsDisabled()
    {
        this.levelState = LevelState.Disabled;
    }

    public void SetSavedData(float timeLeftInSeconds, int numPurchases)
    {
        // Only the remaining time is restored here.
        this.timeLeftInSeconds = timeLeftInSeconds;
    }

    public void StartTimer()
    {
        this.levelState = LevelState.Running;
    }

    public void SetPaused(bool isPaused)
    {
        // Finished and Disabled ignore pause toggles; StartTimer and AwardMoreTime set Running
        // directly and so can revive a finished timer.
        if (this.levelState == LevelState.Disabled || this.levelState == LevelState.Finished)
            return;

        if (isPaused)
            this.levelState = LevelState.Paused;
        else
            this.levelState = LevelState.Running;
    }

    public void AwardMoreTime(float additionalTimeInSeconds)
    {
        this.timeLeftInSeconds += additionalTimeInSeconds;
        // Resumes even from Finished, which is how a purchase restarts the countdown.
        this.levelState = LevelState.Running;
    }

    public void Deactivate()
    {
        InLevel_UIEventHandler.Instance.LevelTimer.gameObject.SetActive(false);
        this.levelState = LevelState.Disabled;
    }

    private void Update()
    {
        // Disabled also skips the timer UI and tutorial cleanup below.
        if (this.levelState == LevelState.Disabled)
            return;

        if (this.levelState == LevelState.Running)
        {
            this.timeLeftInSeconds -= Time.deltaTime;

            // Example: with a total of 120 s this runs every frame once 36 s or less remain;
            // ShowShopTutorial's own checks let it act only once.
            if (this.timeLeftInSeconds <= 0.3 * this.totalTimeInSeconds)
                ShowShopTutorial();

            // Tested before clamping so the negative value is seen; Finished then stops further
            // decrements, so the popup opens once.
            if (this.timeLeftInSeconds < 0f)
            {
                InLevel_UIEventHandler.Instance.ShowBuyTimePopup();
                this.levelState = LevelState.Finished;
            }

            // Clamped so the timer UI and IsTimeUp never see negative time.
            this.timeLeftInSeconds = Mathf.Max(0f, this.timeLeftInSeconds);
        }
        else if (this.levelState == LevelState.Paused && ShopTutorialState == TutorialState.ShowingGameTip)
        {
            UpdateShopTutorial();
        }

        InLevel_UIEventHandler.Instance.LevelTimer.SetTimerValue(this.timeLeftInSeconds, this.totalTimeInSeconds, this.levelState == LevelState.Paused);

        //When player leaves shop state, clear the tutorial state
        if (ShopTutorialState == TutorialState.ShopIsOpen && !InLevel_UIEventHandler.Instance.IsAnyShopShowing)
        {
            ShopTutorialState = TutorialState.Disabled;
            Component_NGUI_ShopMenu.ClearGrid(); // clear "On Sale" label
        }
    }

    public bool IsTimeUp()
    {
        // After Update's clamp, time runs out at exactly 0, which is below this 0.2 s threshold.
        return this.timeLeftInSeconds < 0.2f;
    }

    private void UpdateShopTutorial()
    {
        // Only show shop tutorial if the game tip was already shown and the player is playing the level
        if (TomeTip.TipsShownBefore.Contains(GameTipTypeID.Tip_Challenge_Levels_Shop.ToString()) && Game.Instance.CurrentLevel.ActivePausers.Count == 0 && Game.Instance.CurrentLevel.State == LevelStateID.Playing)
        {
            ShopTutorialState = TutorialState.ShowShopButton;
            InLevel_UIEventHandler.Instance.ShowChallengeLevelsShopTutorialBackground();
        }
    }

    private void ShowShopTutorial()
    {
        // Show game tip
        if (!TomeTip.TipsShownBefore.Contains(GameTipTypeID.Tip_Challenge_Levels_Shop.ToString())
            && ShopTutorialState == TutorialState.Disabled
            && Game.Instance.CurrentLevel.ActivePausers.Count == 0
            && Game.Instance.CurrentLevel.State == LevelStateID.Playing)
        {
            TomeTip.ShowGameTip(GameTipTypeID.Tip_Challenge_Levels_Shop);
            ShopTutorialState = TutorialState.ShowingGameTip;
        }
    }

    /// <summary>
    /// After a one-second wait, still in a challenge area and playing means the banner is hidden
    /// and the buy-time popup opened; in any other level state the banner is only deactivated, and
    /// outside a challenge area it stays up.
    /// </summary>
    private IEnumerator ShowTimeUpBanner()    
    {
        Debug.Log("Showing time up banner");
        InLevel_UIEventHandler.Instance.TimeUpBanner.SetActive(true);

        InLevel_UIEventHandler.Instance.TimeUpBanner.GetComponent<Component_NGUI_UITransition>().Show();
        AudioManager.Instance.Play(AudioManager.Instance.SFX_Challenge_OutOfTime);
        MusicManager.AudioPlayer.FadeOut();

        yield return new WaitForSeconds(1f);

        if (Game.InAChallengeArea)
        {
            if (Game.Instance.CurrentLevel.State == LevelStateID.Playing)
            {
                InLevel_UIEventHandler.Instance.TimeUpBanner.GetComponent<Component_NGUI_UITransition>().Hide();
                InLevel_UIEventHandler.Instance.ShowBuyTimePopup();
            }
            else
            {
                // We should no longer be in the challenge area, success or failure will automatically be shown. Take down the time up banner
                InLevel_UIEventHandler.Instance.TimeUpBanner.SetActive(false);
            }            
        }
    }
}
