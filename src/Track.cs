/*
 * Gates gameplay analytics behind one opt-out flag and forwards selected events to
 * UnityCustomEventSender. Enable and Disable set InnerMetrics.MetricsOn through OptInOutChanged,
 * and the event methods read it through Disabled before sending. Fixed label strings, some kept as
 * constants here, name where gems were spent or which rating choice was made.
 * GetDrawnObjDisplayName turns an object definition into a name made of the chain and the level.
 */
using UnityEngine;
using I2.Loc;

public static class Track {

	#region Constants
	/// <summary>
	/// Labels sent as the location of gem-spend events.
	/// </summary>
	public const string k_SpendLocation_BuildSpeedUp = "Build Speed Up";
	public const string k_SpendLocation_SleepSpeedUp = "Sleep Speed Up";
	public const string k_SpendLocation_UnlockChest = "Unlock Chest";
	public const string k_SpendLocation_BringHome = "Take Home";
	public const string k_SpendLocation_RefillChalices = "Refill Chalices";
	#endregion


	#region Enable/Disable
	static void OptInOutChanged (bool optedOut)
	{
		// MetricsOn holds the inverse of the opt-out, so opting out turns metrics off.
		InnerMetrics.MetricsOn = ! optedOut;
	}

	public static void Enable ()
	{ OptInOutChanged (false); }

	public static void Disable ()
	{ OptInOutChanged (true); }
	#endregion


	#region Getters
	/// <summary>
	/// Read from InnerMetrics on every access, so a change applies to the very next event.
	/// </summary>
	public static bool Enabled {
		get { return InnerMetrics.MetricsOn; }
	}

	public static bool Disabled { get { return !Enabled; } }

	/// <summary>
	/// Delegates to the definition overload, so obj must carry a Definition.
	/// </summary>
	public static string GetDrawnObjDisplayName (DrawnObject obj)
	{ return GetDrawnObjDisplayName (obj.Definition);
	}

	public static string GetDrawnObjDisplayName (MatchObjectDefinition def)
	{	string lvl = string.Empty;
		// Appends "-" and the level only when the definition has a visible level, and falls back
		// to Name when ChainName is empty; for example, chain name Egg at visible level 3 gives
		// Egg-3.
		if (def.HasVisibleLevel)
			lvl = "-" + def.VisibleLevel;
		
		string s = def.ChainName;
		if (s == string.Empty)
			s = def.Name;
		
		return s + lvl;
	}
	#endregion


	#region Game Analytics functions
	public static void LevelWin_FirstTime (LevelData levelData)
	{
		if (Disabled)
			return;

		UnityCustomEventSender.MatchDragons_LevelWon_FirstTime (levelData.LevelID);
	}

	public static void LevelWin_Time (LevelData levelData, int completionMinutes)
	{
		if (Disabled) return;
	}

	public static void LevelWin_Points (LevelData levelData, int points)
	{
		if (Disabled)
			return;
	}

	public static void LevelLose (LevelData levelData, int loseMinutes)
	{
		if (Disabled)
			return;
	}

	public static void LevelReset (LevelData levelData, int resetMinutes)
	{
		if (Disabled)
			return;
	}

	public static void Unfog (LevelData levelData, string fogID)
	{
		if (Disabled)
			return;
		
		// Only home areas report unfogging.
		if (levelData.IsAHomeArea)
			UnityCustomEventSender.MatchDragons_Home_Unfog (fogID);  
	}

	public static void ObjectCreated (string homeLevelID, DrawnObject obj, int totalOfThisObjectHaveInLevel)
	{
		if (Disabled)
			return;
		
		// An object whose definition is not flagged for home-level tracking raises an on-screen
		// error message through GuiManager.
		if (! obj.Definition.TrackCreationInHomeLevels) {
			GuiManager.ErrorMessage ("Trying to track creation of an object that isn't marked as desired for tracking: " + obj.Definition.EnglishName);
			return;
		}
	}


	public static void DragonPowerIncreased (string homeLevelID, Monster dragon, int totalDragonPower)
	{
		if (Disabled)
			return;
	}

	public static void PurchaseGems (PremiumCurrencyPackDefinition def, int purchaseNumberOfAllTime, int numGemsPurchasedThisTime)
	{
		if (Disabled)
			return;

		UnityCustomEventSender.MatchDragons_GemPurchase (purchaseNumberOfAllTime, numGemsPurchasedThisTime);
	}

	public static void PurchaseGemsDeferred (PremiumCurrencyPackDefinition def)
	{
		if (Disabled)
			return;
	}

	public static void PurchaseGems_Failed (string failureReason)
	{
		if (Disabled)
			return;
	}

	public static void SpendGems (string spendLocation, int amountSpent, string thingPurchased)
	{
		// Zero or negative amounts are dropped before the opt-out check.
		if (amountSpent <= 0)
			return;
		
		if (Disabled)
			return;

	}

	/// <summary>
	/// Each SpendGems_ wrapper sends one spend event with its own location label and the amount
	/// given.
	/// </summary>
	public static void SpendGems_UnlockChest (int amountSpent)
	{ UnityCustomEventSender.MatchDragons_SpendGems (k_SpendLocation_UnlockChest, amountSpent);
	}

	public static void SpendGems_RefillChalices (int amountSpent)
	{ UnityCustomEventSender.MatchDragons_SpendGems (k_SpendLocation_RefillChalices, amountSpent);
	}

	public static void SpendGems_SpeedUpSleep (int amountSpent)
	{ UnityCustomEventSender.MatchDragons_SpendGems ("Speed Up - Sleep", amountSpent);
	}

	public static void SpendGems_SpeedUpBuild (int amountSpent)
	{ UnityCustomEventSender.MatchDragons_SpendGems ("Speed Up - Build", amountSpent);
	}

	public static void SpendGems_TakeHome (int amountSpent)
	{ UnityCustomEventSender.MatchDragons_SpendGems (k_SpendLocation_BringHome, amountSpent);
	}

	public static void PurchasedStoreOrBuildItem (string thingPurchased, int amountSpent, CurrencyID currencyType)
	{
		if (Disabled)
			return;

		// Only premium-currency purchases are reported, as two events: a gem spend labelled Store
		// Purchase and the name of the item bought for gems; other currencies send nothing.
		if (currencyType == CurrencyID.Premium) {
			UnityCustomEventSender.MatchDragons_SpendGems ("Store Purchase", amountSpent);

			UnityCustomEventSender.MatchDragons_ItemBoughtForGems (thingPurchased);
		}
	}
	#endregion


	#region Load/Error
	public static void LevelLoadSuccessful (string levelID)
	{
		if (Disabled)
			return;

		// Success and failure share one event and are told apart by the boolean.
		UnityCustomEventSender.MatchDragons_LoadLevel (levelID, true);
	}

	public static void ErrorLoadingLevel (string levelID)
	{
		if (Disabled)
			return;

		UnityCustomEventSender.MatchDragons_LoadLevel (levelID, false);
	}

	public static void RatingPopUp_Okay ()
	{ if (Disabled) return;
		// Each rating button sends its own fixed label, and the pre-dialog buttons send theirs
		// through a separate event.
		UnityCustomEventSender.MatchDragons_RatingDialog ("Rate");
	}

	public static void RatingPopUp_RemindMe ()
	{ if (Disabled) return;
		UnityCustomEventSender.MatchDragons_RatingDialog ("Remind");
	}

	public static void RatingPopUp_Never ()
	{ if (Disabled) return;
		UnityCustomEventSender.MatchDragons_RatingDialog ("Never");
	}

	public static void PreRatingPopup_Meh ()
	{ if (Disabled) return;
		UnityCustomEventSender.MatchDragons_Rating_PreDialog ("Meh");
	}

	public static void PreRatingPopup_LoveIt ()
	{ if (Disabled) return;
		UnityCustomEventSender.MatchDragons_Rating_PreDialog ("Love it!");
	}

	public static void UnirateError (string errorType)
	{ if (Disabled) return;
		UnityCustomEventSender.MatchDragons_UnirateError (errorType);
	}
	#endregion


	#region Tutorial
	public static void SettingChanged (string settingName, bool switchedItOn)
	{if (Disabled) return;

	}

	public static void TutorialSettingChanged (bool switchedItOn)
	{
		if (Disabled)
			return;

		
	}

	public static void ResetTutorial ()
	{
		if (Disabled)
			return;
	}
	#endregion

	public static void TutorialStepComplete (string stepID)
	{
		if (Disabled)
			return;
	}

	#region Currencies
	public static void TrackCurrencies ()
	{
		if (Disabled)
			return;
		
		
	}
	#endregion
}
