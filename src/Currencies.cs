/*
 * Keeps per-currency amounts and caps in keyed tables that Init fills, and changes amounts through
 * UpdateCurrencyAmount (delta based) or SetCurrencyAmount (absolute), which clamp at zero, let
 * premium raise its own cap, and refresh shop pips and banners. Charge and Credit wrap the delta
 * path with gem-spend counting, analytics events and earn statistics, and Fill credits up to the
 * cap. Energy and life regenerate through TimeStamp appointments, while the energy cap and
 * starting count come from ChaliceTestManager. Members that index these tables depend on Init
 * having run first.
 */
using UnityEngine;
using ArabicSupport;
using BrataRen.MergeDragons;
using I2.Loc;
using BrataRen.Framework.Context;
using UnityEngine.Purchasing;

/////////////////////////////////////////////////////////////////////////////////////////////////////////////
//  This class manages the multiple currencies in the game, providing a common interface for querying and 
//  updating amounts, checking player's ability to afford a purchase, displaying currencies and coins in the UI
//  and fetch gameObjects and prefabs related to each currency.
//
///////////////////////////////////////////////////////////////////////////////////////////////////////////// 
public static class Currencies
{
	/// <summary>
	/// Upper bound applied in UpdateCurrencyAmount when energy that is already above its cap
	/// receives more.
	/// </summary>
	public const int k_MAX_OVERFILLED_ENERGY = 15;

	/// <summary>
	/// Maximum amount per currency; premium's entry grows whenever an update would push premium
	/// past it.
	/// </summary>
	public static UberDictionary<CurrencyID, int> CurrencyCaps 						= new UberDictionary<CurrencyID, int>(nameof(CurrencyCaps), 				"Currencies.cs");	
	public static UberDictionary<CurrencyID, int> CurrencyAmounts						= new UberDictionary<CurrencyID, int>(nameof(CurrencyAmounts),			"Currencies.cs");
	public static UberDictionary<CurrencyID, int> CurrencyNewGameAmounts 				= new UberDictionary<CurrencyID, int>(nameof(CurrencyNewGameAmounts), 		"Currencies.cs");
	public static UberDictionary<CurrencyID, GameObject> CurrencyIconPrefabs 			= new UberDictionary<CurrencyID, GameObject>(nameof(CurrencyIconPrefabs),		"Currencies.cs");

	/// <summary>
	/// Premium price of one missing energy unit, multiplied in CostToRefillEnergy.
	/// </summary>
	public static int k_energyCostInPremium;
	/// <summary>
	/// Length of one energy regeneration cycle, used both to create s_nextEnergyTime and to count
	/// elapsed cycles.
	/// </summary>
	public static int k_energyEveryNSeconds;

	public static int k_lifeCostPerEachInPremium;
	public static int k_lifeCostToRefill;
	public static int k_lifeEveryNSeconds;
	
	/// <summary>
	/// Booster starting values, used both for CurrencyNewGameAmounts and directly in
	/// SetNewGameData.
	/// </summary>
	public static int k_Booster_Initial_Value_Shovel;
	public static int k_Booster_Initial_Value_Bomb;
	public static int k_Booster_Initial_Value_Swapper;

	public static int k_PremiumCostShovel;
	public static int k_PremiumCostBomb;
	public static int k_PremiumCostSwapper;
	
	public static int k_PremiumCostBundleShovel;
	public static int k_PremiumCostBundleBomb;
	public static int k_PremiumCostBundleSwapper;
	
	public static int k_ShovelBundleSize;
	public static int k_BombBundleSize;
	public static int k_SwapperBundleSize;

	/// <summary>
	/// Components are divided by 255 to map 0–255 channel values onto Unity's 0–1 colour range.
	/// </summary>
	public static Color Color_CurrencyText = new Color(255.0f/255.0f, 237.0f/255.0f, 90.0f/255.0f, 255.0f/255.0f);
	public static Color Color_CurrencyTextUnaffordable = new Color(255.0f/255.0f, 19.0f/255.0f, 33.0f/255.0f, 255.0f/255.0f);

	/// <summary>
	/// Set by ShowNotEnoughPremiumCurrency and read later by its modal callback; it is shared
	/// static state, so the most recent call's value wins.
	/// </summary>
	private static bool _openUberShopAfterComplete = false;
	/// <summary>
	/// Null until SetNewGameData or other code assigns it; the appointment updates recreate a
	/// missing timestamp and skip crediting for that call.
	/// </summary>
	public static TimeStamp s_nextEnergyTime = null;
	public static TimeStamp s_nextLifeTime = null;

	/// <summary>
	/// Each setter below passes allowOverflowOfCap as true, so assigning a property can store a
	/// non-premium amount above its cap.
	/// </summary>
	public static int Emblems{
		get
		{
			return GetCurrencyAmount(CurrencyID.Emblems);
		}
		set
		{
			SetCurrencyAmount(CurrencyID.Emblems, value, true);
		}
	}
	
	public static int Stone{
		get
		{
			return GetCurrencyAmount(CurrencyID.Stone);
		}
		set
		{
			SetCurrencyAmount(CurrencyID.Stone, value, true);
		}
	}
	
	public static int Premium{
		get
		{
			return GetCurrencyAmount(CurrencyID.Premium);
		}
		set
		{
			SetCurrencyAmount(CurrencyID.Premium, value, true);
		}
	}
	
	public static int Energy{
		get
		{
			return GetCurrencyAmount(CurrencyID.Energy);
		}
		
		set
		{
			SetCurrencyAmount(CurrencyID.Energy, value, true);
		}
	}
	
	public static int Life{
		get
		{
			return GetCurrencyAmount(CurrencyID.Life);
		}
		
		set
		{
			SetCurrencyAmount(CurrencyID.Life, value, true);
		}
	}
	
	/// <summary>
	/// Cap minus current lives; it is negative when lives exceed the cap.
	/// </summary>
	public static int LifeDepleted{
		get
		{
			return CurrencyCaps[CurrencyID.Life] - CurrencyAmounts[CurrencyID.Life];
		}
	}
	
	public static int Booster_Shovel{
		get
		{
			return GetCurrencyAmount(CurrencyID.Booster_Shovel);
		}
		
		set
		{
			SetCurrencyAmount(CurrencyID.Booster_Shovel, value, true);
		}
	}

	public static int Booster_Bomb{
		get
		{
			return GetCurrencyAmount(CurrencyID.Booster_Bomb);
		}
		
		set
		{
			SetCurrencyAmount(CurrencyID.Booster_Bomb, value, true);
		}
	}
	
	public static int Booster_Swapper{
		get
		{
			return GetCurrencyAmount(CurrencyID.Booster_Swapper);
		}
		
		set
		{
			SetCurrencyAmount(CurrencyID.Booster_Swapper, value, true);
		}
	}
	
	/// <summary>
	/// Only missing units are priced: with a cap of 30, 12 energy and a unit cost of 2, the refill
	/// costs 36; energy above the cap gives a negative result.
	/// </summary>
	public static int CostToRefillEnergy
	{
		get
		{
			return (CurrencyCaps[CurrencyID.Energy] - Energy) * k_energyCostInPremium;
		}
	}

	/// <summary>
	/// Fills every table; all caps except energy's come from Globals.CurrencyBaseStorageAmounts.
	/// </summary>
	public static void Init()
	{
		CurrencyCaps.Add(CurrencyID.Emblems, Globals.CurrencyBaseStorageAmounts[CurrencyID.Emblems] );
		CurrencyCaps.Add(CurrencyID.Stone,   Globals.CurrencyBaseStorageAmounts[CurrencyID.Stone]   );
		CurrencyCaps.Add(CurrencyID.Premium, Globals.CurrencyBaseStorageAmounts[CurrencyID.Premium] );
		// Read once here, so chalice data stored after Init does not change the cap already added.
		CurrencyCaps.Add(CurrencyID.Energy,  ChaliceTestManager.GetChaliceCap() );
		CurrencyCaps.Add(CurrencyID.Life,    Globals.CurrencyBaseStorageAmounts[CurrencyID.Life] );
		CurrencyCaps.Add(CurrencyID.Booster_Shovel, Globals.CurrencyBaseStorageAmounts[CurrencyID.Booster_Shovel] );
		CurrencyCaps.Add(CurrencyID.Booster_Bomb,   Globals.CurrencyBaseStorageAmounts[CurrencyID.Booster_Bomb] );
		CurrencyCaps.Add(CurrencyID.Booster_Swapper,Globals.CurrencyBaseStorageAmounts[CurrencyID.Booster_Swapper] );
		
		CurrencyNewGameAmounts.Add(CurrencyID.Emblems, 95);
		CurrencyNewGameAmounts.Add(CurrencyID.Stone, 30);
		// A value under "sttg/initialgemamount" in the "mdsettingsctx" context replaces the
		// default of 200 starting gems.
		if(Context.GetInstance().ContainsData( "mdsettingsctx", "sttg/initialgemamount" )){
			int gemAmount=(int)Context.GetInstance().GetData( "mdsettingsctx", "sttg/initialgemamount" );
			CurrencyNewGameAmounts.Add(CurrencyID.Premium, gemAmount);
		}else{
			CurrencyNewGameAmounts.Add(CurrencyID.Premium, 200);
		}

		// May exceed the energy cap; SetNewGameData passes isNewGame so this amount is not
		// clamped.
		CurrencyNewGameAmounts.Add(CurrencyID.Energy,  ChaliceTestManager.GetChaliceStartingCount());
		CurrencyNewGameAmounts.Add(CurrencyID.Life, Globals.CurrencyBaseStorageAmounts[CurrencyID.Life] );
		CurrencyNewGameAmounts.Add(CurrencyID.Booster_Shovel, k_Booster_Initial_Value_Shovel );
		CurrencyNewGameAmounts.Add(CurrencyID.Booster_Bomb,   k_Booster_Initial_Value_Bomb );
		CurrencyNewGameAmounts.Add(CurrencyID.Booster_Swapper,k_Booster_Initial_Value_Swapper );
		
		// Every amount starts at zero so that SetNewGameData, which adds deltas, produces exactly
		// the new-game amounts.
		CurrencyAmounts.Add(CurrencyID.Emblems, 0);
		CurrencyAmounts.Add(CurrencyID.Stone,   0);
		CurrencyAmounts.Add(CurrencyID.Premium, 0);
		CurrencyAmounts.Add(CurrencyID.Energy,  0);
		CurrencyAmounts.Add(CurrencyID.Life,    0);
		CurrencyAmounts.Add(CurrencyID.Booster_Shovel, 0 );
		CurrencyAmounts.Add(CurrencyID.Booster_Bomb,   0 );
		CurrencyAmounts.Add(CurrencyID.Booster_Swapper,0 );

		// Only five currencies receive an icon prefab; the boosters have no entry in this table.
		CurrencyIconPrefabs.Add(CurrencyID.Emblems, PrefabDB.GetPrefab("Magic_Coin_1_Root") );
		CurrencyIconPrefabs.Add(CurrencyID.Stone, PrefabDB.GetPrefab("Stone_1_Root") );
		CurrencyIconPrefabs.Add(CurrencyID.Premium, PrefabDB.GetPrefab("Premium_1_Root") );
		CurrencyIconPrefabs.Add(CurrencyID.Energy,  PrefabDB.GetPrefab("Energy_1") );
		CurrencyIconPrefabs.Add(CurrencyID.Life,    PrefabDB.GetPrefab("Icon_Currency_Life") );
	}
	
	/// <summary>
	/// Applies the new-game values as deltas, so they add onto the current amounts rather than
	/// replacing them; the isNewGame flag lets energy bypass the full check and the cap clamp,
	/// keeping a starting count above the cap. Both regeneration timers then restart from their
	/// periods.
	/// </summary>
	public static void SetNewGameData()
	{
		if (DEBUG.PrintSaveLoadMessages) Globals.LogUnityMessage("Setting New Game Data for all currencies.");

		UpdateCurrencyAmount(CurrencyID.Emblems, CurrencyNewGameAmounts[CurrencyID.Emblems], true );
		UpdateCurrencyAmount(CurrencyID.Stone,   CurrencyNewGameAmounts[CurrencyID.Stone], true   );
		UpdateCurrencyAmount(CurrencyID.Premium, CurrencyNewGameAmounts[CurrencyID.Premium], true );
		UpdateCurrencyAmount(CurrencyID.Energy,  CurrencyNewGameAmounts[CurrencyID.Energy], true  );
		UpdateCurrencyAmount(CurrencyID.Life,    CurrencyNewGameAmounts[CurrencyID.Life], true );
		UpdateCurrencyAmount(CurrencyID.Booster_Shovel,   k_Booster_Initial_Value_Shovel, true );
		UpdateCurrencyAmount(CurrencyID.Booster_Bomb,     k_Booster_Initial_Value_Bomb, true		);
		UpdateCurrencyAmount(CurrencyID.Booster_Swapper,  k_Booster_Initial_Value_Swapper, true	);

		s_nextEnergyTime = new TimeStamp(k_energyEveryNSeconds);
		s_nextLifeTime = new TimeStamp(k_lifeEveryNSeconds);
	}

	/// <summary>
	/// Adds the new-game amount as an ordinary delta without isNewGame: with 10 stone, a new-game
	/// value of 30 and a cap of 50 the result is 40, while a full non-premium currency is left
	/// unchanged.
	/// </summary>
	public static void SetNewGameData_IndividualCurrency(CurrencyID currencyType)
	{
		if (DEBUG.PrintSaveLoadMessages) Globals.LogUnityMessage("Setting New Game Data for: " + currencyType + " --> " + CurrencyNewGameAmounts[currencyType]);

		UpdateCurrencyAmount(currencyType, CurrencyNewGameAmounts[currencyType] );
	}

	/// <summary>
	/// Converts time elapsed since the appointment into whole energy cycles and credits that many
	/// units through the capped Credit path, so a full bar receives nothing.
	/// </summary>
	public static void UpdateEnergyFromAppointment()
	{
		if(s_nextEnergyTime == null){
			GuiManager.ErrorMessage("Trying to update energy based on time since last login, but s_nextEnergyTime is null. It should have been loaded.");
			s_nextEnergyTime = new TimeStamp(k_energyEveryNSeconds);
			return;
		}

		int elapsedEnergy = s_nextEnergyTime.Appointment_GetElapsedCycles(k_energyEveryNSeconds, true);

		if(elapsedEnergy > 0)
		{
			Credit(CurrencyID.Energy, elapsedEnergy, BrataRen.MergeDragons.EnumEconEarnType.TIME_PASS, null);
		}
		else if(elapsedEnergy < 0)
		{
			GuiManager.ErrorMessage("Energy Appointment wants to credit the player with negative energy. Something is wrong!");
		}
	}
	
	/// <summary>
	/// Same flow as the energy version, using the life timestamp and period.
	/// </summary>
	public static void UpdateLifeFromAppointment()
	{
		if(s_nextLifeTime == null){
			GuiManager.ErrorMessage("Trying to update number of lives based on time since last login, but s_nextLifeTime is null. It should have been loaded.");
			s_nextLifeTime = new TimeStamp(k_lifeEveryNSeconds);
			return;
		}

		int elapsedLife = s_nextLifeTime.Appointment_GetElapsedCycles(k_lifeEveryNSeconds, true );

		if(elapsedLife > 0)
		{
			Credit(CurrencyID.Life, elapsedLife, BrataRen.MergeDragons.EnumEconEarnType.TIME_PASS, null);
		}
		else if(elapsedLife < 0)
		{
			GuiManager.ErrorMessage("Life Appointment wants to credit the player with negative energy. Something is wrong!");
		}
	}

	/// <summary>
	/// Uses &gt;= so an amount already above the cap also counts as full.
	/// </summary>
	public static bool IsFull(CurrencyID currencyType)
	{
		return ( CurrencyAmounts[currencyType] >= CurrencyCaps[currencyType] );
	}

	/// <summary>
	/// Child mode makes premium unaffordable whatever the balance; every other check compares only
	/// the current amount with the cost.
	/// </summary>
	public static bool CanAfford(CurrencyID currencyType, int cost)
	{
		if (currencyType == CurrencyID.Premium && Game.ChildModeOn)
			return false;
		return ( CurrencyAmounts[currencyType] >= cost );
	}

	/// <summary>
	/// Returns the overflow, the part of a positive delta that was not stored. A positive delta to
	/// a full non-premium currency returns the whole delta and changes nothing. Negative deltas
	/// clamp the result at zero and skip the cap logic. For example, with a cap of 20, 18 held and
	/// a delta of 5, the new amount of 23 is cut to 20 and 3 is returned.
	/// </summary>
	public static int UpdateCurrencyAmount(CurrencyID currency, int delta, bool isNewGame=false)
	{
		int oldAmount = CurrencyAmounts[currency];
		int newAmount = oldAmount;

		if (isNewGame && currency == CurrencyID.Energy) {
			//Do not check if currency is full
		} else {
			if (currency != CurrencyID.Premium && delta > 0 && IsFull(currency)) // delta > 0 just in case currency is energy and we are recharging using time.passed by when the game is closed.
				return delta;
		}

		newAmount += delta;
		if (newAmount < 0) newAmount = 0;

		int overflow = 0;

		// if amount is over capped, then just round to the capped value. Except for Chalices. Overfilled Chalices remain in place.
		if (delta > 0 && newAmount > CurrencyCaps[currency])
		{	
			if(currency == CurrencyID.Premium)
			{
				// Premium has no effective ceiling: its cap is raised to fit the new total.
				CurrencyCaps[currency] = newAmount;
			}
			else
			{
				if (currency == CurrencyID.Energy && isNewGame)
				{
					//Allow new game 
				}
				else if(currency == CurrencyID.Energy && oldAmount > CurrencyCaps[currency])
				{
					if(oldAmount > k_MAX_OVERFILLED_ENERGY)
					{
						GuiManager.ErrorMessage("Loaded Chalices are greater than the allowed amount: " + k_MAX_OVERFILLED_ENERGY + ". Resetting to " + k_MAX_OVERFILLED_ENERGY);
						newAmount = k_MAX_OVERFILLED_ENERGY;
						overflow = 0;
					}
					else
					{
						newAmount = oldAmount;
						overflow = 0;
					}
				}
				else
				{
					// Ordinary case: store the cap and report the excess to the caller.
					overflow = newAmount - CurrencyCaps[currency];
					newAmount = CurrencyCaps[currency];
				}

			}
		}

		CurrencyAmounts[currency] = newAmount;

		// Refreshing after the store lets the UI read the updated amount.
		UpdateShopPips();
		UpdateShopBanners();

		return overflow;
	}

	public static void UpdateShopPips()
	{
		// Shop UI exists only inside a level or home that is not yet complete.
		if ( !Game.InLevelOrHome || Game.Instance.CurrentLevel.State == LevelStateID.Complete )
			return;

		// In Level Shop Pips
		Component_NGUI_ShopMenu.RefreshShopCountButtonAndPips();
		Component_NGUI_BuildMenu.RefreshBuildCountButtonAndPips();
		Component_NGUI_TimedShopMenu.RefreshCountButtonAndPips();
	}

	public static void UpdateShopBanners()
	{
		if ( !Game.InLevelOrHome || Game.Instance.CurrentLevel.State == LevelStateID.Complete )
			return;

		// Spend banners nudge the player once emblems or stone hit their cap in a home area.
		if(IsFull(CurrencyID.Emblems) && Game.InAHomeArea)
			Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.Show();

		if(IsFull(CurrencyID.Stone) && Game.InAHomeArea)
			Singleton<InLevel_UIEventHandler>.Instance.Obj_BuildButtonSpendBannerTransitioner.Show();
	}

	public static void Charge(CurrencyID currency, int delta)
	{
		// A charge is a negative delta, so charging more than the balance leaves zero.
		UpdateCurrencyAmount(currency, -delta);

		if(currency == CurrencyID.Premium)
			InnerMetrics.GemsSpent += delta;
	}

	public static void Charge(CurrencyID i_currency, int i_delta, BrataRen.MergeDragons.EnumEconSpendType i_creditType, MatchObjectDefinition i_source, long i_itemIID = -1)
	{
		Charge(i_currency, i_delta);
		// Stays empty when no level is loaded, so the spend event still gets sent.
		string levelId = string.Empty;
		if ( Game.Instance.CurrentLevel != null )
		{
			levelId = Game.Instance.CurrentLevel.ID;
		}
		BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(i_currency, i_creditType, levelId, i_source, i_itemIID, i_delta);
	}
	
	/// <summary>
	/// Returns the overflow from UpdateCurrencyAmount, not the amount added.
	/// </summary>
	public static int Credit(CurrencyID currency, int delta)
	{
		return UpdateCurrencyAmount(currency, delta);
	}

	public static int Credit(CurrencyID i_currency, int i_delta, BrataRen.MergeDragons.EnumEconEarnType i_creditType, DrawnObject i_source = null, PremiumCurrencyPackDefinition i_premiumPackDef = null, Product i_product = null)
	{
		int creditedDiff = Credit(i_currency, i_delta);
		string levelId = string.Empty;
		if ( Game.Instance.CurrentLevel != null )
		{
			levelId = Game.Instance.CurrentLevel.ID;
		}
		long drawnObjectIID = (i_source != null) ? (long)i_source.GUID : -1L;
		// The last argument is the amount actually stored: a delta of 5 with overflow 3 reports 2.
		BrataRen.MergeDragons.GGAnalyticsHelper.SendEconEarnEvent(i_currency, i_creditType, levelId, (i_source == null) ? null : i_source.Definition, drawnObjectIID, i_delta - creditedDiff);

		// These statistics count credit calls, not amounts; energy and boosters are not counted.
		if(i_currency == CurrencyID.Emblems)
			BrataRen.MergeDragons.LevelUtils.Stats.coinsEarned++;
		else if(i_currency == CurrencyID.Premium)
			BrataRen.MergeDragons.LevelUtils.Stats.gemsEarned++;
		else if(i_currency == CurrencyID.Stone)
			BrataRen.MergeDragons.LevelUtils.Stats.stonesEarned++;
        else if (i_currency == CurrencyID.Life)
			BrataRen.MergeDragons.LevelUtils.Stats.lifeEarned++;

		return creditedDiff;
	}

	/// <summary>
	/// Credits exactly the gap to the cap, so nothing overflows; at or above the cap it does
	/// nothing.
	/// </summary>
	public static void Fill(CurrencyID currency)
	{
		int deltaFill = CurrencyCaps[currency] - CurrencyAmounts[currency];

		if (deltaFill <= 0)
			return;

		Credit(currency, deltaFill);
	}

	/// <summary>
	/// Same as the plain Fill, but also sends the earn analytics event through the extended Credit.
	/// </summary>
	public static void Fill(CurrencyID currency, BrataRen.MergeDragons.EnumEconEarnType i_creditType, DrawnObject i_source)
	{
		int deltaFill = CurrencyCaps[currency] - CurrencyAmounts[currency];

		if (deltaFill <= 0)
			return;

		Credit(currency, deltaFill, i_creditType, i_source);
	}

	/// <summary>
	/// An unknown currency logs an error and reads as zero instead of throwing.
	/// </summary>
	public static int GetCurrencyAmount(CurrencyID currencyType)
	{
		if (CurrencyAmounts.ContainsKey(currencyType))
			return CurrencyAmounts[currencyType];

		GuiManager.ErrorMessage("Unhandled Currency type in Currencies::GetCurrencyAmount() >> " + currencyType);
		return 0;
	}

	/// <summary>
	/// In child mode an information-only dialog is shown with no callback, so the stored flag is
	/// not acted on there.
	/// </summary>
	public static void ShowNotEnoughPremiumCurrency(bool openUberShopAfterComplete=false)
	{
		_openUberShopAfterComplete = openUberShopAfterComplete;

		if(Game.ChildModeOn)
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_CannotSpendGemsChild_Title, ScriptLocalization.Script.Dialog_CannotSpendGemsChild_Body);
		else
		{
			string title = ScriptLocalization.Script.Dialog_NotEnoughGems_Title;
			string body = ScriptLocalization.Script.Dialog_NotEnoughGems_Body;
			string buttonText = ScriptLocalization.Script.Button_Hail;
			bool needsCloseButton = true;
			System.Action LoadStoreCallback = NotEnoughPremiumCurrency_ModalClosedCallback;
			GuiManager.ShowModal_1Button(	title,
										body,
										buttonText,
										needsCloseButton,
										LoadStoreCallback );
		}
	}
	
	/// <summary>
	/// Opens the premium menu, passing the flag, and closes the uber shop when the dialog was
	/// opened from it.
	/// </summary>
	public static void NotEnoughPremiumCurrency_ModalClosedCallback()
	{
		Component_NGUI_PremiumCurrencyMenu.TriggerMenu(_openUberShopAfterComplete);
		
		if(_openUberShopAfterComplete)
			Singleton<InLevel_UIEventHandler>.Instance.UberShop.CloseShopClicked();
	}

	/// <summary>
	/// Sets an absolute amount: negatives become zero with an error, premium above its cap raises
	/// the cap, and other currencies are clamped to the cap only when allowOverflowOfCap is false.
	/// </summary>
	public static void SetCurrencyAmount(CurrencyID currencyType, int newAmount, bool allowOverflowOfCap)
	{
		if (CurrencyAmounts.ContainsKey(currencyType))
		{
			if (newAmount < 0)
			{
				GuiManager.ErrorMessage("Can't have a negative amount of currency: " + currencyType + " value requested: " + newAmount);
				newAmount = 0;
			}
			else if(newAmount > CurrencyCaps[currencyType])
			{
				if(currencyType == CurrencyID.Premium)
				{
					CurrencyCaps[CurrencyID.Premium] = newAmount;
				}
				else
				{
					if(allowOverflowOfCap == false)
					{
						newAmount = CurrencyCaps[currencyType];
						GuiManager.ErrorMessage("Requesting a currency amount of : " + currencyType + " that exceeds the current cap: " + CurrencyCaps[currencyType]);
					}
				}
			}
				
			CurrencyAmounts[currencyType] = newAmount;
			
			UpdateShopPips();
			UpdateShopBanners();
		}
		else
			GuiManager.ErrorMessage("Unhandled Currency type in Currencies::GetCurrencyAmount() >> " + currencyType);
	}

	/// <summary>
	/// The local named oldCap holds the new cap after the delta is added. The result never drops
	/// below the base storage amount.
	/// </summary>
	public static void UpdateCurrencyCap(CurrencyID currency, int delta, bool decreaseCurrencyIfCapSinksBelowIt)
	{
		int oldCap = CurrencyCaps[currency];
		
		oldCap += delta;
		if(oldCap < Globals.CurrencyBaseStorageAmounts[currency])
		{
			GuiManager.ErrorMessage("Trying to reduce currency cap below the base starting value: " + currency + ". Request cap: " + oldCap);
			oldCap = Globals.CurrencyBaseStorageAmounts[currency];
		}

		if(delta < 0)
		{
			// if the cap is being reduced, foce the amounts to be less than the new cap unless WE ARE ALLOWING some amount of currency to exceed the capped value!
			if(decreaseCurrencyIfCapSinksBelowIt && currency != CurrencyID.Premium && GetCurrencyAmount(currency) > oldCap)
				SetCurrencyAmount(currency, oldCap, false);
		}
		
		if(DEBUG.PrintCurrencyCapUpdates)
			Globals.LogUnityMessage(currency + " >> Old Cap: " + CurrencyCaps[currency] + " New Cap: " + oldCap);
		
		// The cap is written last so the debug log above can print both the old and the new value.
		CurrencyCaps[currency] = oldCap;
	}
	
	/// <summary>
	/// Only ever raises a cap, never lowers it.
	/// </summary>
	public static void MakeSureCapIsAtLeast(CurrencyID currency, int cap)
	{
		if(cap <= CurrencyCaps[currency]) return;
		
		CurrencyCaps[currency] = cap;
	}
	
	/// <summary>
	/// Unlike UpdateCurrencyCap, this applies no base-storage floor and trims any non-premium
	/// amount above the new cap.
	/// </summary>
	public static void DEBUG_CheatCapTo(CurrencyID currency, int cap)
	{
		CurrencyCaps[currency] = cap;
		if( GetCurrencyAmount(currency) > cap && currency != CurrencyID.Premium)
			SetCurrencyAmount(currency, cap, false);
	}

	public static void ShowRefillEnergyDialog()
	{
		// The price is CostToRefillEnergy at the moment the dialog opens; the purchase handler
		// computes it again on confirm.
		if(IsFull(CurrencyID.Energy)) return; // can't buy chalices if ChaliceCap. If you are above chaliceCap because you bought them, this will still be called because of shop pips and the pressing 'X' in the top level UIEventHandler.

		string title = ScriptLocalization.Script.Dialog_RefillChalices_Title;
		string body = ScriptLocalization.Script.Dialog_RefillChalices_Body;
		CurrencyID currency = CurrencyID.Premium;
		int price = Currencies.CostToRefillEnergy;
		bool needCloseButton = true;
		GuiManager.ShowModal_PurchaseConfirmation(	title,
													body,
													currency,
													price,
													needCloseButton,
													Event_EnergyRefillPurchaseRequested  );
	}
	
	public static void ShowNotEnoughEnergyDialog(int energyNeeded)
	{
		if(IsFull(CurrencyID.Energy)) return; // can't buy chalices if ChaliceCap. If you are above chaliceCap because you bought them, this will still be called because of shop pips and the pressing 'X' in the top level UIEventHandler.
        // The sound plays before the dialog, and cancelling leads to the camp shortcut dialog.
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ShowNeedChalices, 1f);
        string title = ScriptLocalization.Script.Dialog_NotEnoughChalices_Title;
		string body = ScriptLocalization.Script.Dialog_NotEnoughChalices_BodyA + "\n" + ScriptLocalization.Script.Dialog_NotEnoughChalices_BodyB;
		CurrencyID currency = CurrencyID.Premium;
		int price = Currencies.CostToRefillEnergy;
		bool needCloseButton = true;
		GuiManager.ShowModal_PurchaseConfirmation(	title,
													body,
													currency,
													price,
													needCloseButton,
													Event_EnergyRefillPurchaseRequested,
													Event_BuyEnergyCancelledAfterNotEnoughEnergyDialog );
	}
	
	public static void Event_BuyEnergyCancelledAfterNotEnoughEnergyDialog()
	{
		// The camp shortcut is offered only on the world map.
		if(Game.InWorld == false) return; // Can only go back to the Camp if we are in the Overworld Map... if we're in a crude, muck or corrupted apple level then we can't go backwards!

		string title = ScriptLocalization.Script.Dialog_NoEnergy_ShortcutToCamp_Header;
		string body = ScriptLocalization.Script.Dialog_NoEnergy_ShortcutToCamp_Body;
		string buttonText = ScriptLocalization.Script.Button_PlayCamp;
		bool needsCloseButton = true;
		string tutorialID = "Tutorial_GoToCamp";
		bool tutorialSpotLightIsCircle = false;
		System.Action buttonCallback = Event_BuyEnergyCancelledAfterNotEnoughEnergyDialog_PressedPlayCamp;
		System.Action onFinishedFadeOut = null;
		System.Action pulseCompleteCallback = null;
		GuiManager.ShowModal_1Button(	title,
										body,
										buttonText,
										needsCloseButton,
										tutorialID,
										tutorialSpotLightIsCircle,
										onFinishedFadeOut,
										buttonCallback,
										pulseCompleteCallback );
	}

	public static void Event_BuyEnergyCancelledAfterNotEnoughEnergyDialog_PressedPlayCamp()
	{
		// Loading home is the whole response to the shortcut button.
		Game.Instance.Request_LoadHome();
	}
	
	public static void Event_EnergyRefillPurchaseRequested()
	{
		// The cost must be read before Fill, because CostToRefillEnergy drops to zero once energy
		// is full.
		int cost = CostToRefillEnergy;
		if(CanAfford(CurrencyID.Premium, cost) == false)
		{
			GuiManager.ErrorMessage("Somehow confirmed a Chalice purchase when the player can't afford it. Cost: " + CostToRefillEnergy + " " + CurrencyID.Premium);
			return;
		}

		// Energy is filled before premium is charged, and both use the cost captured above.
		Currencies.Fill(CurrencyID.Energy, BrataRen.MergeDragons.EnumEconEarnType.BUY_ENERGY, null);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_RefillEnergy, 1f);

        // The particles start from the chalice icon of the in-level UI or the world map, depending
        // on where the request came from.
        GameObject requestSourceObj = Game.InLevelOrHome ? Singleton<InLevel_UIEventHandler>.Instance.Obj_ChaliceIcon : Singleton<WorldMap_UIEventHandler>.Instance.ChaliceObj;
		UIWidget sourceTransform = null;
		if(requestSourceObj != null)
			sourceTransform = requestSourceObj.GetComponent<UIWidget>();
		// Particles are skipped when the icon or its UIWidget is missing, while the purchase
		// itself still completes.
		if(sourceTransform != null)
			Globals.CreateParticlesOverUI("ParticleRoot_ChalicePurchase", sourceTransform, requestSourceObj);
		
		// The spend is recorded three times: the analytics event inside Charge and the two Track
		// calls that follow.
		Charge(CurrencyID.Premium, cost, BrataRen.MergeDragons.EnumEconSpendType.BUY_ENERGY, null, -1);
		Track.SpendGems(Game.Instance.m_currentScene.ToString(),cost,"Refill Chalices");
		Track.SpendGems_RefillChalices(cost);
	}
}
