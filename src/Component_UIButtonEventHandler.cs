/*
 * Button callbacks for the HUD that open the build shop, chest shop, egg shop, dragon book, gacha,
 * timed offer and uber shop, or toggle one of the three boosters. Most store opens also send a
 * store funnel analytics event tagged with where the player was.
 */
using UnityEngine;

using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class Component_UIButtonEventHandler : MonoBehaviour
{
	// === NGUI Event Handling ======================================================================
	public void BuildButton_Pressed ()
	{
		Component_NGUI_BuildMenu.BuildMenuButtonPressed();

		// The context is "map" on the world map and "in_game" anywhere else.
		GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "storeOpen", null, -1, 
			Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
	}

	public void ShopButton_Pressed()
	{
		Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.ChestShop);
		// An event level overrides the map or in-game context with "event".
		string context = Game.GameState != GameStateID.WorldMap ? "in_game" : "map";
		if(Game.Instance.CurrentLevel.Data.IsEventLevel)
			context = "event";
		GGAnalyticsHelper.SendStoreFunnelEvent("shop", "storeOpen", null, -1, context);
	}

	public void EggShopButton_Pressed ()
	{
		Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.EggShop);

		GGAnalyticsHelper.SendStoreFunnelEvent("egg_shop", "storeOpen", null, -1,
			Game.GameState != GameStateID.WorldMap ? "in_game" : "map");
	}

	public void DragonBookButton_Pressed()
	{
		GGAnalyticsHelper.SendUIEvent("InGame", "DragonBook");
		Menu_DragonBook.DragonBookButtonPressed();
	}

	public void GachaButton_Pressed()
	{
		Debug.Log("Gacha button pressed");
		
		// Gacha and the timed offer always report the "event" context.
		GGAnalyticsHelper.SendStoreFunnelEvent("gacha", "storeOpen", null, -1, "event");
		
		InLevel_UIEventHandler.Instance.OpenGacha();

	}


	
	public void Event_TimedOffer_Pressed ()
	{
		GGAnalyticsHelper.SendStoreFunnelEvent("event_offer", "storeOpen", null, -1, "event");
		InLevel_UIEventHandler.Instance.OpenEventTimedOffer();
	}


	public void ChallengeLevel_ShopTutorialButton_Pressed()
	{
		
		InLevel_UIEventHandler.Instance.ShowUberShop();
		
		// This tutorial entry always reports "in_game", whatever the game state.
		string context = "in_game";
		GGAnalyticsHelper.SendStoreFunnelEvent("shop", "storeOpen", null, -1, context);
	}

	/// <summary>
	/// This button opens the uber shop without sending an analytics event.
	/// </summary>
	public void UberShop_Buton_Pressed()
	{
		Debug.Log("Uber shop pressed");
		InLevel_UIEventHandler.Instance.ShowUberShop();
	}

	public void BoosterShovel_Pressed()
	{
		// Each booster button only asks GGBoostersController to toggle its booster type.
		// GGBoosterButton_View reflects the result.
		GGBoostersController.Instance.ToggleBooster(GGBoosterType.ShovelSelected);
	}

	public void BoosterBomb_Pressed()
	{
		GGBoostersController.Instance.ToggleBooster(GGBoosterType.BombSelected);
	}

	public void BoosterSwapper_Pressed()
	{	
		GGBoostersController.Instance.ToggleBooster(GGBoosterType.SwapperSelected);
	}
}
