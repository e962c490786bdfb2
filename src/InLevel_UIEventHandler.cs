/*
 * Runs the heads-up display of the main playfield. It holds inspector-assigned references to
 * labels, buttons, panels and modals, and passes button taps and game notifications on to
 * game-wide managers for events, competitions, the challenge timer, boosters, currencies and save
 * data. CurrentLevelReady is the main setup step after a level loads: it switches widgets on or
 * off by level kind (home area, resource-collection event, challenge, score puzzle) and starts the
 * coroutines that poll event state and reconnection. The goal badges share a single info panel,
 * tracked through m_activeGoalInfoPanel. Static helpers reach the scene instance through the
 * singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons.Components;
using BrataRen.MergeDragons.Components.GGCompetition;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

/// <summary>
/// Keeps references to all GameObjects that the game uses in the main playfield view.
/// Holds event handlers for all buttons. From these event handlers:
/// - Makes calls to central business logic components to do the actions that the event requires.
/// - Sets states on instance that need to happen as a result of the action. 
/// </summary>
public class InLevel_UIEventHandler : Singleton<InLevel_UIEventHandler>
{
    #region Public members

    /// <summary>
    /// Shared tints for every instance. The three-argument Color constructor leaves alpha at 1. The
    /// fields are not readonly, so any code can reassign them at runtime.
    /// </summary>
    public static Color Color_MenuItemBG_Blue = new Color(0.2930f, 0.5f, 1.0f);
    public static Color Color_MenuItemBG_Green = new Color(0.074f, 1.0f, 0.195f);

    // Score label. 
    public UILabel ScoreLabel;
    public UILabel ScoreLabel_PointsAmount;

    // It is the target of the points animation that flies in towards it when points are earned.
    public UIWidget ScorePointsFlyTarget;

    /// <summary>
    /// Hidden, together with the currency bars and other HUD pieces, by HideNonLevelWinUI when the
    /// end-of-level UI takes over.
    /// </summary>
    public GameObject Obj_PointsArea;

    // Objects.
    public GameObject LoadTransitionScreen;
    public UILabel LoadTransitionLabel;
    public UILabel Label_Debug_CameraText;
    public UILabel Label_Debug_CameraState;
    public GameObject BLOCK_ALL_INPUT_OBJ;

    public Component_CurrencyBar Bar_Coins;
    public Component_CurrencyBar Bar_Stone;
    public Component_CurrencyBar Bar_Premium;
    public Component_CurrencyBar Bar_Energy;

    /// <summary>
    /// Shown everywhere except event areas, based on Game.InAnEventArea, and hidden again by
    /// HideNonLevelWinUI.
    /// </summary>
    public GameObject Obj_ChalicesEnergy;
    public GameObject Obj_ChaliceIcon;
    public GameObject Obj_Bar_Coins;
    public GameObject Obj_Bar_Stone;
    public GameObject Obj_Bar_Premium;

    public GameObject StarTally_Obj;
    public Component_NGUI_UITransition StarTally_RaysTransitioner;
    public UILabel StarTally_Label;

    public Component_NGUI_UITransition Obj_EggButtonSpendBannerTransitioner;
    public Component_NGUI_UITransition Obj_BuildButtonSpendBannerTransitioner;

    public GameObject Headline_LevelCompleteBanner;
    public GameObject Headline_Defeat;
    public Component_NGUI_UITransition Headline_DragonsAsleep_Transitioner;
    public Component_NGUI_UITransition Headline_DragonsAsleep_WorldMapArrowReminder;
    public UILabel HeadlineGeneric_Label;
    public Component_NGUI_UITransition HeadlineGeneric_Transitioner;

    public GameObject Obj_HomeArea_ExitToWorldButton;
    public GameObject Obj_NormalLevel_ExitButton;

    /// <summary>
    /// These arrays are indexed by goal UI slot. SupportsGoal checks only GoalButtons_Empty's
    /// length, so GoalButtons_Full and GoalProgressPopups need at least as many entries for the
    /// feedback coroutines to index safely.
    /// </summary>
    public GameObject[] GoalButtons_Empty;
    public GameObject[] GoalButtons_Full;
    public GameObject[] GoalStarNewLabels;
    public Component_NGUI_GoalProgressPopup[] GoalProgressPopups;
    /// <summary>
    /// Sentinel value for m_activeGoalInfoPanel. ToggleGoalInfoPanel writes the literal -1, which
    /// equals this constant, so both ways of closing agree.
    /// </summary>
    const int k_NO_ACTIVE_GOAL_PANEL = -1;

    /// <summary>
    /// One panel serves every goal slot. GoalManager.SetGoalInfoPanelTextAndState rewrites its
    /// content for whichever slot index is active, instead of each slot having its own panel.
    /// </summary>
    public GameObject Universal_Goals_InfoPanel;
    public GameObject Universal_Goals_CompleteStamp;
    public GameObject GoalIcon_Container;
    public Component_NGUI_DrawnObjectIcon GoalIcon_DrawnObject;
    public UILabel Universal_Goals_GoalTitle;
    public UILabel Universal_Goals_ObjectiveCount;
    public UILabel Universal_Goals_GoalText;
    public UILabel Universal_Goals_GoalTextWide;
    public UILabel Universal_Goals_HelpText;
    public GameObject Universal_Goals_RewardContainerObj;
    public UILabel Universal_Goals_RewardItemName;
    public Component_NGUI_DrawnObjectIcon UniversalGoals_RewardIcon_DrawnObject;

    public GameObject FogGoals_InfoPanel;
    public GameObject FogGoals_PremiumLand_InfoPanel;
    public UILabel FogGoals_ObjectiveCount;
    public UILabel FogGoals_GoalText;
    public UILabel FogGoals_HelpText;
    /// <summary>
    /// Compared with the tapped fog area so that an already open panel for that same area is not
    /// refilled.
    /// </summary>
    Component_FogArea m_currentFogAreaForGoalPanel;

    public Component_NGUI_UITransition CloudDungeon_LockInfoPanel_Transitioner;

    public GameObject ObjectInforBar_Container;
    /// <summary>
    /// Hidden from the inspector because Awake fills it from a component on this same GameObject.
    /// </summary>
    [HideInInspector]
    public Component_ObjectInfoBar ObjectInfoBar;
    public GameObject ObjectInfoBar_ShowHideButton;

    public Component_NGUI_ModalLevelOptions Modal_LevelOptions;
    public Menu_DragonBook Modal_DragonBook;
    public GameObject Obj_DragonBookButton;
    public GameObject DragonBook_Pip;
    public UILabel Label_DragonBook_PipCount;

    public UIWidget BuildMenu_Container;
    public UIWidget BuildMenu_BG;
    public UIGrid BuildMenu_Grid;

    public GameObject PremiumMenu_Menu;

    public Component_NGUI_ModalBoughtGems BoughtGemsModal;

    public UIWidget ShopMenu_Container;
    public UIWidget ShopMenu_BG;
    public UIGrid ShopMenu_Grid;

    public UIWidget EggMenu_Container;
    public UIWidget EggMenu_BG;
    public UIGrid EggMenu_Grid;

    public UIWidget BringHomeMenu_Container;
    public UIGrid BringHomeMenu_Grid;
    public UILabel BringHomeMenu_SelectedObjectCount;
    
    public UIWidget TimedShopMenu_Container;
    public UIWidget TimedShopMenu_BG;
    public UIGrid TimedShopMenu_Grid;

    public UIWidget Win_AllTimeContainer;
    public UIWidget Win_AllScoreContainer;
	public UILabel Win_Label_FastestTime;
	public UILabel Win_Label_YourTime;
	public UILabel Win_Label_HighScore;
	public UILabel Win_Label_SpeedBonusMultiplier;
	public UILabel Win_Label_YourScore;
	public UIWidget Win_NewTimeRecordStamp;
	public UIWidget Win_NewHighScoreStamp;
    public UIWidget Win_PlayerTimeQualityStampLocator;
    public UIWidget Win_SpeedBonusQualityStampLocator;
    public UIWidget Win_PlayerScoreQualityStampLocator;
    public GameObject Win_Star_Container;
    public GameObject Win_Star1_Empty;
    public GameObject Win_Star2_Empty;
    public GameObject Win_Star3_Empty;
    public GameObject Win_Star1_Full;
    public GameObject Win_Star2_Full;
    public GameObject Win_Star3_Full;

    public GameObject DropTargetInfo;
    public Localization_TextObjectToggler DropTargetText;
    public NGUI_TomeTipDialog TomeTipWindowComponent;
    public GameObject TomeTipContainer;

    public Component_ToWinPanel ToWinPanel;
    public GameObject ToWinGoalStar;
    public GameObject ToWinGoalStar_GlowRays;
    public Component_NGUI_Button_ScrollLock ScrollLockButton;

    public Component_NGUI_ModalDailyPassConfirm Modal_DailyPassConfirm;
    public Component_NGUI_ModalCollectDailyGems Modal_CollectDailyGems;
    public GameObject DailyPassHudButton;
    public Menu_ItemsDiscovered DiscoveryMenu;

    public GameObject DiscoveryHudButtonObj;
    public HUD_Button_Discovery DiscoveryHudButton;

    public Modal_TimedBonus TimedBonusModal;
    public Component_NGUI_ModalLiveEvent LiveEventModal;
    public Component_NGUI_ModalLiveEvent_EventOver LiveEventModal_EventOver;
    public Component_NGUI_ModalLiveEvent_DoubleItems LiveEventModal_DoubleItems;
    public Modal_EventEntry EventTeaserDialog;
    public Component_NGUI_EventBar EventProgressBar;
    public EventButton EventButton;

    /// <summary>
    /// Keeps the exact coroutine instance started in CurrentLevelReady's non-event branch so that
    /// HideEventButton can stop it. It stays null when only the event branch has run.
    /// </summary>
    IEnumerator reconnectionPollEnumerator;
    public GameObject GachaButton;
    public Component_NGUI_Gacha GachaShop;

    public SpriteRenderer backgroundRenderer;
    public Sprite eventBackground;

    public GameObject EventTimedOfferButton;
    public Component_NGUI_ModalEventTimedOffer EventTimedOfferModal;
    public HUD_EventCountdown CountdownClock;
    public Modal_DailyQuest DailyQuestModal;
    public Modal_TimedBundle ModalTimedBundle;

    // Challenge details
    //
    // Level timer
    public Component_NGUI_LevelTimer LevelTimer;

    // Time's Up banner
    public GameObject TimeUpBanner;

    // Buy time modal
    public Component_NGUI_ModalBuyTime ModalBuyTime;

    // Challenge exit modal
    public Modal_ChallengeExit ModalChallengeExit;

    // Challenge victory modal
    public Component_NGUI_ChallengeVictory ChallengeVictory;

    public Component_NGUI_ModalChallengeIntro Component_NGUI_ModalChallengeIntro;

    public Component_NGUI_UITransition ModalChallengeLevelsShopTutorial;

    public UILabel SkipQuestCostLabel;

    public GameObject SkipQuestPanel;

    /// <summary>
    /// Cached in CurrentLevelReady. It routes the level options button to the challenge exit modal,
    /// gates ShowBuyTimePopup, and makes SetUpBringHomeMenuState show the challenge victory.
    /// </summary>
    bool isChallengeLevel;
       
    public Modal_ProgressionDupeOffer Modal_ProgressionDupeOffer;

    public Component_NGUI_ModalCompetitionEnter CompetitionEnterModal;

    public GGCompetitionLeaderboardModal CompetitionLeaderboardModal;

    public Component_NGUI_ModalStickyRewards CompetitionRewards;

    public GameObject ScorePuzzleOverBanner;

    public CompetitionEventButton CompetitionEventButton;

    public Component_NGUI_ModalCompetitionSetName CompetitionSetNameModal;

    public Component_NGUI_ModalCompetitionOver CompetitionOverModal;

    public Component_NGUI_ModalChallengeWelcome CompetitionWelcome;
    
    public GameObject HUD_BoosterShovelButton;
    public GameObject HUD_BoosterBombButton;
    public GameObject HUD_BoosterSwapperButton;
    
    public Component_NGUI_UITransition HUD_BoosterShovelInfo;
    public Component_NGUI_UITransition HUD_BoosterBombInfo;
    public Component_NGUI_UITransition HUD_BoosterSwapperInfo;

    public Component_NGUI_UITransition HUD_NoMovesBannerAndButton_Transitioner;

    public Component_NGUI_Modal_BoosterShop Modal_BoosterShop;

    public GameObject ScoreThreshold;

    public GameObject Win_Label_YourScore_Points_Icon;
    public GameObject Win_Label_HighScore_Points_Icon;

    public GameObject[] BoostArrows;

    /// <summary>
    /// Is there a non-level UI element on screen that soaks up taps and prevents them from "going through"
    /// to touch on the level itself?
    /// </summary>
    public bool IsAnyShopShowing
    {
        // activeSelf reads each container's own flag, so a container switched on under an inactive
        // parent still counts as showing.
        get
        {
            // The || chain stops at the first open shop. The premium menu is reached through a
            // static reference that is null-checked before its flag is read.
            return ShopMenu_Container.gameObject.activeSelf
                || BuildMenu_Container.gameObject.activeSelf
                || EggMenu_Container.gameObject.activeSelf
                || TimedShopMenu_Container.gameObject.activeSelf
                || (Component_NGUI_PremiumCurrencyMenu.s_menu != null && Component_NGUI_PremiumCurrencyMenu.s_menu.activeSelf);
        }
    }

    public Component_NGUI_UberShop UberShop;

    public Component_NGUI_ShopButton UberShopButton;

    public Modal_SetDragonName ModalSetDragonName;

    #endregion

    #region Private Members

    /// <summary>
    /// Slot index whose details currently fill the shared goal panel, or the sentinel while the
    /// panel is closed. SkipQuest uses it directly as an index into ActiveStarGoals.
    /// </summary>
    int m_activeGoalInfoPanel = k_NO_ACTIVE_GOAL_PANEL;

    #endregion

    #region Behaviors

    /// <summary>
    /// Actions that should be performed after the new level has loaded and has payed out all of it's points to the new camp.
    /// </summary>
    public void CurrentLevelReady()
    {
        // Score-puzzle widgets and boosters start switched off. The score-puzzle block at the end
        // of this method switches them back on, so the order matters: reset first, enable later.
        ScoreThreshold.SetActive(false);
        ScorePuzzleOverBanner.SetActive(false);
        
        // Disable Score Level Components by default
        GGScorePuzzleLevelController.Instance.gameObject.SetActive(false);

        // Set boosters as not activated
        GGBoostersController.Instance.gameObject.SetActive(false);
        // Clears any booster selection left over from the previous level, right after its
        // controller GameObject is deactivated.
        GGBoostersController.Instance.DeselectBooster();
        HUD_BoosterShovelButton.SetActive(false);
        HUD_BoosterBombButton.SetActive(false);
        HUD_BoosterSwapperButton.SetActive(false);

        // Read from the level data. It decides which exit button shows, the shop button, the
        // mastery HUD and the manual timed offer.
        var isHome = Game.Instance.CurrentLevel.Data.IsAHomeArea;
        
        // Deactivate these until the level requests them.
        Obj_HomeArea_ExitToWorldButton.SetActive(isHome);
        Obj_NormalLevel_ExitButton.SetActive(!isHome);
        
        // Recomputed right after the two exit buttons are switched, so the spot manager sees their
        // new states.
        Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
        
        // Only a first setting. The challenge branch forces it on, and in event levels
        // CheckForGachaShopUnlock later overrides it with the healed-cell rule.
        UberShopButton.gameObject.SetActive(isHome);
        
        Component_NGUI_MasteryHUD.gameObject.SetActive(isHome && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE);
        Component_NGUI_ManualTimedOffer.gameObject.SetActive(isHome);
        // Init runs even when the offer was just deactivated.
        Component_NGUI_ManualTimedOffer.Init();
                
        if (isHome && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
        {
            // The best home save data is refreshed before Init(true) so the sleeping controller
            // starts from current data. This happens only in home areas with the new sleeping
            // feature on.
            GGDragonSleepingController.RefreshBestHomeSaveData();
            GGDragonSleepingController.Init(true); 
        }
        
        Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(false);
        // Uses the static Game.InAHomeArea check rather than the level-data flag held in isHome.
        DragonSleepTimer.gameObject.SetActive(Game.InAHomeArea && MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE);
        
        // True only for type 1 (resource collection) event levels. Type 2 score puzzles take the
        // separate branch near the end.
        bool isEvent = Game.Instance.CurrentLevel.Data.IsEventLevel_Type1_ResourceCollection;
        EventButton.gameObject.SetActive(!isEvent);
        // Runs whatever the level kind. Its offline and no-event branches can still change the
        // button that was just set.
        UpdateEventButton();
        UpdateCompetitionEventButton();
        EventProgressBar.gameObject.SetActive(isEvent);
        Modal_LevelOptions.SetResetButtonEnabled(!isEvent);

        // A first setting only. CheckForGachaShopUnlock in the event branch replaces it with the
        // healed-cell threshold.
        GachaButton.SetActive(isEvent);

        CountdownClock.gameObject.SetActive(isEvent);
        UpdateTimedEventOfferButton(isHome, isEvent);

        
        Obj_ChalicesEnergy.gameObject.SetActive(!Game.InAnEventArea);

        // In event levels the background sprite is swapped and the current scale is multiplied.
        // The Vector2 converts to a Vector3 with z 0. For example, a scale of (1.25, 1, 1) becomes
        // (1.0, 1.08, 0). The new scale is written to the transform and also handed to the
        // scale-keeping component. Because it multiplies the current value, each pass through this
        // branch compounds it.
        if (isEvent)
        {
            // If it's an event, change the background.
            Vector3 newScale = Vector3.Scale(backgroundRenderer.transform.localScale, new Vector2(0.8f, 1.08f));
            backgroundRenderer.sprite = eventBackground;
            backgroundRenderer.transform.localScale = newScale;
            backgroundRenderer.gameObject.GetComponent<Component_MaintainScale>().SetNewScale(newScale);

            // This branch expects the manager to return a current event, since its methods are
            // called without a null check.
            GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

            // Each event level id is added to the started list only once, even over repeated
            // visits.
            if(!GGEventManager.Instance.HasEventBeenStarted(currentEvent.GetLevelId()))
            {
                GGEventManager.Instance.AddLevelToStartedList(currentEvent.GetLevelId());
            }

            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "success");

            // The remaining event time is passed as TimeSpan ticks (100 ns units).
            LiveEventModal.Init(GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks, currentEvent.GetResourceId(), currentEvent.GetRewardsIds(), currentEvent.GetRewardTierSegments() );
            EventProgressBar.SetEventCurrencyIcon(currentEvent.GetResourceId());
            GGEventManager.Instance.RefreshEventUI(null);

            // The score label is hidden in event levels; the event progress bar enabled above
            // takes its place.
            ScoreLabel.gameObject.SetActive(false);

            // Overrides the shop and gacha buttons set earlier with the two healed-cell unlock
            // checks.
            CheckForGachaShopUnlock(true);
            
            InitGacha();
            // Polls once per second until the event finishes or the backend goes offline. Either
            // outcome ends with a modal.
            StartCoroutine(EventStatusChecker());

            CountdownClock.Init(currentEvent);
        }
        else
        {
            // Normal and home levels show their configured banner text instead.
            ShowBanner(Game.Instance.CurrentLevel.Data.LevelBanner);

            // The enumerator is stored before starting so that HideEventButton can stop this exact
            // instance later.
            reconnectionPollEnumerator = PollForReconnection();
            StartCoroutine(reconnectionPollEnumerator);

            // Runs once right away; PollForReconnection repeats the same two checks every second
            // afterwards.
            CheckToShowEventTeasers();
            GGEventManager.Instance.CheckForEventOverPopup();
        }

        // Make sure that the goal star is showing as enabled if there is a goal chain configured for this level.
        ToWinGoalStar.SetActive(Game.Instance.CurrentLevel.Data.HasWinCondition && !isEvent && !Game.Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle);

        // Show the DragonBook button, if the DragonBook is visible on this camp.
        Obj_DragonBookButton.SetActive(Menu_DragonBook.ShouldDragonBookButtonBeVisible);
        // The PIP count is refreshed only when the button is visible.
        if (Obj_DragonBookButton.activeSelf)
        {
            Menu_DragonBook.ForceUpdatePIPCount();
        }


        // Starts the new level with an empty info bar, then recomputes its visibility with false.
        ObjectInfoBar.ClearInfo();
        ObjectInfoBar.UpdateVisibilityOfInfoBarBasedOnCurrentState(false);

        // Debug/Only label that appears on camp levels when debug camera bounds mode is enabled for the current platforms. 
        Label_Debug_CameraText.gameObject.SetActive(DEBUG.CameraDebugCoordsEnabled);
        Label_Debug_CameraState.gameObject.SetActive(DEBUG.CameraDebugStateEnabled);

        // Show/hide the Home Star tally.
        TryUpdateHomeStarTally();

        
        // Until the first level is won, the info bar, scroll lock and competition button stay
        // hidden. This runs after UpdateCompetitionEventButton, so hiding wins over anything that
        // call enabled.
        if ( LevelDataManager.GetNumLevelsWon() == 0)
        {
            ObjectInforBar_Container.SetActive(false);
            ObjectInfoBar_ShowHideButton.SetActive(false);
            ScrollLockButton.gameObject.SetActive(false);
            CompetitionEventButton.gameObject.SetActive(false);
        }

        // Cached for the handlers that later branch on challenge levels.
        isChallengeLevel = Game.Instance.CurrentLevel.Data.IsChallenge;

        if (isChallengeLevel)
        {
            // The challenge controller is started with the level's time limit before the modals
            // below bind to its callbacks.
            GGChallengeLevelController.Instance.Init(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().TimeLimit);

            // Bound to the controller's purchase and cancel methods, so the buy-time outcome is
            // handled there.
            ModalBuyTime.Init(GGChallengeLevelController.Instance.OnExtraTimePurchased, GGChallengeLevelController.Instance.OnExtraTimeCancelled);

            // The exit modal's three buttons map to buying items, getting more time, and exiting
            // anyway.
            ModalChallengeExit.Init(OnBuyItemsClicked_ChallengeExit, OnGetMoreTimeClicked_ChallengeExit, ExitAnyway);

            // Level Details modal.
            Component_NGUI_ModalChallengeIntro.Init(Game.Instance.CurrentLevel.Data);

            // The challenge intro modal opens as soon as the level is ready.
            Component_NGUI_ModalChallengeIntro.gameObject.SetActive(true);

            CompetitionEventButton.gameObject.SetActive(false);

            // Forces the shop button on in challenges, even outside home areas.
            UberShopButton.gameObject.SetActive(true);
            
            // Sent after Init, so TimeLeftInSeconds reports the fresh limit.
            GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "start", GGChallengeLevelController.Instance.TimeLeftInSeconds);
        }
        else
        {
            // Outside challenges the timer is hidden and the controller disabled. Only this branch
            // starts the level tip and music here.
            LevelTimer.gameObject.SetActive(false);
            GGChallengeLevelController.Instance.SetAsDisabled();

            Game.Instance.CurrentLevel.ShowLevelStartTipAndStartMusic();
        }

        if (isHome)
        {
            // The double-items popup check runs only in home areas.
            GGEventManager.Instance.CheckToShowEventDoublePopup();

            // Try showing the box popup after 4 seconds of being in camps
            Invoke("ShowBox1", 4);
        }
        
        // Score puzzles turn back on the widgets reset at the top. Each controller's GameObject is
        // activated before its Init.
        if (Game.Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle)
        {
            ScoreThreshold.SetActive(true);
            
            HUD_BoosterShovelButton.SetActive(true);
            HUD_BoosterBombButton.SetActive(true);
            HUD_BoosterSwapperButton.SetActive(true);
            
            GGScorePuzzleLevelController.Instance.gameObject.SetActive(true);
            GGScorePuzzleLevelController.Instance.Init();
            
            GGBoostersController.Instance.gameObject.SetActive(true);
            GGBoostersController.Instance.Init();

            // Score puzzles use no goal badges, so both the empty and full badge sets are hidden.
            foreach (GameObject goalButtonEmpty in GoalButtons_Empty)
            {
                goalButtonEmpty.SetActive(false);
            }
            foreach (GameObject goalButunFull in GoalButtons_Full)
            {
                goalButunFull.SetActive(false);
            }

            // The competition button is hidden for score puzzles, as it is for challenges.
            CompetitionEventButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the mastery modal for the current total star count.
    /// </summary>
    public void ShowMasteryInfoPanel()
    {
        int progressInTier, pointsInTier, masteryLevel;
        // Splits the total star count into a mastery level plus progress and points within its
        // tier.
        SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned, out masteryLevel, out progressInTier, out pointsInTier);
        // Work capacity is derived from the star count together with the configured variant.
        int workCapacity = SleepingTimeData.GetBaseWorkCapacityAtStarCount(LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant());
        Component_NGUI_ModalMastery.Init(masteryLevel, pointsInTier, progressInTier, workCapacity);
        // The modal is filled with Init before its transition shows it.
        Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
    }

    public void ShowMasteryLevelUp()
    {
        int progressInTier, pointsInTier, masteryLevel;
        SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned, out masteryLevel, out progressInTier, out pointsInTier);
        // The work capacity of the previous mastery level (masteryLevel - 1) is passed next to the
        // current one for the level-up comparison.
        int lastLevelWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(masteryLevel - 1, MergeDragonsAppConfig.GetWorkCapacityVariant());
        // Capacity at the newly reached level, shown next to the previous level's value.
        int newLevelWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel(masteryLevel, MergeDragonsAppConfig.GetWorkCapacityVariant());
        Component_NGUI_ModalMastery.Init(masteryLevel, pointsInTier, progressInTier, lastLevelWorkCapacity, newLevelWorkCapacity);
        Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
    }

    /// <summary>
    /// Does nothing outside challenge levels.
    /// </summary>
    public void ShowBuyTimePopup()
    {
        if (isChallengeLevel)
        {
            // The awarded time is cast to int, so any fractional part is dropped before display.
            ModalBuyTime.SetBuyTimeData(GGChallengeLevelController.Instance.GetTimeBoostCost(), (int)GGChallengeLevelController.Instance.GetTimeAwarded());
            ModalBuyTime.gameObject.SetActive(true);

            GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "add_time", GGChallengeLevelController.Instance.TimeLeftInSeconds);
        }
    }

    /// <summary>
    /// Opens the challenge exit modal and logs a "stuck" funnel step with the time left.
    /// </summary>
    public void ShowChallengeExit()
    {
        ModalChallengeExit.gameObject.SetActive(true);

       GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "stuck", GGChallengeLevelController.Instance.TimeLeftInSeconds);
    }

    /// <summary>
    /// The exit modal closes first, then ShowBuyTimePopup opens the buy-time modal, which still
    /// requires isChallengeLevel.
    /// </summary>
    private void OnGetMoreTimeClicked_ChallengeExit()
    {
        ModalChallengeExit.gameObject.SetActive(false);
        ShowBuyTimePopup();
    }

    private void OnBuyItemsClicked_ChallengeExit()
    {
        ModalChallengeExit.gameObject.SetActive(false);
        // Reaches the shop through the singleton instance rather than through this.
        Singleton<InLevel_UIEventHandler>.Instance.ShowUberShop();
    }

    private void ExitAnyway()
    {
        ModalChallengeExit.gameObject.SetActive(false);

        // Passing true stops LevelOptionsButtonClicked from sending this back to the exit modal,
        // so the level options modal opens.
        LevelOptionsButtonClicked(true);
    }

    /// <summary>
    /// Shows at most one popup per call: the teaser during countdown, or the start promo once live.
    /// Each is marked as shown for the event level id before it appears, so the once-per-second
    /// polling in PollForReconnection does not show it again.
    /// </summary>
    void CheckToShowEventTeasers()
    {
        if(!GGEventManager.Instance.DoesCurrentAndActiveEventExist())
        {
            return;
        }

        GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

        if (currentEvent.GetEventState() == GGEventDefinition.EventState.Countdown && !GGEventManager.Instance.HasEventBeenTeased(currentEvent.GetLevelId()))
        {
            GGEventManager.Instance.SetLevelToTeaserShown(currentEvent.GetLevelId());

            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "pre_event");

            ShowEventTeaser(GGEventDefinition.EventName, true, GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()), null, null, GGEventDefinition.TEASER_IMAGE_NAME);
        }
        else if (currentEvent.GetEventState() == GGEventDefinition.EventState.Live && !GGEventManager.Instance.HasEventStartPromoBeenShown(currentEvent.GetLevelId()))
        {
            GGEventManager.Instance.SetEventStartPromoShown(currentEvent.GetLevelId());
            LiveEventModal.Init(GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks, currentEvent.GetResourceId(), currentEvent.GetRewardsIds(), currentEvent.GetRewardTierSegments());

            var eventProgress = currentEvent.GetEventProgress( GGEventManager.Instance.GetCurrentEventCurrency() );
            // The level is capped at max level minus 1. With a max of 5, a reported level 5 is
            // shown as 4, so a finished last tier still maps to a valid tier index.
            LiveEventModal.SetProgress(Mathf.Min(eventProgress.level, currentEvent.GetMaxLevel() - 1), eventProgress.progressInCurrentTier, eventProgress.pointsInCurrentTier);

            // Confirming calls the manager's EnterEvent; cancelling only logs the analytics step.
            LiveEventModal.Show( true, GGEventManager.Instance.EnterEvent, EventConfirmationCancelled );
        }
    }

    /// <summary>
    /// Inside an event level the offer button shows unless already bought. Elsewhere it also needs
    /// the event to have been started, an active event, and a home area. With no current event it
    /// is hidden.
    /// </summary>
    public void UpdateTimedEventOfferButton(bool isHome, bool isEventLevel)
    {
        var currentEvent = GGEventManager.Instance.GetCurrentEvent();
        
        if( currentEvent != null )
        {
            bool timedOfferPurchased = ShopSaveManager.DidPurchaseEventTimedOffer(GGEventManager.Instance.GetUniqueEventIdForTimedOffer());
            bool hasStarted = GGEventManager.Instance.HasEventBeenStarted(currentEvent.GetLevelId() );
            
            
            if (isEventLevel)
            {
                EventTimedOfferButton.SetActive(!timedOfferPurchased);
            }
            else
            {
                EventTimedOfferButton.SetActive(hasStarted && !timedOfferPurchased && GGEventManager.Instance.DoesCurrentAndActiveEventExist() && isHome);   
            }

            // The countdown text is refreshed even when the button was just hidden. Passing true
            // lets GetComponentInChildren find the label on inactive children too.
            EventTimedOfferButton.GetComponentInChildren<UILabel>(true).text = GGEventDefinition.FormatTimeSpanWithUnits( currentEvent.GetTimeUntilEventEnds() );
        }
        else
        {
            EventTimedOfferButton.SetActive(false); 
        }
    }

    /// <summary>
    /// Fills the event-over modal from the saved event data, then shows it through its
    /// transitioner.
    /// </summary>
    public void ShowEventOverPopup( SaveData_Event eventSaveData )
    {
        LiveEventModal_EventOver.InitEventEnd( eventSaveData );
        LiveEventModal_EventOver.transitioner.Show();
    }

    public void ShowEventDoublePopup(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
    {
        // The double-items modal is initialised before its transitioner shows it.
        LiveEventModal_DoubleItems.InitDoubleItems(eventName, rewardIds, tierSegments, eventProgress);
        LiveEventModal_DoubleItems.transitioner.Show();
    }

    /// <summary>
    /// The competition-over modal is given onSuccess first, then the leaderboard opens for the same
    /// id.
    /// </summary>
    public void ShowChallengeEventOverPopup(string leaderboardId, string eventData, Action onSuccess)
    {
        CompetitionOverModal.Init(leaderboardId, eventData, onSuccess);
        
        CompetitionLeaderboardModal.Show(leaderboardId);
    }

    /// <summary>
    /// Strictly greater: with the healed count equal to the threshold the shop stays locked, and
    /// one more healed cell unlocks it.
    /// </summary>
    public static bool IsShopUnlocked()
    {
        int healed = Singleton<Board>.Instance.GetHealedCellCount();
        return healed > MDConsts.SHOP_UNLOCK_THRESHOLD;
    }

    /// <summary>
    /// Precondition: a goal info panel is open, because m_activeGoalInfoPanel indexes
    /// ActiveStarGoals directly.
    /// </summary>
    public void SkipQuest()
    {
        Goal goalToSkip = Game.Instance.CurrentLevel.Data.ActiveStarGoals[m_activeGoalInfoPanel];

        if (!goalToSkip.CanPayToSkip)
        {
            return;
        }

        // Affordability is checked before charging, so gems are never taken without the skip. A
        // short balance brings up the not-enough-premium prompt instead.
        if(Currencies.CanAfford(CurrencyID.Premium, goalToSkip.SkipCostGems))
        {
            Currencies.Charge(CurrencyID.Premium, goalToSkip.SkipCostGems);
            goalToSkip.Skip();
        }
        else
        {
            Currencies.ShowNotEnoughPremiumCurrency(false);
        }
    }

    /// <summary>
    /// Same strictly-greater rule as IsShopUnlocked, but with the gacha threshold.
    /// </summary>
    public static bool IsGachaUnlocked()
    {
        int healed = Singleton<Board>.Instance.GetHealedCellCount();
        return healed > MDConsts.GACHA_UNLOCK_THRESHOLD;
    }

    /// <summary>
    /// Applies both healed-cell unlock checks directly to the two buttons' active states.
    /// </summary>
    private void CheckForGachaShopUnlock(bool isInitialSetup = false)
    {
        UberShopButton.gameObject.SetActive(IsShopUnlocked());
        GachaButton.SetActive(IsGachaUnlocked());
    }

    /// <summary>
    /// On awake, get references to the ObjectInfoBar component.
    /// </summary>
    private void Awake()
    {
        // Component_ObjectInfoBar must sit on this same GameObject, because CurrentLevelReady and
        // the info handlers use it without a null check.
        ObjectInfoBar = GetComponent<Component_ObjectInfoBar>();
        // Popups are made active but transparent here, before any goal feedback can call Show on
        // them.
        InitGoalProgressPopups();

        // Looks up the host object by name, so a later handler instance does not add a second SDK
        // host.
        if (GameObject.Find("GarletraSDK") != null)
            return;

        var garletraSDK = new GameObject("GarletraSDK");
        garletraSDK.AddComponent<YcoolSDKManager>();
    }

    /// <summary>
    /// Starts the autosave loop once for the lifetime of this component, whatever the level kind.
    /// </summary>
    void Start()
    {
        OrderQuery();
        
        StartCoroutine( AutoSaveDataInCamp() );
    }

    void OrderQuery()
    {
    }

    /// <summary>
    /// Checks every second whether the current event has finished. If the backend becomes
    /// unavailable first, it logs "offline", shows a modal whose button loads the world map, and
    /// stops.
    /// </summary>
    private IEnumerator EventStatusChecker()
    {
        while(GGEventManager.Instance.GetCurrentEvent().GetEventState() != GGEventDefinition.EventState.Finished)
        {
            CheckForGachaShopUnlock();

            if(!GGServices.GetGameBackendService().IsAvailable)
            {
                // The event is offline - send event funnel event.
                GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "offline");

                GuiManager.ShowModal_1Button(string.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName),
                                             ScriptLocalization.Script.Event_Offline_Popup_Desc, ScriptLocalization.Script.Button_Okay,
                                             true,
                                             Game.Instance.Request_LoadWorldMap);
                yield break;
            }

            // Waits one second between checks, and the gacha and shop unlocks are re-evaluated on
            // each pass.
            yield return new WaitForSeconds(1f);
        }

        // The event is over - send event funnel event.
        GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "over");

        // The generic over modal shows only when CheckForEventOverPopup returns false, so the
        // player does not get two over popups.
        if (!GGEventManager.Instance.CheckForEventOverPopup())
        {
            GuiManager.ShowModal_1Button(string.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName),
                                         ScriptLocalization.Script.Event_Event_Over_Popup_Desc, ScriptLocalization.Script.Button_Okay,
                                         true,
                                         Game.Instance.Request_LoadWorldMap);
        }
    }

    private void CallAndroidActivity()
    {
        // A last call time of 0 means no earlier call. A call less than 30 s after the previous one
        // is dropped, but it still resets the last call time, so rapid calls keep pushing the next
        // allowed one back. Calls at 100 s and 120 s: the second is dropped; a call at 155 s goes
        // through.
        if (Billing.lastAndroidActivityCallTime == 0f)
        {
            Billing.lastAndroidActivityCallTime = Time.time;
            YcoolSDKManager.instance.IntentToActivity();
        }
        else
        {
            float secondsSinceLastCall = Time.time - Billing.lastAndroidActivityCallTime;

            // A difference of 0 or less is not dropped, so two calls with the same Time.time both
            // go through.
            if (secondsSinceLastCall < 30f && secondsSinceLastCall > 0f)
            {
                Billing.lastAndroidActivityCallTime = Time.time;
                return;
            }

            Billing.lastAndroidActivityCallTime = Time.time;
            YcoolSDKManager.instance.IntentToActivity();
        }
    }

    /// <summary>
    /// Shows an event teaser from the InLevel HUD.
    /// </summary>
    public void ShowEventTeaser(string eventName, bool isTeaser, string timeRemaining, Action enterLevelCallback, Action cancelCallback, string spriteName)
    {
        EventTeaserDialog.Show(eventName, isTeaser, timeRemaining, enterLevelCallback, cancelCallback, spriteName);
    }

    #region Event Button

    /// <summary>
    /// Launches the live events modal, to show the exciting event that is currently going on.
    /// </summary>
    public void EventButtonClicked()
    {
        // Taps are ignored while the button shows its offline state.
        if (EventButton.GetIsOffline())
        {
            return;
        }

        // The click step is logged before the event state is checked, so every state counts the
        // click.
        GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "click");
        GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

        var eventState = currentEvent.GetEventState();

        // Countdown shows the teaser with the time until start. Live reuses the same modal setup
        // as CheckToShowEventTeasers. Finished shows a plain modal, and unlike EventStatusChecker
        // it does not send the player to the world map.
        if (eventState == GGEventDefinition.EventState.Countdown)
        {
            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "pre_event");
            ShowEventTeaser(GGEventDefinition.EventName, true, GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()), null, null, GGEventDefinition.TEASER_IMAGE_NAME);
        }
        else if (eventState == GGEventDefinition.EventState.Live)
        {
            LiveEventModal.Init(GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks, currentEvent.GetResourceId(), currentEvent.GetRewardsIds(), currentEvent.GetRewardTierSegments());

            var eventProgress = currentEvent.GetEventProgress(GGEventManager.Instance.GetCurrentEventCurrency());
            LiveEventModal.SetProgress(Mathf.Min(eventProgress.level, currentEvent.GetMaxLevel() - 1), eventProgress.progressInCurrentTier, eventProgress.pointsInCurrentTier);
            LiveEventModal.Show(true, GGEventManager.Instance.EnterEvent, EventConfirmationCancelled);
        }
        else if (eventState == GGEventDefinition.EventState.Finished)
        {
            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "over");
            GuiManager.ShowModal_1Button(string.Format(ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName),
                                         ScriptLocalization.Script.Event_Event_Over_Popup_Desc,
                                         ScriptLocalization.Script.Button_Okay);
        }
    }

    /// <summary>
    /// Cancel callback for the live event modal; it only logs the funnel step.
    /// </summary>
    private void EventConfirmationCancelled()
    {
        GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "confirm_cancel");
    }

    /// <summary>
    /// Keeps trying to refresh the server data when offline, once per second.
    /// </summary>
    IEnumerator PollForReconnection()
    {
        // Runs until HideEventButton stops it, repeating the teaser and event-over checks every
        // second. A button is reinitialised only while it is offline and the backend is reachable
        // again, so an online button is left alone.
        while (true)
        {
            CheckToShowEventTeasers();
            GGEventManager.Instance.CheckForEventOverPopup();

            if (EventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable)
            {
                UpdateEventButton();
            }

            if (CompetitionEventButton.GetIsOffline() && GGServices.GetGameBackendService().IsAvailable)
            {
                UpdateCompetitionEventButton();
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Three outcomes: an active event initialises the button and logs "visible", the manager can
    /// ask for the offline state, and otherwise the button is hidden.
    /// </summary>
    public void UpdateEventButton()
    {
        if (GGEventManager.Instance.DoesCurrentAndActiveEventExist())
        {
            GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();

            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCurrentEvent().GetEventName(), "visible");
            EventButton.Init(currentEvent);
        }
        else
        {
            if (GGEventManager.Instance.ShouldShowEventButtonOffline())
            {
                EventButton.SetOffline(true);
            }
            else
            {
                EventButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same three-way rule as UpdateEventButton, applied to the competition and its button.
    /// </summary>
    public void UpdateCompetitionEventButton ()
    {
        if (GGEventManager.Instance.DoesCurrentAndActiveCompetitionExists())
        {
            GGCompetitionDefinition currentEvent = GGEventManager.Instance.GetCompetitionDefinition();

            GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCompetitionDefinition().GetEventName(), "visible");

            CompetitionEventButton.Init(currentEvent);
        }
        else
        {
            if (GGEventManager.Instance.ShouldShowCompetitionEventButtonOffline())
            {
                CompetitionEventButton.SetOffline(true);
            }
            else
            {
                CompetitionEventButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The poll is stopped before hiding, so it cannot bring the button back on its next pass.
    /// </summary>
    public void HideEventButton()
    {
        if (reconnectionPollEnumerator != null)
        {
            StopCoroutine(reconnectionPollEnumerator);
        }

        EventButton.gameObject.SetActive(false);
    }

    #endregion

    #region Gacha Button

    /// <summary>
    /// The gacha shop is keyed to the current event's resource id and the gacha definition.
    /// </summary>
    private void InitGacha()
    {
        GachaShop.Init(GGEventManager.Instance.GetCurrentEvent().GetResourceId(), GGGachaManager.GetGachaDefinition());
    }

    public void OpenGacha()
    {
        GachaShop.Show();
    }

    #endregion

    /// <summary>
    /// Each popup is activated with alpha 0, so it is live but invisible until its Show fades it
    /// in. Null slots in the array are skipped.
    /// </summary>
    private void InitGoalProgressPopups()
    {
        foreach (var item in GoalProgressPopups)
        {
            if (item != null)
            {
                item.gameObject.SetActive(true);
                item.GetComponent<UIWidget>().alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Event handler for exit to world button.
    /// </summary>
    public void Event_WorldMapButtonClicked()
    {
        // Logs the tap, then records the current level id on the Android back path before the
        // world map load is requested.
        GGAnalyticsHelper.SendUIEvent("InLevel", "WorldMapButton");
        AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);

        Game.Instance.Request_LoadWorldMap();
    }

    // Level Options button handler. Invokes the Level Options modal.
    public void LevelOptionsButtonClicked(bool challengePurchaseRejected = false)
    {
        // In challenges a normal tap opens the exit modal. Only ExitAnyway passes true to get past
        // it.
        if(isChallengeLevel && !challengePurchaseRejected)
        {
            ShowChallengeExit();

            return;
        }

        GGAnalyticsHelper.SendUIEvent("InLevel", "LevelOptionsButton");

        // The exit-level help arrow is turned off whenever the options modal opens.
        BouncingArrow.Disable(HelpArrowTypeID.ExitLevel);
        Modal_LevelOptions.Show();
    }

    /// <summary>
    /// Toggles whether the console will be shown or not the next time the board is built.
    /// </summary>
    public void DevConsoleButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InLevel", "DevConsoleButton");
        // Only sets a flag; it is read later when the board is built.
        DeveloperConsole.ShowConsoleButtonPressed = true;
    }

    // Object Info bar trigger action button.
    public void ObjectInfoActionButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InLevel", "ObjectInfo");
        ObjectInfoBar.TryTriggerObjectAction();
    }
    
    /// <summary>
    /// Closes the live event modal if it is open. Otherwise it opens it with Show(false) and no
    /// callbacks, as an info view without entry.
    /// </summary>
    public void ToggleEventInfoPanel ()
    {
        if(LiveEventModal.gameObject.activeSelf)
        {
            LiveEventModal.Hide();
        }
        else
        {
            GGAnalyticsHelper.SendUIEvent("event", "event_info");

            LiveEventModal.Show(false, null, null);
        }
    }

    // Level Goal Badges/Goal Info Panel handlers.
    public void Goal1_InfoPanelToggle() { ToggleGoalInfoPanel(0); }
    /// <summary>
    /// Slots are zero-based, so Goal2 maps to index 1 and Goal3 to index 2.
    /// </summary>
    public void Goal2_InfoPanelToggle() { ToggleGoalInfoPanel(1); }
    public void Goal3_InfoPanelToggle() { ToggleGoalInfoPanel(2); }

    /// <summary>
    /// Tapping the open slot again closes the shared panel. Tapping another slot rewrites its
    /// content and keeps it open. For example, with slot 0 open, tapping slot 1 switches to 1, and
    /// tapping 1 again closes it. Opening always hides the to-win panel, so the two are never open
    /// together.
    /// </summary>
    public void ToggleGoalInfoPanel(int index)
    {
        if (m_activeGoalInfoPanel == index)
        {
            m_activeGoalInfoPanel = -1;

            // Showing the panel for the same goal: just close it.
            Universal_Goals_InfoPanel.SetActive(false);
        }
        else
        {
            m_activeGoalInfoPanel = index;
            GoalManager.SetGoalInfoPanelTextAndState(index);
            Universal_Goals_InfoPanel.SetActive(true);

            ToWinPanel.Hide();
        }
    }

    /// <summary>
    /// If the panel is closed, it is opened and filled. If it is open for the same area, nothing
    /// changes. If it is open for another area, the text is replaced.
    /// </summary>
    public void TryShowFogGoalInfoPanel(Component_FogArea fogArea)
    {
        if (!FogGoals_InfoPanel.activeSelf)
        {
            FogGoals_InfoPanel.SetActive(true);
        }
        else if (m_currentFogAreaForGoalPanel == fogArea)
        {
            return;
        }
                
        FogGoals_GoalText.text = fogArea.m_fogGoal.Text;
        FogGoals_ObjectiveCount.text = fogArea.m_fogGoal.CountLabelText;
    }

    /// <summary>
    /// Does nothing outside home areas or when the board has no premium fog area. Otherwise that
    /// area is unfogged.
    /// </summary>
    public void CompletePremiumLandPurchase()
    {
        if (Game.InAHomeArea)
        {
            var area = Singleton<Board>.Instance.m_fogMap.GetPremiumFogArea();
            if (area != null)
            {
                area.Unfog();
            }
        }
    }

    /// <summary>
    /// Same rule as CompletePremiumLandPurchase, but for the second premium fog area.
    /// </summary>
    public void CompletePremiumLandPurchase2()
    {
        if (Game.InAHomeArea)
        {
            var area = Singleton<Board>.Instance.m_fogMap.GetPremiumFogArea2();
            if (area != null)
            {
                area.Unfog();
            }
        }
    }

    /// <summary>
    /// Fills and opens the premium land panel with a page-flip sound, only when it is not already
    /// showing.
    /// </summary>
    public void TryShowPremiumLandFogGoalInfoPanel( bool isGoalComplete, string premiumLandId)
    {
        if (!FogGoals_PremiumLand_InfoPanel.activeSelf)
        {
            FogGoals_PremiumLand_InfoPanel.GetComponent<Component_NGUI_PremiumLand>().ShowForPremiumLandId(premiumLandId, isGoalComplete);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
        }
    }

    /// <summary>
    /// Closes the fog goal panel without changing m_currentFogAreaForGoalPanel.
    /// </summary>
    public void FogGoalInfoPanelClicked()
    {
        FogGoals_InfoPanel.SetActive(false);
    }

    // Goal Panel 'close panel' click handler. Just close the current goal panel that is active.
    public void GoalInfoPanelClicked() 
    {
        // Does nothing when no goal panel is open.
        if (m_activeGoalInfoPanel != k_NO_ACTIVE_GOAL_PANEL)
        {
            HideGoalInfoPanel(m_activeGoalInfoPanel);
        }
    }
    
    /// <summary>
    /// Uses the toggle only when a different slot is requested, so this method only opens or
    /// switches the panel and never closes it.
    /// </summary>
    public void ShowGoalInfoPanel(int index)
    {
        if (m_activeGoalInfoPanel != index)
        {
            ToggleGoalInfoPanel(index);
        }
    }

    /// <summary>
    /// There is one shared panel, so hiding it clears the panel and resets the sentinel whichever
    /// slot it showed.
    /// </summary>
    public void HideGoalInfoPanel(int index)
    {
        if (Universal_Goals_InfoPanel.activeSelf)
        {
            Universal_Goals_InfoPanel.SetActive(false);
            m_activeGoalInfoPanel = k_NO_ACTIVE_GOAL_PANEL;
        }
    }

    // Level Goal Badges/Goal Info Panel handlers.
    public void ToWinGoal_InfoPanelToggle()
    {
        // The to-win panel's own active flag decides whether the tap hides or shows it.
        bool panelIsActive = ToWinPanel.gameObject.activeSelf;

        if (panelIsActive)
        {
            ToWinPanel.Hide();
        }
        else
        {
            ToWinPanel.Show();
        }
    }

    /// <summary>
    /// Toggling the currently active slot closes the goal panel and resets the sentinel before the
    /// to-win panel opens.
    /// </summary>
    public void ShowToWinInfoPanel()
    {
        if (m_activeGoalInfoPanel != k_NO_ACTIVE_GOAL_PANEL)
        {
            ToggleGoalInfoPanel(m_activeGoalInfoPanel);
        }

        ToWinPanel.Show();
    }


    /// <summary>
    /// Hides the to-win panel through its own Hide.
    /// </summary>
    public void HideToWinInfoPanel()
    {
        ToWinPanel.Hide();
    }
    
    /// <summary>
    /// Indicates whether a goal progress ui index/panel is supported.
    /// </summary>
    /// <param name="goalUIIndex">A client-relative index for identifying which chain is the desired target. 
    /// The meaning should be the same as GoalIndex in GoalUI component.</param>
    /// <returns>If there exists a goal chain panel for the specified client-relative chain index/panel index.</returns>
    public bool SupportsGoal(int goalUIIndex)
    {
        // The check is length ≥ index + 1. With 3 empty badges, slot 2 passes and slot 3 is
        // rejected.
        return GoalButtons_Empty.Length >= goalUIIndex + 1;
    }

    /// <summary>
    /// Activate/deactivate feedback, update state graphics etc. that belongs in HUD for a progressed but not complete goal.
    /// </summary>
    public void GoalProgressedButNotComplete(int uiIndex, bool playProgressFeedback, Goal goal)
    {
        // Unsupported slots are ignored before any coroutine starts.
        if (!SupportsGoal(uiIndex)) return;

        if (playProgressFeedback)
        {
            // The feedback is delayed by the coroutine below. With false nothing is shown.
            StartCoroutine(Pause_ActivateGoalProgressed_Feedback(uiIndex, goal));
        }
    }

    IEnumerator Pause_ActivateGoalProgressed_Feedback(int uiIndex, Goal goal)
    {
        // After a fixed 1.5 s wait, the panel is refreshed if it shows this slot. Then the count
        // popup, the progress sound and the particles on the empty badge play.
        yield return new WaitForSeconds(1.5f);

        if (goal == null) 
        {
            yield break;
        }
        
        if (m_activeGoalInfoPanel == uiIndex)
        {
            GoalManager.SetGoalInfoPanelTextAndState(uiIndex);
        }

        GoalProgressPopups[uiIndex].Show(goal.CountLabelText, goal.Complete);

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_QuestProgressed, 1f);

        Globals.CreateUIParticles("ParticleRoot_GoalProgressUI", GoalButtons_Empty[uiIndex]);
    }

    /// <summary>
    /// Activate/deactivate feedback, update state graphics etc. that belongs in HUD for a goal that has completed.
    /// </summary>
    public void CompleteGoal(int uiIndex, Goal goal, float delay)
    {
        // Starts two timelines: the feedback after delay, and a star retally after twice the
        // delay. With delay 1 the badge changes at 1 s and the retally runs at 2 s.
        if (!SupportsGoal(uiIndex)) return;

        StartCoroutine(Pause_ActivateGoalCompleteFeedback(uiIndex, goal, delay));
        StartCoroutine(Event_RetallyTotalStarCount(delay * 2));
    }

    IEnumerator Pause_ActivateGoalCompleteFeedback(int uiIndex, Goal goal, float delay)
    {
        // Each later wait is followed by the same null check on the goal before it is used again.
        yield return new WaitForSeconds(delay);
        
        if (goal == null)
        {
            yield break;
        }

        // Once the level is marked complete, the badge swap, popup, sound and particles are
        // skipped, but the reward drop and tally below still run.
        if (Game.Instance.CurrentLevel.State != LevelStateID.Complete)
        {
            GoalButtons_Full[uiIndex].SetActive(true);
            GoalButtons_Empty[uiIndex].SetActive(false);

            if (m_activeGoalInfoPanel == uiIndex)
            {
                GoalManager.SetGoalInfoPanelTextAndState(uiIndex);
            }

            GoalProgressPopups[uiIndex].Show(goal.CountLabelText, goal.Complete);

            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_QuestComplete, 1f);

            Globals.CreateUIParticles("ParticleRoot_GoalCompleteUI", GoalButtons_Full[uiIndex]);
        }

        // If this goal gives a reward prefab - enqueue that reward to be popped in soon!
        if (Game.Instance.CurrentLevel.Data.GoalRewardPrefab != null)
        {
            // The reward drops 1.5 s after the badge feedback, and only when the level defines a
            // goal reward prefab.
            yield return new WaitForSeconds(1.5f);

            if (goal == null)
            {
                yield break;
            }

            goal.DropReward();
        }
        
        // Update the star tally display.
        // For camps, it needs to know whether any previous goal may have also just completed its animation sequence.
        // That can happen if a goal is completed during the completion of a transition, but it can be done asynchronously.
        // For levels, it does not matter. There is only one goal, and it just finished.
        if (Game.InAHomeArea)
        {
            // In home areas the tally updates 1.5 s later with feedback. With delay 1 and a reward
            // prefab, the badge changes at 1 s, the reward drops at 2.5 s, and the tally updates
            // at 4 s.
            yield return new WaitForSeconds(1.5f);

            if (goal == null)
            {
                yield break;
            }

            TryUpdateHomeStarTally(true);
        }
    }

    /// <summary>
    /// The Bring Home menu is meant to be shown exactly between depletion of moves and the level complete banner.
    /// But when moves are depleted, delegates such as this were lost. So now the MovesGoal object sends a message
    /// to inform this wait for intent and timing. 
    /// </summary>
    public static void SetUpBringHomeMenuState()
    {
        // Spoof the 'not-win' state's button state.
        Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive(false);
      
        // Chooses one of three paths: the challenge victory, the bring-home menu for levels with
        // pick-and-choose rewards once rewards are unlocked, or straight to BringHomeMenuDone.
        if(Singleton<InLevel_UIEventHandler>.Instance.isChallengeLevel)
        {
            ShowChallengeComplete();
        }
        else if (ShouldShowBringHomeMenu())
        {
            // Show the Bring Home menu (sequences the actual display. It is hidden by default).
            Component_NGUI_BringHomeMenu.TriggerBringHomeMenu();
            Component_NGUI_VictoryChestsEntryButton.ShowChestHUD(true);
        }
        else
        {
            // Skip choosing the final reward.
            Game.Instance.CurrentLevel.BringHomeMenuDone();
        }
    }

    /// <summary>
    /// Fills the victory modal with the challenge reward, shows it, plays the rewards sound and
    /// logs "victory" with the time left.
    /// </summary>
    public static void ShowChallengeComplete()
    {
        Singleton<InLevel_UIEventHandler>.Instance.ChallengeVictory.Init(Game.Instance.CurrentLevel.Data.GetChallengeV2Data().Reward);
        Singleton<InLevel_UIEventHandler>.Instance.ChallengeVictory.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ShowChallengeRewards, 1f);

        GGAnalyticsHelper.SendChallengeFunnelEvent(Game.Instance.CurrentLevel.ID, "victory", GGChallengeLevelController.Instance.TimeLeftInSeconds);
    }

    /// <summary>
    /// False unless the level has pick-and-choose rewards. If it has them,
    /// LevelDataManager.UnlockedRewardsYet decides.
    /// </summary>
    private static bool ShouldShowBringHomeMenu()
    {
        // Only applies to worlds with pick and choose rewards.
        if (Game.Instance.CurrentLevel.Data.HasPickAndChooseRewards)
        {
            // Only applies when enough levels have been won to unlock the reward selection UI.
            return LevelDataManager.UnlockedRewardsYet();
        }

        // If the level can't produce them - then the playerd can't have any he can use or share.
        return false;
    }

    /// <summary>
    /// Event handler for Done with Bring Home Menu.
    /// </summary>
    public void DoneWithBringHomeMenuClicked()
    {
        // Logs the tap. Order matters afterwards: save, track purchases, hide the menu, then tell
        // the level the menu is done.
        GGAnalyticsHelper.SendUIEvent("BringHomeMenu", "DoneWithBringHomeMenu");

        // Make sure to save the data, even if nothing is in it.
        // The game needs to know how many items were already found. Otherwise, it can't tell the difference.
        // between someone who has won zero items and someone who has won but not selected any items.
        // In the bring home menu this will appear as the use of eight items instead of nine.
        SaveData_BringHome saveObj = Component_NGUI_BringHomeMenu.GetSaveDataObject();

        // With no save object, the world button's reward count is set to -1. Otherwise it gets the
        // number of drawn objects; for example, 3 saved objects give 3. Only that case marks the
        // rewards as saved and writes them to file.
        if (saveObj == null)
        {
            Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = -1;
        }
        else
        {
            Component_NGUI_LevelLootWorldButton.CurrentLevelRewardCount = saveObj.m_drawnObjectsData.Count;
            Game.Instance.CurrentLevel.RewardsSavedToFile = true;
            GGSaveLoad.SaveBringHomeData(saveObj);
        }

        Component_NGUI_BringHomeMenu.TrackSelectedPurchases();

        Component_NGUI_BringHomeMenu.HideMenu();

        Game.Instance.CurrentLevel.BringHomeMenuDone();
    }

    /// <summary>
    /// Hides all NGUI elements that are not game-play elements (Typically reserved for the end game and after Bring Home menu WIN state display).
    /// </summary>
    public void HideNonLevelWinUI()
    {
        // Clears every non-gameplay HUD element for the win display. Switching buttons on again
        // falls to later code.
        UberShopButton.gameObject.SetActive(false);

        Obj_HomeArea_ExitToWorldButton.SetActive(false);
        Obj_NormalLevel_ExitButton.SetActive(false);
        Obj_DragonBookButton.SetActive(false);
        
        // The discuss button is touched only when its singleton exists and has a container object.
        if (Singleton<Discuss_Button>.Exists && Singleton<Discuss_Button>.Instance.ButtonContainerObj != null)
        {
            Singleton<Discuss_Button>.Instance.ButtonContainerObj.SetActive(false);
        }

        ScoreLabel.gameObject.SetActive(false);

        foreach (GameObject item in GoalStarNewLabels) { item.SetActive(false); }
        ObjectInfoBar_ShowHideButton.SetActive(false);
        ObjectInforBar_Container.SetActive(false);
        TomeTipContainer.SetActive(false);
        // Also stops the reconnection poll, so the event button stays hidden during the win
        // display.
        HideEventButton();
        CompetitionEventButton.gameObject.SetActive(false);
        Obj_Bar_Coins.SetActive(false);
        Obj_Bar_Stone.SetActive(false);
        Obj_ChalicesEnergy.SetActive(false);
        Obj_PointsArea.SetActive(false);
        ScrollLockButton.gameObject.SetActive(false);
        

        Singleton<HUDButtonSpotManager>.Instance.HideAll();
        
        // Hide the goal icons, star new goal icons, and the goal info panel.
        foreach (GameObject item in GoalButtons_Empty) { item.SetActive(false); }
        foreach (GameObject item in GoalButtons_Full) { item.SetActive(false); }

        // The shop tutorial background is hidden along with the rest of the HUD.
        ModalChallengeLevelsShopTutorial.Hide();
    }

    #endregion

    #region Timed Bonus

    /// <summary>
    /// Passes the alarm clock and the remaining time straight to the timed bonus modal.
    /// </summary>
    public void ShowTimedBonusObjectOffer(GGAlarmClock alarmClock, float timeRemaining)
    {
        TimedBonusModal.Show(alarmClock, timeRemaining);
    }

    #endregion

    #region Daily Pass

    /// <summary>
    /// Show the subscription Purchase Confirmation dialog.
    /// </summary>
    public void ShowDailyPassConfirmation(PremiumCurrencyPackDefinition def)
    {
        // Opens the subscription purchase confirmation for the given pack.
        Modal_DailyPassConfirm.ShowForSubscription(def);
    }

    #endregion

    #region Text Boxes

    /// <summary>
    /// Sets the generic headline text, then shows it with Show(false).
    /// </summary>
    public void ShowBanner(string text)
    {
        HeadlineGeneric_Label.text = text;
        HeadlineGeneric_Transitioner.Show(false);
    }

    #endregion

    #region Home Star Tally

    public void StarTallyTapped()
    {
        // Puts the level's completed goal count into the {0} placeholder. With 7 goals completed,
        // "{0}" becomes "7".
        int numStarsCompletedInLevel = Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains;
        string starCountDifferenceMessage = ScriptLocalization.Script.Dialog_CampStarTally_Body;
        starCountDifferenceMessage = starCountDifferenceMessage.Replace("{0}", numStarsCompletedInLevel + "");

        GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_LevelStarsEarned_Title, starCountDifferenceMessage, ScriptLocalization.Script.Button_Sweet, true, "Tutorial_GoalStar", false);
    }

    /// <summary>
    /// Used by the world map to show the correct number of stars after retallying.
    /// </summary>
    public void ForceUpdateHomeStarTally(bool playFeedback = false)
    {
        // Public entry point for TryUpdateHomeStarTally.
        TryUpdateHomeStarTally(playFeedback);
    }

    void TryUpdateHomeStarTally(bool playFeedback = false)
    {
        // The tally is hidden outside home areas, when no goals are complete, or when the new
        // sleeping feature is on. In every other case it shows the count of goals completed across
        // all chains.
        if (!Game.InAHomeArea || Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains == 0 || MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
        {
            StarTally_Obj.SetActive(false);
            return;
        }

        StarTally_Obj.SetActive(true);
        StarTally_Label.text = Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains.ToString();

        // The feedback plays the rays transition, a sound at the tally, and a punch-scale tween on
        // the label.
        if (playFeedback)
        {
            StarTally_RaysTransitioner.Show();
            Singleton<AudioManager>.Instance.PlayAtGui(Singleton<AudioManager>.Instance.SFX_HomeStarCountIncreased, StarTally_Obj);

            Tween.PunchScale(StarTally_Label.gameObject, "PunchStarTally");
        }
    }

    /// <summary>
    /// After the wait, the total stars are retallied only if the player is still in a home area.
    /// </summary>
    IEnumerator Event_RetallyTotalStarCount(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        if (!Game.InAHomeArea)
        {
            yield break;
        }

        LevelDataManager.ReTallyNumStarsEarned(true);
    }

    #endregion

    #region Events

    public void OpenEventTimedOffer()
    {
        // Opens the offer modal with the current offer, the event resource id and the localized
        // pack cost.
        EventTimedOfferModal.Show(GGEventManager.Instance.GetCurrentOffer(), GGEventManager.Instance.GetCurrentEvent().GetResourceId(), PremiumCurrencyPackDefinition.GetTimedEventOffer().LocalizedCost);
    }

    #endregion

    #region Timed Bundle

    /// <summary>
    /// Passes the bundle straight to the timed bundle modal.
    /// </summary>
    public void ShowTimedBundle(BundleData bundleData)
    {
        ModalTimedBundle.Show(bundleData);
    }

    #endregion

    #region Challenge Levels Shop Tutorial

    /// <summary>
    /// Shows the challenge shop tutorial background; HideChallengeLevelsShopTutorialBackground
    /// below hides it again.
    /// </summary>
    public void ShowChallengeLevelsShopTutorialBackground()
    {
        ModalChallengeLevelsShopTutorial.Show();
    }

    public void HideChallengeLevelsShopTutorialBackground()
    {
        ModalChallengeLevelsShopTutorial.Hide();
    }

    #endregion

    #region Progression Dupe System

    /// <summary>
    /// Passes the glass case and the item inside it to the progression dupe offer modal.
    /// </summary>
    public void ShowProgressionDupeOffer(DrawnObject glassCase, GameObject itemInsideCase)
    {
        Modal_ProgressionDupeOffer.Show(glassCase, itemInsideCase);
    }

    #endregion

    /// <summary>
    /// Offline taps and a missing competition definition both return before any analytics are
    /// logged.
    /// </summary>
    public void CompetitionEventButtonClicked ()
    {
        if (CompetitionEventButton.GetIsOffline())
        {
            return;
        }

        GGCompetitionDefinition currentEvent = GGEventManager.Instance.GetCompetitionDefinition();

        if(currentEvent == null)
        {
            return;
        }

        GGAnalyticsHelper.SendEventFunnelEvent(currentEvent.GetEventName(), "click");

        var eventState = currentEvent.GetCompetitionState();

        // Countdown shows the teaser with a fixed sprite name. Finished only logs "over".
        if (eventState == GGCompetitionDefinition.CompetitionState.Countdown)
        {
            GGAnalyticsHelper.SendEventFunnelEvent(currentEvent.GetEventName(), "pre_event");
            ShowEventTeaser(ScriptLocalization.Script.Competition_Dec_2017_Name, true, GGEventDefinition.FormatTimeSpan(currentEvent.GetTimeUntilEventStarts()), null, null, "ancient_games_teaser");
        }
        else if (eventState == GGCompetitionDefinition.CompetitionState.Live)
        {
            // Players who have not entered yet get the welcome modal with the leaderboard rewards.
            // Players already entered get the enter modal plus the leaderboard.
            if (!GGEventManager.Instance.HasPlayerEnteredCurrentCompetitionEvent())
            {
                CompetitionWelcome.Init(GGEventManager.Instance.GetCompetitionDefinition().GetEventData().leaderboard_rewards);
            }
            else
            {
                CompetitionEnterModal.Show();
               
                CompetitionLeaderboardModal.Show(GGEventManager.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key);
            }
        }
        else if (eventState == GGCompetitionDefinition.CompetitionState.Finished)
        {
            GGAnalyticsHelper.SendEventFunnelEvent(currentEvent.GetEventName(), "over");
        }
    }

    /// <summary>
    /// Opens the competition set-name modal.
    /// </summary>
    public void ShowCompetitionSetNameModal ()
    {
        CompetitionSetNameModal.Show();
    }

    /// <summary>
    /// Fills the object info bar for the given definition.
    /// </summary>
    public void ForceObjectInfoOpenAndShowInfo(MatchObjectDefinition definition)
    {
        ObjectInfoBar.ShowForDefinition(definition);
    }

    /// <summary>
    /// Shows the given booster's kit modal
    /// </summary>
    /// <param name="GGBoosterType">The booster</param>
    public void ShowBoosterShop(GGBoosterType GGBoosterType)
    {
        // Opens the booster shop modal for the given booster type.
        Modal_BoosterShop.Show(GGBoosterType);
    }

    /// <summary>
    /// Both competition modals are closed by deactivating them directly, with no transition.
    /// </summary>
    public void CloseCompetitionModal ()
    {
        CompetitionEnterModal.gameObject.SetActive(false);
        CompetitionLeaderboardModal.gameObject.SetActive(false);
    }

    /// <summary>
    /// At the challenge tutorial step that points to the shop button, the tutorial background is
    /// hidden and the shop grid cleared first. Show runs only when the shop is not already active,
    /// so repeated taps do not run it again.
    /// </summary>
    public void ShowUberShop()
    {
        if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && GGChallengeLevelController.Instance.ShopTutorialState == GGChallengeLevelController.TutorialState.ShowShopButton)
        {
            HideChallengeLevelsShopTutorialBackground();
            Component_NGUI_ShopMenu.ClearGrid();
        }

        if (!UberShop.gameObject.activeSelf)
        {
            UberShop.Show();
        }
    }

    public void RefreshUberShop()
    {
        // The pip count is the sum of four shop counts. Counts of 2, 0, 1 and 3 give 6.
        int shopCount = Component_NGUI_TimedShopMenu.TimedShopCount +
                        Component_NGUI_BuildMenu.BuildShopCount +
                        Component_NGUI_ShopMenu.ShopCount +
                        Component_NGUI_ShopMenu.EggShopCount;

        // Every shop's own pips are refreshed before the button gets the total.
        Singleton<InLevel_UIEventHandler>.Instance.UberShop.RefreshAllPips();
        
        UberShopButton.SetPipStatus(shopCount);
    }

    #region Mastery

    /// <summary>
    /// Mastery and sleeping references. CurrentLevelReady and the mastery methods above use them
    /// without null checks.
    /// </summary>
    public Component_NGUI_DragonSleepTimer DragonSleepTimer;

    public GGDragonSleepingController GGDragonSleepingController;
    
    public Component_NGUI_MasteryHUD Component_NGUI_MasteryHUD;

    public Component_NGUI_ModalMastery Component_NGUI_ModalMastery;

    public Component_NGUI_ManualTimedOffer Component_NGUI_ManualTimedOffer;
    #endregion
    
    #region Native Android

    AndroidJavaClass jc;

    AndroidJavaObject jo;

    /// <summary>
    /// Invoked by name four seconds after a home area becomes ready. It does anything only if the
    /// "ShowBoxhome" PlayerPrefs key exists, and then goes through the throttle in
    /// CallAndroidActivity.
    /// </summary>
    public void ShowBox1()
    {
        Debug.Log("MergeDragon InLevel_UIEventHandler ShowBox1");

        if (PlayerPrefs.HasKey("ShowBoxhome"))
        {
            Debug.Log("Mergedragon inlevel_eventhandler home camp is unlock");
            CallAndroidActivity();
        }
    }

    #endregion

    /// <summary>
    /// Tries to save every 60 s for as long as the component lives, with the first attempt a full
    /// minute after Start.
    /// </summary>
    IEnumerator AutoSaveDataInCamp()
    {
        while (true)
        {
            yield return new WaitForSeconds( 60 );

            Game.Instance.TrySaveLevel_OrResetCompletedLevel();
        }
    }
}
