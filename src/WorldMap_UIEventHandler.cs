using System;
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components.GGCompetition;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

/// <summary>
/// The world map's counterpart of InLevel_UIEventHandler: keeps the references to the map's UI
/// (HUD buttons, panels and modals) and holds the handlers of its buttons. From them it calls the
/// game logic (WorldMapManager for locations and entering levels and camp, the event manager for
/// live events and competitions) and opens the modals the map shows.
/// </summary>
public class WorldMap_UIEventHandler : Singleton<WorldMap_UIEventHandler>
{
	#region Public members

	// Scene change
	public GameObject LoadTransitionScreen;
	public UILabel LoadTransitionLabel;
	public UILabel Label_Debug_CameraText;
	public UILabel Label_Debug_CameraState;

	// HUD
	public GameObject ChaliceObj;
	public GameObject DailyPassHudButton;
	public GameObject RateButton;
	public GameObject CampButton;
	public EventButton EventButton;
	public CompetitionEventButton CompetitionEventButton;

	// Panels and modals
	public Component_NGUI_LevelInfoPanel LevelInfoPanel;
	public GameObject PremiumMenu_Menu;
	public Component_NGUI_ModalBoughtGems BoughtGemsModal;
	public Component_NGUI_ModalCollectDailyGems Modal_CollectDailyGems;
	public NGUI_TomeTipDialog TomeTipWindowComponent;
	public Component_NGUI_ModalMastery Component_NGUI_ModalMastery;
	public Modal_CloudSaveFound CloudSaveFoundModal;
	public Modal_CloudSaveUploadChoice CloudSaveUploadChoiceModal;

	// Live events and competitions
	public Component_NGUI_ModalLiveEvent LiveEventModal;
	public Component_NGUI_ModalLiveEvent_EventOver LiveEventModal_EventOver;
	public Modal_EventEntry EventTeaserDialog;
	public Component_NGUI_ModalCompetitionEnter CompetitionEnterModal;
	public GGCompetitionLeaderboardModal CompetitionLeaderboardModal;
	public Component_NGUI_ModalCompetitionOver CompetitionOverModal;
	public Component_NGUI_ModalChallengeWelcome CompetitionWelcome;

	#endregion

	/// <summary>
	/// The channel's SDK (payments) is made here as in InLevel_UIEventHandler, so that gem packs can be
	/// bought on the map before any level; once made, it stays across scenes.
	/// </summary>
	void Awake()
	{
		if( GameObject.Find( "GarletraSDK" ) != null )
			return;
		new GameObject( "GarletraSDK" ).AddComponent<YcoolSDKManager>();
	}

	#region Map ready

	/// <summary>
	/// The map has finished loading: the loading screen goes and the HUD catches up with the game.
	/// </summary>
	public void WorldMapReady()
	{
		LoadTransitionScreen.SetActive( false );
		Label_Debug_CameraText.gameObject.SetActive( DEBUG.CameraDebugCoordsEnabled );
		Label_Debug_CameraState.gameObject.SetActive( DEBUG.CameraDebugStateEnabled );

		UpdateUI();
		UpdateEventButton();
		UpdateCompetitionEventButton();

		// A mastery level reached outside a camp is announced when the player gets back here.
		if( LevelDataManager.AwaitingMasteryUpgradePopup )
		{
			LevelDataManager.AwaitingMasteryUpgradePopup = false;
			ShowMasteryLevelUp();
		}

		GGEventManager.Instance.CheckForEventOverPopup();
	}

	/// <summary>
	/// Refreshes what the HUD shows: which of the shared-spot buttons (daily gems, ad, discovery)
	/// is up, whether camp can be reached and whether the rate button is still offered.
	/// </summary>
	public void UpdateUI()
	{
		if( Singleton<HUDButtonSpotManager>.Exists )
			Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();

		if( CampButton != null )
			CampButton.SetActive( Game.Instance.IsCampUnlocked() || HasUnlockedCampLocation() );

		// A player who rated or declined this version is not offered the rate button again.
		if( UniRate.Instance.RatedThisVersion || UniRate.Instance.DeclinedThisVersion )
			HideRateButton();
	}

	bool HasUnlockedCampLocation()
	{
		if( !Singleton<WorldMapManager>.Exists )
			return false;

		foreach( WorldMapLocation location in Singleton<WorldMapManager>.Instance.WorldMapLocations )
			if( location != null && location.UnlockedOnMap && location.ActiveLevelData.IsAHomeArea )
				return true;

		return false;
	}

	#endregion

	#region Buttons

	public void CampButtonClicked()
	{
		GGAnalyticsHelper.SendUIEvent( "World", "CampButton" );
		Singleton<WorldMapManager>.Instance.TryEnterCamp();
	}

	public void HideRateButton()
	{
		if( RateButton != null )
			RateButton.SetActive( false );
	}

	/// <summary>
	/// Debug: shows every location as unlocked, or back to the real state.
	/// </summary>
	public void UnlockAllLevelsButtonClicked()
	{
		Singleton<WorldMapManager>.Instance.ToggleDebugUnlockAllLevels();
	}

	#endregion

	#region Mastery

	public void ShowMasteryInfoPanel()
	{
		int progressInTier, pointsInTier, masteryLevel;
		SleepingTimeData.GetMasteryLevelDataFromStarCount( LevelDataManager.TotalStarsEarned, out masteryLevel, out progressInTier, out pointsInTier );
		int workCapacity = SleepingTimeData.GetBaseWorkCapacityAtStarCount( LevelDataManager.TotalStarsEarned, MergeDragonsAppConfig.GetWorkCapacityVariant() );
		Component_NGUI_ModalMastery.Init( masteryLevel, pointsInTier, progressInTier, workCapacity );
		Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
	}

	void ShowMasteryLevelUp()
	{
		int progressInTier, pointsInTier, masteryLevel;
		SleepingTimeData.GetMasteryLevelDataFromStarCount( LevelDataManager.TotalStarsEarned, out masteryLevel, out progressInTier, out pointsInTier );
		int lastLevelWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel( masteryLevel - 1, MergeDragonsAppConfig.GetWorkCapacityVariant() );
		int newLevelWorkCapacity = SleepingTimeData.GetBaseWorkCapacityAtMasteryLevel( masteryLevel, MergeDragonsAppConfig.GetWorkCapacityVariant() );
		Component_NGUI_ModalMastery.Init( masteryLevel, pointsInTier, progressInTier, lastLevelWorkCapacity, newLevelWorkCapacity );
		Component_NGUI_ModalMastery.GetComponent<Component_NGUI_UITransition>().Show();
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_MasteryLevelUp, 1f );
	}

	#endregion

	#region Cloud save

	public void ShowCloudSaveFoundDialog( GGCloudSaveMismatch mismatch )
	{
		CloudSaveFoundModal.Show( mismatch );
	}

	public void ShowCloudSaveUploadChoiceDialog( GGCloudSaveMismatch mismatch )
	{
		CloudSaveUploadChoiceModal.Show( mismatch );
	}

	#endregion

	#region Live events

	public void UpdateEventButton()
	{
		if( GGEventManager.Instance.DoesCurrentAndActiveEventExist() )
		{
			EventButton.gameObject.SetActive( true );
			GGAnalyticsHelper.SendEventFunnelEvent( GGEventManager.Instance.GetCurrentEvent().GetEventName(), "visible" );
			EventButton.Init( GGEventManager.Instance.GetCurrentEvent() );
		}
		else if( GGEventManager.Instance.ShouldShowEventButtonOffline() )
		{
			EventButton.gameObject.SetActive( true );
			EventButton.SetOffline( true );
		}
		else
			EventButton.gameObject.SetActive( false );
	}

	/// <summary>
	/// Before the event: its teaser. While it runs: its progress, with the way in. After: a notice.
	/// </summary>
	public void EventButtonClicked()
	{
		if( EventButton.GetIsOffline() )
			return;

		GGEventDefinition currentEvent = GGEventManager.Instance.GetCurrentEvent();
		if( currentEvent == null )
			return;

		GGAnalyticsHelper.SendEventFunnelEvent( currentEvent.GetEventName(), "click" );
		GGEventDefinition.EventState eventState = currentEvent.GetEventState();

		if( eventState == GGEventDefinition.EventState.Countdown )
		{
			GGAnalyticsHelper.SendEventFunnelEvent( currentEvent.GetEventName(), "pre_event" );
			EventTeaserDialog.Show( GGEventDefinition.EventName, true, GGEventDefinition.FormatTimeSpan( currentEvent.GetTimeUntilEventStarts() ), null, null, GGEventDefinition.TEASER_IMAGE_NAME );
		}
		else if( eventState == GGEventDefinition.EventState.Live )
		{
			LiveEventModal.Init( GGEventDefinition.EventName, currentEvent.GetTimeUntilEventEnds().Ticks, currentEvent.GetResourceId(), currentEvent.GetRewardsIds(), currentEvent.GetRewardTierSegments() );
			var eventProgress = currentEvent.GetEventProgress( GGEventManager.Instance.GetCurrentEventCurrency() );
			// The modal stays on the last tier once the progress passes it.
			LiveEventModal.SetProgress( Mathf.Min( eventProgress.level, currentEvent.GetMaxLevel() - 1 ), eventProgress.progressInCurrentTier, eventProgress.pointsInCurrentTier );
			LiveEventModal.Show( true, GGEventManager.Instance.EnterEvent, EventConfirmationCancelled );
		}
		else if( eventState == GGEventDefinition.EventState.Finished )
		{
			GGAnalyticsHelper.SendEventFunnelEvent( currentEvent.GetEventName(), "over" );
			GuiManager.ShowModal_1Button( string.Format( ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName ),
			                              ScriptLocalization.Script.Event_Event_Over_Popup_Desc,
			                              ScriptLocalization.Script.Button_Okay );
		}
	}

	void EventConfirmationCancelled()
	{
		GGAnalyticsHelper.SendEventFunnelEvent( GGEventManager.Instance.GetCurrentEvent().GetEventName(), "confirm_cancel" );
	}

	public void ShowEventOverPopup( SaveData_Event eventSaveData )
	{
		LiveEventModal_EventOver.InitEventEnd( eventSaveData );
		LiveEventModal_EventOver.transitioner.Show();
	}

	#endregion

	#region Competitions

	public void UpdateCompetitionEventButton()
	{
		if( GGEventManager.Instance.DoesCurrentAndActiveCompetitionExists() )
		{
			CompetitionEventButton.gameObject.SetActive( true );
			GGAnalyticsHelper.SendEventFunnelEvent( GGEventManager.Instance.GetCompetitionDefinition().GetEventName(), "visible" );
			CompetitionEventButton.Init( GGEventManager.Instance.GetCompetitionDefinition() );
		}
		else if( GGEventManager.Instance.ShouldShowCompetitionEventButtonOffline() )
		{
			CompetitionEventButton.gameObject.SetActive( true );
			CompetitionEventButton.SetOffline( true );
		}
		else
			CompetitionEventButton.gameObject.SetActive( false );
	}

	/// <summary>
	/// Before the competition: its teaser. While it runs: the welcome for a newcomer, the entry and
	/// the leaderboard for a player already in.
	/// </summary>
	public void CompetitionEventButtonClicked()
	{
		if( CompetitionEventButton.GetIsOffline() )
			return;

		GGCompetitionDefinition competition = GGEventManager.Instance.GetCompetitionDefinition();
		if( competition == null )
			return;

		GGAnalyticsHelper.SendEventFunnelEvent( competition.GetEventName(), "click" );
		GGCompetitionDefinition.CompetitionState state = competition.GetCompetitionState();

		if( state == GGCompetitionDefinition.CompetitionState.Countdown )
		{
			GGAnalyticsHelper.SendEventFunnelEvent( competition.GetEventName(), "pre_event" );
			EventTeaserDialog.Show( ScriptLocalization.Script.Competition_Dec_2017_Name, true, GGEventDefinition.FormatTimeSpan( competition.GetTimeUntilEventStarts() ), null, null, "ancient_games_teaser" );
		}
		else if( state == GGCompetitionDefinition.CompetitionState.Live )
		{
			if( !GGEventManager.Instance.HasPlayerEnteredCurrentCompetitionEvent() )
				CompetitionWelcome.Init( competition.GetEventData().leaderboard_rewards );
			else
			{
				CompetitionEnterModal.Show();
				CompetitionLeaderboardModal.Show( competition.GetEventData().leaderboard_key );
			}
		}
		else if( state == GGCompetitionDefinition.CompetitionState.Finished )
			GGAnalyticsHelper.SendEventFunnelEvent( competition.GetEventName(), "over" );
	}

	public void ShowChallengeEventOverPopup( string leaderboardId, string eventData, Action onSuccess )
	{
		// The over modal is filled before the leaderboard opens over it.
		CompetitionOverModal.Init( leaderboardId, eventData, onSuccess );
		CompetitionLeaderboardModal.Show( leaderboardId );
	}

	public void CloseCompetitionModal()
	{
		CompetitionEnterModal.gameObject.SetActive( false );
		CompetitionLeaderboardModal.gameObject.SetActive( false );
	}

	#endregion
}
