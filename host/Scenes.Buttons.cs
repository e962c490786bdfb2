// The buttons of the scenes' parts (see Scenes.cs), as the scenes' author wired them: each button object that the
// game's UI classes hold, or that a dialog shows, runs the public handler written for it. A button lies where the
// class names it: its field (a UIButton or GameObject field, "Field[i]" an element of an array), else a child of that
// name below the part (made when the scene has none); "" is the part's own object.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using BrataRen.MergeDragons.Components;
using BrataRen.MergeDragons.Components.GGCompetition;

public static partial class Scenes
{
	/// <summary>On each part of exactly that type: the button at that place runs the part's handler.</summary>
	static readonly (Type type, string button, string handler)[] s_partButtons =
	{
		// HUD and level screens
		(typeof(InLevel_UIEventHandler), "GoalButtons_Empty[0]", "Goal1_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "GoalButtons_Empty[1]", "Goal2_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "GoalButtons_Empty[2]", "Goal3_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "GoalButtons_Full[0]", "Goal1_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "GoalButtons_Full[1]", "Goal2_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "GoalButtons_Full[2]", "Goal3_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "Universal_Goals_InfoPanel", "GoalInfoPanelClicked"),
		(typeof(InLevel_UIEventHandler), "SkipQuestPanel", "SkipQuest"),
		(typeof(InLevel_UIEventHandler), "FogGoals_InfoPanel", "FogGoalInfoPanelClicked"),
		(typeof(InLevel_UIEventHandler), "ToWinGoalStar", "ToWinGoal_InfoPanelToggle"),
		(typeof(InLevel_UIEventHandler), "StarTally_Obj", "StarTallyTapped"),
		(typeof(InLevel_UIEventHandler), "EventProgressBar", "ToggleEventInfoPanel"),
		(typeof(InLevel_UIEventHandler), "CompetitionEventButton", "CompetitionEventButtonClicked"),
		(typeof(InLevel_UIEventHandler), "BringHomeMenu_Container/DoneButton", "DoneWithBringHomeMenuClicked"),
		(typeof(Component_ObjectInfoBar), "DragonPowerContainer", "DragonPowerClicked"),
		(typeof(Component_ObjectInfoBar), "ChainInfoButton_ForDragons", "ObjectChainInfoButtonClicked"),
		(typeof(Component_ObjectInfoBar), "ChainInfoButton_ForNonDragons", "ObjectChainInfoButtonClicked"),
		(typeof(HUD_Button_Discovery), "", "Pressed"),
		(typeof(Discuss_Button), "ButtonContainerObj", "Event_Pressed"),
		(typeof(Component_NGUI_LevelLootWorldButton), "", "Event_Pressed"),
		(typeof(Component_NGUI_MasteryHUD), "", "OnMasteryHUDClicked"),
		(typeof(Component_NGUI_DragonSleepTimer), "", "OnProgressBarClicked"),
		(typeof(Component_NGUI_Button_ScrollLock), "", "Event_ButtonPressed"),
		(typeof(Component_NGUI_LevelTimer), "", "OnTimerClicked"),
		(typeof(Component_NGUI_ManualTimedOffer), "", "OnButtonClicked"),
		(typeof(NGUI_TomeTipDialog), "", "Tapped"),
		(typeof(NGUI_TomeTipDialog), "m_obj_prevArrow", "PreviousTapped"),
		(typeof(Component_NGUI_LevelInfoPanel), "EggIconObjects[0]", "Reward1Clicked"),
		(typeof(Component_NGUI_LevelInfoPanel), "EggIconObjects[1]", "Reward2Clicked"),
		(typeof(Component_NGUI_LevelInfoPanel), "EggIconObjects[2]", "Reward3Clicked"),
		(typeof(Component_NGUI_LevelInfoPanel), "DragonPowerIconObj", "TimeDragonPowerClicked"),
		(typeof(Component_NGUI_LevelInfoPanel), "ClockIconObj", "TimeDragonPowerClicked"),
		(typeof(Component_NGUI_LevelInfoPanel), "Label_HighScore", "PointsClicked"),
		(typeof(Component_NGUI_LevelInfoPanel), "Slot3Container", "RewardHealProgressClicked"),
		// Menus and dialogs
		(typeof(Component_NGUI_UberShop), "CloseShopButton", "CloseShopClicked"),
		(typeof(Menu_DragonBook), "CloseButton", "CloseAndClear"),
		(typeof(Menu_ItemsDiscovered), "CloseButton", "CloseAndClear"),
		(typeof(Modal_DailyQuest), "giveNowButton", "OnGiveNow"),
		(typeof(Modal_DailyQuest), "collectRewardButton", "OnCollectReward"),
		(typeof(Component_NGUI_ModalLevelOptions), "WorldButton", "Event_WorldButtonPressed"),
		(typeof(Component_NGUI_ModalLevelOptions), "m_buttonLoadHome", "Event_CampButtonPressed"),
		(typeof(Component_NGUI_ModalLevelOptions), "m_buttonReset", "Event_ResetLevelButtonPressed"),
		(typeof(Component_NGUI_ModalLevelOptions), "CloseBox", "Event_CloseBoxPressed"),
		(typeof(Component_NGUI_PremiumLand), "PurchaseButton", "Event_PurchaseButtonPressed"),
		(typeof(Component_NGUI_PremiumLand), "HideButton", "Event_HidePressed"),
		(typeof(Component_NGUI_ModalBoughtGems), "OkayButton", "Event_Hide"),
		(typeof(Component_NGUI_ModalCollectDailyGems), "OkayButton", "Event_OkayClicked"),
		(typeof(Component_NGUI_ModalDailyPassConfirm), "ConfirmButton", "Event_ConfirmClicked"),
		(typeof(Component_NGUI_ModalDailyPassConfirm), "CancelButton", "Event_CancelClicked"),
		(typeof(Component_NGUI_ModalDragonSleeping), "WakeNowButton", "OnWakeNowClicked"),
		(typeof(Component_NGUI_ModalDragonSleeping), "ShopButton", "OnShopClicked"),
		(typeof(Component_NGUI_ModalDragonSleeping), "TabLeft", "OnTabLeft"),
		(typeof(Component_NGUI_ModalDragonSleeping), "TabRight", "OnTabRight"),
		(typeof(Component_NGUI_ModalRateApp), "YesButton", "Event_Button_Yes"),
		(typeof(Component_NGUI_ModalRateApp), "NoButton", "Event_Button_No"),
		(typeof(Component_NGUI_ModalRateApp), "RemindMeButton", "Event_Button_RemindMe"),
		(typeof(Component_NGUI_ModalRateApp), "CloseBox", "Event_CloseBoxPressed"),
		(typeof(Modal_TimedBonus), "BuyButton", "Event_BuyClicked"),
		(typeof(Modal_TimedBonus), "CloseButton", "Event_CloseClicked"),
		(typeof(Modal_TimedBundle), "BuyButton", "Event_BuyClicked"),
		(typeof(Modal_TimedBundle), "CloseButton", "Event_CloseClicked"),
		(typeof(Modal_CloudSaveSettings), "OkayButton", "Event_ButtonPress_Okay"),
		(typeof(Modal_CloudSaveSettings), "CloseX", "Event_ButtonPress_CloseX"),
		(typeof(Modal_CloudSaveSettings), "Container_NotConnected/ConnectFacebookButton", "Event_ButtonPress_ConnectFacebook"),
		(typeof(Modal_CloudSaveSettings), "Container_Connected_Facebook/DisconnectFacebookButton", "Event_ButtonPress_DisconnectFacebook"),
		(typeof(Modal_CloudSaveFound), "CloseX", "Event_ButtonPress_CloseX"),
		(typeof(Modal_CloudSaveFound), "m_cloudSaveArea_normal/RetrieveCloudSaveButton", "Event_ButtonPress_RetrieveCloudSave"),
		(typeof(Modal_CloudSaveFound), "m_cloudSaveArea_incompatible/CheckForUpdatesButton", "Event_ButtonPress_CheckForUpdates"),
		(typeof(Modal_CloudSaveFound), "KeepLocalSaveButton", "Event_ButtonPress_KeepLocalSave"),
		(typeof(Modal_CloudSaveUploadChoice), "CloseX", "Event_ButtonPress_CloseX"),
		(typeof(Modal_CloudSaveUploadChoice), "KeepLocalButton", "Event_ButtonPress_KeepLocal"),
		(typeof(Modal_CloudSaveUploadChoice), "UploadButton", "Event_ButtonPress_Upload"),
		// Challenges, events and competitions
		(typeof(Modal_ChallengeExit), "ShopButton", "OnShopClicked"),
		(typeof(Modal_ChallengeExit), "BuyTimeButton", "OnBuyTimeClicked"),
		(typeof(Modal_ChallengeExit), "ExitAnywayButton", "OnExitAnywayClicked"),
		(typeof(Modal_ChallengeExit), "CancelButton", "OnCancelClicked"),
		(typeof(Component_NGUI_ModalChallengeIntro), "StartButton", "StartLevel"),
		(typeof(Component_NGUI_ModalBuyTime), "ConfirmButton", "OnConfirmClicked"),
		(typeof(Component_NGUI_ModalBuyTime), "CancelButton", "OnCancelClicked"),
		(typeof(Component_NGUI_ChallengeVictory), "OkButton", "OnOKClicked"),
		(typeof(Component_NGUI_ChallengeVictory), "DoubleRewardsButton", "OnDoubleRewardsClicked"),
		(typeof(Component_NGUI_ModalLiveEvent), "AffirmativeButton", "OnAffirmativeButtonClick"),
		(typeof(Component_NGUI_ModalLiveEvent), "CancelButton", "OnCancelButtonClick"),
		(typeof(Component_NGUI_ModalLiveEvent_EventOver), "PurchaseButton", "OnPurchaseClicked"),
		(typeof(Component_NGUI_ModalLiveEvent_EventOver), "CloseButton", "OnCloseClicked"),
		(typeof(Component_NGUI_ModalLiveEvent_DoubleItems), "PurchaseButtonTransform", "OnPurchaseClicked"),
		(typeof(Component_NGUI_ModalLiveEvent_DoubleItems), "CollectButton", "OnCollectClicked"),
		(typeof(Component_NGUI_ModalLiveEvent_DoubleItems), "CloseButton", "OnCloseClicked"),
		(typeof(Modal_EventEntry), "AffirmativeButton", "OnAffirmativeButtonClick"),
		(typeof(Modal_EventEntry), "CancelButton", "OnCancelClick"),
		(typeof(Component_NGUI_ModalEventTimedOffer), "PurchaseButton", "Purchase"),
		(typeof(Modal_ProgressionDupeOffer), "PurchaseButton", "OnPurchase"),
		(typeof(Component_NGUI_Gacha), "SmallGachaButton", "OnSmallGachaClicked"),
		(typeof(Component_NGUI_Gacha), "MediumGachaButton", "OnMediumGachaClicked"),
		(typeof(Component_NGUI_Gacha), "LargeGachaButton", "OnLargeGachaClicked"),
		(typeof(Component_NGUI_ModalChallengeWelcome), "EnterButton", "OnEnterClicked"),
		(typeof(Component_NGUI_ModalChallengeWelcome), "CloseButton", "ClosePopup"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "PositiveLivesUI/EnterButton", "EnterScoreAttack"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "purchaseLivesButton", "AddHearts"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "PuchaseLivesOptions/OneLifeButton", "OnPurchaseSingleLifeClicked"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "PuchaseLivesOptions/FullRefillButton", "OnPurchaseFullLifeClicked"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "purchaseButtonShovel", "AddBoosterShovel"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "purchaseButtonBomb", "AddBoosterBomb"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "purchaseButtonSwapper", "AddBoosterSwapper"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "BoosterShop/BuyOneButton", "OnPurchaseOneBoosterClicked"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "BoosterShop/BuyBundleButton", "OnPurchaseBundleBoosterClicked"),
		(typeof(Component_NGUI_ModalCompetitionEnter), "CloseButton", "ClosePopup"),
		(typeof(Component_NGUI_Modal_BoosterShop), "BuyOneButton", "OnPurchaseSingleClicked"),
		(typeof(Component_NGUI_Modal_BoosterShop), "BuyBundleButton", "OnPurchaseBundleClicked"),
		(typeof(Component_NGUI_Modal_BoosterShop), "CloseButton", "ClosePopup"),
		(typeof(Component_NGUI_ModalCompetitionOver), "OkButton", "OnOkClicked"),
		(typeof(Component_NGUI_ModalCompetitionOver), "CloseButton", "OnCloseClicked"),
		(typeof(Component_NGUI_ModalCompetitionSetName), "SubmitButton", "SubmitName"),
		(typeof(Component_NGUI_ModalCompetitionSetName), "CloseButton", "ClosePopup"),
		(typeof(Component_NGUI_ModalStickyRewards), "SpinButton", "OnSpinPressed"),
		(typeof(Component_NGUI_ModalStickyRewards), "CollectButton", "OnCollectedPressed"),
		(typeof(Component_NGUI_ModalStickyRewards), "PreviewButton", "OnPreviewPressed"),
		(typeof(GGScorePuzzleBannerView), "NextButton", "OnNextClicked"),
	};

	/// <summary>Wires the buttons of s_partButtons on the parts under the root.</summary>
	static void PartButtons(GameObject root)
	{
		// Each row is applied to every part of its type found under the root, and the true
		// argument includes inactive objects. The exact-type filter keeps subclasses out, so a
		// part whose class derives from a listed type is wired only by rows that name its own
		// type. A row whose type has no instance under the root does nothing, and rows that share
		// a handler, such as the two ChainInfoButton rows, are each wired on their own.
		foreach (var (type, button, handler) in s_partButtons)
			foreach (MonoBehaviour part in root.GetComponentsInChildren(type, true).Where(c => c.GetType() == type).Cast<MonoBehaviour>().ToList())
				Button(ButtonObject(part, button), part, handler);
	}

	/// <summary>The object at the place below the part: its field (or element "Field[i]") or child at each step, made when missing.</summary>
	static GameObject ButtonObject(MonoBehaviour part, string place)
	{
		// The walk starts at the part's own object and moves one level down for each path segment.
		// An empty place therefore gives no steps and returns the part's object unchanged. For
		// "BringHomeMenu_Container/DoneButton" there are two steps: "BringHomeMenu_Container" is
		// tried as a field first, and "DoneButton" is always a child.
		GameObject go = part.gameObject;
		// RemoveEmptyEntries also drops the empty segments left by doubled or trailing slashes, so
		// "A//B/" walks A and then B.
		string[] steps = place.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < steps.Length; i++)
		{
			string step = steps[i];
			// The pattern splits a step into a name and an optional bracketed index.
			// "GoalButtons_Full[2]" gives the name "GoalButtons_Full" and the index "2", while
			// "CloseBox" gives an empty index. A step with any other characters does not match, so
			// its name group is empty and no field can have that name. That step is then resolved
			// only as a child.
			Match m = Regex.Match(step, @"^(\w+)(?:\[(\d+)\])?$");
			// Only the first step may name a field of the part. Deeper steps leave f null and
			// always resolve to children of the object reached so far. If Fields yields more than
			// one field of that name, the first one wins.
			FieldInfo f = i == 0 ? Fields(part.GetType()).FirstOrDefault(x => x.Name == m.Groups[1].Value) : null;
			object value = f?.GetValue(part);
			// An array field yields its element at the index. Such a step must carry an index,
			// because an empty index makes int.Parse throw, and an index past the end throws too.
			// A non-array field that is null or holds a destroyed Unity object is filled by Part,
			// and the result is written back into the field, so the part holds the new object
			// afterwards. An array element is never filled: a null element falls through to the
			// child lookup by its full step text, brackets included, such as "EggIconObjects[0]".
			if (value is Array array)
				value = array.GetValue(int.Parse(m.Groups[2].Value));
			else if (f != null && (value == null || !(UnityEngine.Object)value))
				f.SetValue(part, value = Part(part, f.FieldType, f.Name, 3));
			// A live Unity object resolves to itself when it is a GameObject, and otherwise to the
			// object its component sits on. This is how UIButton and GameObject fields both lead
			// to an object. Anything else is looked up by name below the current object: a null
			// array element, or a step that named no field.
			if (value is UnityEngine.Object o && o)
				go = o as GameObject ?? ((Component)o).gameObject;
			else
			{
				// The step holds no slash, so Find searches only the direct children of the
				// current object. If no child has that name, a new object with that name is made
				// and parented without keeping its world position, which places it at its parent's
				// local origin. Later walks then find that child instead of making another.
				Transform child = go.transform.Find(step);
				if (child == null)
					(child = new GameObject(step).transform).SetParent(go.transform, false);
				go = child.gameObject;
			}
		}
		// The result is never null, because every step either resolves to an object or creates
		// one; the caller hands it to Button together with the part and the handler name.
		return go;
	}
}
