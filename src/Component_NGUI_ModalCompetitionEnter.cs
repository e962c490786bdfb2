/// <summary>
/// Runs the modal shown before entering a score competition. It displays lives, the cost to play,
/// life purchase options and a booster shop, and it spends lives or premium currency. The private
/// boosterSelected value sets the modal's mode: None shows the lives view, while a booster type
/// shows the shop with that booster's buttons, description and prices. A booster type is set only
/// when the player owns none of that booster. Show resets the mode and refreshes both views, and
/// Update refreshes counts, refill cost and the timer every frame. When a purchase can't be paid
/// for, the world-map or in-level handler is asked to close the modal.
/// </summary>
public class Component_NGUI_ModalCompetitionEnter : UnityEngine.MonoBehaviour
{
	public UILabel NumHeartsLeftLabel;
	public UILabel TimeUntilRefillLabel;
	public UILabel CostPerPlayLabel;
	
	public UnityEngine.GameObject PositiveLivesUI;
	public UnityEngine.GameObject PuchaseLivesOptions;
	
	public UnityEngine.GameObject BoosterShop;
	public UILabel      CostOfOneMoreLifeLabel;
	public UILabel		CostOfRefillLabel;
	
	public UnityEngine.GameObject HeartIcon;
	public UnityEngine.GameObject LivesFull;
	
	//Booster
	public UILabel labelCostOfOne;
	public UILabel labelCostOfBundle;
	
	public UnityEngine.GameObject descriptionShovel;
	public UnityEngine.GameObject descriptionBomb;
	public UnityEngine.GameObject descriptionSwapper;
	
	public UnityEngine.GameObject shovelOne;
	public UnityEngine.GameObject shovelBundle;
	
	public UnityEngine.GameObject bombOne;
	public UnityEngine.GameObject bombBundle;	
	
	public UnityEngine.GameObject swapperOne;
	public UnityEngine.GameObject swapperBundle;		
	
	public UnityEngine.GameObject purchaseButtonShovel;
	public UnityEngine.GameObject purchaseButtonBomb;
	public UnityEngine.GameObject purchaseButtonSwapper;		
	
	public UILabel quantityShovel;
	public UILabel quantityBomb;
	public UILabel quantitySwapper;
	
	public UnityEngine.GameObject purchaseLivesButton;
	
	/// <summary>
	/// The current shop selection; None means no booster shop is open. It is changed by Show, the
	/// AddBooster handlers, ClosePopup and a successful booster purchase.
	/// </summary>
	private BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType boosterSelected;
	public Component_NGUI_UITransition m_transitioner;
	public UnityEngine.GameObject DiscountRosette;
	public UILabel FullRefillLabel;
	public BrataRen.MergeDragons.Components.Component_LifeAppointment appointment;

	public void Show()
	{
		// Resetting to None here means a reopened modal always starts in the lives view, never in
		// a shop left open last time.
		boosterSelected = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.None;
		NumHeartsLeftLabel.text = string.Format("{0}", Currencies.Life);
		CostPerPlayLabel.text = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController.LifeCostPerPlay.ToString();
		
		CostOfOneMoreLifeLabel.text = string.Empty + Currencies.k_lifeCostPerEachInPremium;
        
		UpdateUI();
		UpdateBoosterShopUI();
		HeartIcon.SetActive(true);
		
		// Update Full Refill Label
		FullRefillLabel.text = I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Extra_Life_Full_Refill + " (" + Currencies.CurrencyCaps[CurrencyID.Life] + ")";
		m_transitioner.Show();		
	}
	
	private void UpdateUI()
	{
		// The lives-full state needs Life to equal the cap exactly; any other value shows the buy
		// button and refill timer.
		if(Currencies.Life == Currencies.CurrencyCaps[CurrencyID.Life])
		{
			LivesFull.SetActive(true);
			purchaseLivesButton.SetActive(false);
			TimeUntilRefillLabel.gameObject.SetActive(false);
		}
		else
		{
			LivesFull.SetActive(false);
			purchaseLivesButton.SetActive(true);
			TimeUntilRefillLabel.gameObject.SetActive(true);
		}
		
		//Once we have at least 1 live we should show in the positive live pop up, else show the buy life pop up
		if(Currencies.Life > 0)
		{
			PositiveLivesUI.SetActive(true);
			PuchaseLivesOptions.SetActive(false);
		}
		else
		{
			PositiveLivesUI.SetActive(false);
			PuchaseLivesOptions.SetActive(true);
		}
		
		// This only hides the shop; showing it is left to UpdateBoosterShopUI, so a call with a
		// booster selected leaves the shop as it was.
		if(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.None)
		{	BoosterShop.SetActive(false);	}
	}
	
	public void ClosePopup()
	{
		// Closing takes two steps when a booster is selected. The first call returns to the lives
		// view and keeps the modal open, and only a call with None hides it.
		if(boosterSelected != BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.None)
		{
			boosterSelected = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.None;
			UpdateUI();
			return;
		}

		m_transitioner.Hide();
		// Closing also hides the competition leaderboard modal through its static handle, which
		// does nothing if no leaderboard modal has been enabled.
		BrataRen.MergeDragons.Components.GGCompetition.GGCompetitionLeaderboardModal.CloseWindow();
	}	
	
	public void AddHearts()
	{
		// Switches straight to the purchase options, whatever the current life count.
		PositiveLivesUI.SetActive(false);
		PuchaseLivesOptions.SetActive(true);
	}
	
	public void AddBoosterShovel()
	{
		// The shop opens only when the player holds no shovels; with one or more, this click does
		// nothing. The bomb and swapper handlers follow the same rule.
		if(Currencies.GetCurrencyAmount(CurrencyID.Booster_Shovel) <= 0 )
		{
			PositiveLivesUI.SetActive(false);
			PuchaseLivesOptions.SetActive(false);
			boosterSelected = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected;		
			UpdateBoosterShopUI();
		}
	}
	
	public void AddBoosterBomb()
	{
		if(Currencies.GetCurrencyAmount(CurrencyID.Booster_Bomb) <= 0 )
		{
			PositiveLivesUI.SetActive(false);
			PuchaseLivesOptions.SetActive(false);
			boosterSelected = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected;		
			UpdateBoosterShopUI();
		}
	}
	
	public void AddBoosterSwapper()
	{
		if(Currencies.GetCurrencyAmount(CurrencyID.Booster_Swapper) <= 0 )
		{
			PositiveLivesUI.SetActive(false);
			PuchaseLivesOptions.SetActive(false);
			boosterSelected = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected;		
			UpdateBoosterShopUI();
		}
	}	
	
	/// <summary>
	/// Makes the shop and each booster's single, bundle and description objects match
	/// boosterSelected, so at most one booster's set is visible. With None, the cost labels keep
	/// their previous text.
	/// </summary>
	private void UpdateBoosterShopUI()
	{
		//Turn on the Shopper
		BoosterShop.SetActive( !(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.None) );
		
		//Turn on the right buttons
		shovelOne.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected);
		shovelBundle.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected);		
		descriptionShovel.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected);
		
		bombOne.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected);
		bombBundle.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected);			
		descriptionBomb.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected);
		
		swapperOne.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected);
		swapperBundle.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected);			
		descriptionSwapper.SetActive(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected);		
		
		//Set Cost of booster (Single and Bundle)
		if(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected)
		{
			labelCostOfOne.text = string.Empty + Currencies.k_PremiumCostShovel;
			labelCostOfBundle.text = string.Empty + Currencies.k_PremiumCostBundleShovel;
		}
		else if(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected)
		{
			labelCostOfOne.text = string.Empty + Currencies.k_PremiumCostBomb;
			labelCostOfBundle.text = string.Empty + Currencies.k_PremiumCostBundleBomb;
			
		}
		else if(boosterSelected == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected)
		{
			labelCostOfOne.text = string.Empty + Currencies.k_PremiumCostSwapper;
			labelCostOfBundle.text = string.Empty + Currencies.k_PremiumCostBundleSwapper;
		}
		
	}	
	
	public void EnterScoreAttack()
	{
		// Spends one life and reports the spend under the current level id, or "World_Map" when no
		// level is loaded. It then hands off to the event manager to enter the competition.
		Currencies.Charge(CurrencyID.Life, 1);
		string levelName = Game.Instance.CurrentLevel == null ? "World_Map" : Game.Instance.CurrentLevel.Data.LevelID;
		BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Life, BrataRen.MergeDragons.EnumEconSpendType.PLAY_SCORE_ATTACK, levelName, null, -1, 1);
		Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.EnterCompetitionEvent();
	}	
	
	public void OnPurchaseSingleLifeClicked ()
	{
		PurchaseAndCreditLife (quantity: 1);
	}
	
	public void OnPurchaseFullLifeClicked ()
	{
		// Buys as many lives as are missing; PurchaseAndCreditLife caps the price at the refill
		// cost.
		PurchaseAndCreditLife (quantity: Currencies.LifeDepleted);
	}
	
	public void OnPurchaseOneBoosterClicked ()
	{
		// With no booster selected, none of the cases match and these defaults stand: 5 premium
		// for one shovel.
		int cost = 5;
		CurrencyID currencyId = CurrencyID.Booster_Shovel;
        switch (boosterSelected)
		{
			case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected: {
				cost = Currencies.k_PremiumCostShovel;
				currencyId = CurrencyID.Booster_Shovel;
				break;
			}
			case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected: {
				cost = Currencies.k_PremiumCostBomb;
				currencyId = CurrencyID.Booster_Bomb;
				break;
			}
			case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected: {
				cost = Currencies.k_PremiumCostSwapper;
				currencyId = CurrencyID.Booster_Swapper;
				break;
			}
		}
		PurchaseAndCreditBooster (quantity: 1, cost: cost, currencyId: currencyId);
		
	}
	public void OnPurchaseBundleBoosterClicked ()
	{		
		// Uses the same selection mapping as the single purchase, but with bundle prices; a bundle
		// credits 5 of the booster.
		int cost = 5;
		CurrencyID currencyId = CurrencyID.Booster_Shovel;
        switch (boosterSelected)
		{
			case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.ShovelSelected: {
				cost = Currencies.k_PremiumCostBundleShovel;
				currencyId = CurrencyID.Booster_Shovel;
				break;
			}
			case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.BombSelected: {
				cost = Currencies.k_PremiumCostBundleBomb;
				currencyId = CurrencyID.Booster_Bomb;
				break;
			}
			case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.SwapperSelected: {
				cost = Currencies.k_PremiumCostBundleSwapper;
				currencyId = CurrencyID.Booster_Swapper;
				break;
			}
		}
		PurchaseAndCreditBooster (quantity: 5, cost: cost, currencyId: currencyId);
	}	
	
	private void PurchaseAndCreditBooster (int quantity, int cost, CurrencyID currencyId)
	{
		if(!Currencies.CanAfford(CurrencyID.Premium, cost))
		{
			Currencies.ShowNotEnoughPremiumCurrency(false);
			// On a shortfall, the not-enough prompt is shown and the modal is closed by the
			// handler for the current context, world map or level.
			if (Game.InWorld)
				Singleton<WorldMap_UIEventHandler>.Instance.CloseCompetitionModal();
			else
				Singleton<InLevel_UIEventHandler>.Instance.CloseCompetitionModal();
		}
		else
		{
			Currencies.Charge(CurrencyID.Premium, cost);
			string levelName = Game.Instance.CurrentLevel == null ? "World_Map" : Game.Instance.CurrentLevel.Data.LevelID;
			BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, BrataRen.MergeDragons.EnumEconSpendType.BOOSTER_PURCHASE, levelName, null, -1, cost);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyBoost, 1.0f);
			Currencies.Credit(currencyId, quantity);
			// After crediting, the selection is cleared and the shop hidden, so UpdateUI returns
			// to the lives view.
			boosterSelected = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoosterType.None;
			BoosterShop.SetActive(false);
			UpdateUI();
		}
	}
	
	private void PurchaseAndCreditLife (int quantity)
	{
		// The price is quantity times the per-life cost, capped at the refill price. Say lives
		// cost 10 each, a refill costs 40 and 5 lives are missing: that gives 50, which is charged
		// as 40, while 5 lives are still credited.
		int totalCost = Currencies.k_lifeCostPerEachInPremium * quantity;
		//Set max cost
		if(Currencies.k_lifeCostToRefill < totalCost)
		{
			totalCost = Currencies.k_lifeCostToRefill;
		}
		if(!Currencies.CanAfford(CurrencyID.Premium, totalCost))
		{
			Currencies.ShowNotEnoughPremiumCurrency(false);
			if (Game.InWorld)
				Singleton<WorldMap_UIEventHandler>.Instance.CloseCompetitionModal();
			else
				Singleton<InLevel_UIEventHandler>.Instance.CloseCompetitionModal();
		}
		else
		{
			Currencies.Charge(CurrencyID.Premium, totalCost);
			string levelName = Game.Instance.CurrentLevel == null ? "World_Map" : Game.Instance.CurrentLevel.Data.LevelID;
			BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, BrataRen.MergeDragons.EnumEconSpendType.BUY_HEART, levelName, null, -1, totalCost);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyLives, 1.0f);
			Currencies.Credit(CurrencyID.Life, quantity);
		}
		// Runs on both paths, so the hearts label and views refresh even after a failed purchase.
		NumHeartsLeftLabel.text = string.Format("{0}", Currencies.Life);
		UpdateUI();
	}
	
	void Update()
	{
		// Every frame the booster counts are rewritten, and each booster's purchase button shows
		// only while its count is zero or below.
		quantityShovel.text = Currencies.GetCurrencyAmount(CurrencyID.Booster_Shovel).ToString();
		quantityBomb.text = Currencies.GetCurrencyAmount(CurrencyID.Booster_Bomb).ToString();
		quantitySwapper.text =  Currencies.GetCurrencyAmount(CurrencyID.Booster_Swapper).ToString();

		if(Currencies.GetCurrencyAmount(CurrencyID.Booster_Bomb) > 0) {
			purchaseButtonBomb.SetActive(false);
		} else {
			purchaseButtonBomb.SetActive(true);
		}

		if(Currencies.GetCurrencyAmount(CurrencyID.Booster_Shovel) > 0) {
			purchaseButtonShovel.SetActive(false);
		} else {
			purchaseButtonShovel.SetActive(true);
		}

		if(Currencies.GetCurrencyAmount(CurrencyID.Booster_Swapper) > 0) {
			purchaseButtonSwapper.SetActive(false);
		} else {
			purchaseButtonSwapper.SetActive(true);
		}
		
		// Update cost
		int totalCost = Currencies.k_lifeCostPerEachInPremium * Currencies.LifeDepleted;
		//Set max cost
		if(Currencies.k_lifeCostToRefill < totalCost)
		{
			totalCost = Currencies.k_lifeCostToRefill;
		}
		CostOfRefillLabel.text = string.Empty + totalCost;
		
		// The rosette shows only when no lives are left.
		DiscountRosette.SetActive(Currencies.Life < 1);
		
		// The refill countdown comes from the appointment component and is skipped when none is
		// assigned.
		if(appointment != null) TimeUntilRefillLabel.text = appointment.GetTimer().GetDisplayString();
		NumHeartsLeftLabel.text = string.Format("{0}", Currencies.Life);
	}	
}
