/*
 * Opens and closes the premium currency purchase menu through static state shared by every
 * instance. TriggerMenu finds the menu object from the in-level or world-map UI handler the first
 * time and caches its transition script and first child grid. It then either builds one scroll
 * item per eligible pack definition or refreshes the items built earlier, and shows the menu.
 * HideMenu hides it and reopens the shop if the menu was opened from there. While the in-pay flag
 * is set, Update calls ShowMenu every frame until the close button clears the flag.
 */
using UnityEngine;

using System.Collections.Generic;

public class Component_NGUI_PremiumCurrencyMenu : MonoBehaviour
{
	/// <summary>
	/// Set on each TriggerMenu call; HideMenu reads it to decide whether to reopen the shop after
	/// hiding the menu.
	/// </summary>
	private static bool isRevealedViaShop = false;
	/// <summary>
	/// While true, every instance's Update reshows the menu each frame; only SetInPayFalse clears
	/// it.
	/// </summary>
	private static bool isInPay = false;
	public UISprite Sprite_Background;
	public UISprite Sprite_Backdrop;

	/// <summary>
	/// Built once by AddAllMenuItems and reused on later openings; SceneChangeCleanup empties it so
	/// the next TriggerMenu rebuilds the items for the new scene.
	/// </summary>
	public static List<Component_NGUI_PremiumMenuScrollItem> NGUI_MenuItems = new List<Component_NGUI_PremiumMenuScrollItem>();
	public static GameObject s_menu = null;
	public static Component_NGUI_UITransition s_menuTransitionScript = null;
	public static UIGrid s_grid = null;
	public static UISprite s_spriteBackground = null;

	private void Update()
	{
        if (isInPay)
        {
			Debug.Log("MergeDragon in pay true show");
			ShowMenu();
        }
		
	}

	public static void SetInPayTrue()
    {
		
		Debug.Log("MergeDragon in pay true");
		isInPay = true;
		ShowMenu();
    }

	public static void SetInPayFalse()
	{
		
		Debug.Log("MergeDragon in pay false");
		isInPay = false;
	}


	public static void ShowMenu()
	{
	   // Uses the cached transition script, so it relies on TriggerMenu having found the menu
	   // first; before that the field is null.
	   s_menuTransitionScript.Show();
	}

    public static void SceneChangeCleanup()
	{
		if( NGUI_MenuItems.Count > 0 )
		{
			NGUI_MenuItems.Clear();

			NGUI_MenuItems = new List<Component_NGUI_PremiumMenuScrollItem>();
		}
	}

	public static void TriggerMenu( bool isRevealedFromShop = false )
	{
		// True when opened outside the world map while the shop is visible, whatever the argument
		// says; otherwise the caller's flag is kept.
		isRevealedViaShop = ( ! Game.InWorld && Singleton<InLevel_UIEventHandler>.Instance.UberShop.gameObject.activeInHierarchy ) ?
			true : isRevealedFromShop;

		if( ! Billing.Ready )
		{
		}

		// The menu object and its components are looked up only once and kept in static fields;
		// any failure below reports an error and returns without showing the menu.
		if( s_menu == null )
		{
			
			
			s_menu = ( !Game.InWorld ) ?
				Singleton<InLevel_UIEventHandler>.Instance.PremiumMenu_Menu : Singleton<WorldMap_UIEventHandler>.Instance.PremiumMenu_Menu;
			if( s_menu == null )
			{
				GuiManager.ErrorMessage( "Had a problem instantiating the Dragon Gem menu." );
				return;
			}

			s_menuTransitionScript = s_menu.GetComponent<Component_NGUI_UITransition>();

			UIGrid[] grids = s_menu.GetComponentsInChildren<UIGrid>( true );
			if( grids.Length > 0 )
				s_grid = grids[0];
			else
			{
				GuiManager.ErrorMessage( "Had a problem grabbing the UI grid from the Premium menu." );
				return;
			}

			if( s_menuTransitionScript == null || s_grid == null )
			{
				GuiManager.ErrorMessage( "Could not find the UI Transition component on the Premium menu." );
				return;
			}
		}

		// An empty list means the items were never built or were cleared on a scene change, so
		// they are created; otherwise the existing items only refresh their state.
		if( NGUI_MenuItems.Count == 0 )
			AddAllMenuItems();
		else
			UpdateMenuItemState();

		s_menuTransitionScript.Show();
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OpenSpecialMenu, 1 );

		// The shop is closed after the menu is shown; HideMenu reopens it later because
		// isRevealedViaShop was set above.
		if( ! Game.InWorld && Singleton<InLevel_UIEventHandler>.Instance.UberShop.gameObject.activeInHierarchy )
			Singleton<InLevel_UIEventHandler>.Instance.UberShop.CloseShopClicked();
	}

	public static void HideMenu()
	{
		s_menuTransitionScript.Hide();

		if( isRevealedViaShop )
			Singleton<InLevel_UIEventHandler>.Instance.UberShop.Show();
	}

	public void HideMenuViaCloseButton()
    {
		SetInPayFalse();
		HideMenu();

		Debug.Log("Close Premium");
	}

	static void AddAllMenuItems()
	{
		Component_NGUI_PremiumMenuScrollItem newObjComponent;
		GameObject newObj;

		// A definition is skipped if it is a one-time pack already bought, is not a currency pack,
		// or is a subscription while a daily pass instance exists; every other definition gets a
		// new scroll item under the grid.
		foreach (PremiumCurrencyPackDefinition def in PremiumCurrencyPackDefinition.Definitions)
		{

			// ignore "Limit Once" currency pack purchases which have already been purchased
			if( ShopSaveManager.HardCoinEverPurchased( def ) && def.LimitToOne )
			{
				continue;
			}

			if( !def.IsCurrencyPack )
			{
				continue;
			}

			if( def.IsSubscription &&
				DailyPass.Instance != null )
			{
				continue;
			}

			newObj = NGUITools.AddChild( s_grid.gameObject, PrefabDB.GetPrefab( "NGUI_PremiumMenu_Scroll_Item" ) );
			newObjComponent = newObj.GetComponent<Component_NGUI_PremiumMenuScrollItem>();

			newObjComponent.SetInfo( def );

			NGUI_MenuItems.Add( newObjComponent );
		}
	}
	

	/// <summary>
	/// Lets each existing item recompute its display on reopening instead of rebuilding the list.
	/// </summary>
	static void UpdateMenuItemState()
	{
		foreach( Component_NGUI_PremiumMenuScrollItem item in NGUI_MenuItems )
			item.UpdateAfterMenuReopened();
	}
}
