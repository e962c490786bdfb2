/*
 * Runs the tabbed shop panel: tab 0 is the timed shop, 1 the egg shop, 2 the chest shop, 3 the
 * build menu and 4 the premium-currency menu. Awake wires every tab button to OnTabClicked with
 * its own index. Show picks a tab and opens its submenu through SetTabActive, which first hides
 * the other submenus. Each frame, Update refreshes the countdown and closes the panel on the back
 * button, on ESC or on a tap outside it. The panel also counts itself among the open Android
 * back-button handlers while it is enabled.
 */
using System;
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_UberShop : MonoBehaviour
{
	public UILabel						KalaCountdownText;
	public Component_NGUI_UberShop_Tab[] TabButtons;
	/// <summary>
	/// Static, so the last chosen tab survives closing and reopening the shop; it starts at 0, and
	/// tab 4 is never stored here.
	/// </summary>
	private static int					currentTabIndex;
	/// <summary>
	/// Set by a tab click so that the next Update skips its back-button and tap-outside checks once
	/// and the click does not close the shop.
	/// </summary>
	private bool						isTabButtonJustClicked;

	void Awake()
	{
		for(int i = 0; i < TabButtons.Length; ++i)
		{
			UIButton button = TabButtons[i].GetComponent<UIButton>();
					
			EventDelegate eventDelegate = new EventDelegate(this, "OnTabClicked");
			// NGUI binds OnTabClicked by name, and setting the first parameter to the loop index
			// makes each button report its own tab number.
			eventDelegate.parameters[0].value = i;
			EventDelegate.Set(button.onClick, eventDelegate);

			// Every tab starts deselected; Show decides which one opens.
			SetTabActive(i, false);
		}
	}

	void OnEnable()
	{
		Game.NumAndroidBackButtonHandlersShowing++;
	}

	void OnDisable()
	{
		// The decrement stops at zero, so the counter never goes negative.
		if (Game.NumAndroidBackButtonHandlersShowing	> 0)
		{
			Game.NumAndroidBackButtonHandlersShowing	-= 1;
		}
	}

	void Update()
	{
		KalaCountdownText.text = FormatTime(Game.Instance.DailyQuestManager.GetTimeRemaining());
		if (isTabButtonJustClicked)
		{
			isTabButtonJustClicked = false;
		}
		else if (Game.AndroidBackButtonOrESCPressed())
		{
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			CloseShopClicked();
		}
		else if (InputManager.InputJustPressed(KeyInputID.MainAction))
		{
			// A tap that hit no NGUI object counts as a tap outside and closes the shop.
			if (InputManager.NGUI_TouchedObject == null)
				{
					Debug.Log("NGUI touched Object is null");
					CloseShopClicked();
					return;
				}

				GameObject NGUITouchedObject = InputManager.NGUI_TouchedObject;
				// Taps inside the shop's own hierarchy are ignored; an outside tap closes the shop
				// unless one of the checks below returns first.
				if (!NGUITouchedObject.transform.IsChildOf(this.transform))
				{
					// Taps on a modal marker, on the object itself or on its direct parent, leave
					// the shop open.
					if (((NGUITouchedObject.GetComponent< Component_NGUI_IsModal >() != null) || 
						 (NGUITouchedObject.transform.parent != null) && (NGUITouchedObject.transform.parent.gameObject.GetComponent< Component_NGUI_IsModal >() != null)))
					{
						return;
					}

					// While any of these submenus is open, outside taps do not close the shop.
					if (Singleton< InLevel_UIEventHandler >.Instance.TimedShopMenu_Container.gameObject.activeSelf ||
					    Singleton< InLevel_UIEventHandler >.Instance.EggMenu_Container.gameObject.activeSelf ||
					    Singleton< InLevel_UIEventHandler >.Instance.ShopMenu_Container.gameObject.activeSelf ||
					    Singleton< InLevel_UIEventHandler >.Instance.BuildMenu_Container.gameObject.activeSelf)
					{
						return;
					}

					Component_NGUI_UberShop uberShop = NGUITouchedObject.GetComponent< Component_NGUI_UberShop >();
					if ((uberShop != null) || (NGUITouchedObject.GetComponentInParent< Component_NGUI_UberShop >() != null))
					{
						Debug.Log("NGUI touched Object is uber shop");
						return;
					}
					Component_NGUI_UberShop_Tab uberShopTab = NGUITouchedObject.GetComponent< Component_NGUI_UberShop_Tab >();
					if ((uberShopTab != null) || (NGUITouchedObject.GetComponentInParent< Component_NGUI_UberShop_Tab >() != null))
					{
						Debug.Log("NGUI touched Object is uber shop");
						return;
					}

					CloseShopClicked();
				}
		}
	}

	/// <summary>
	/// Drops the larger units once they are zero: 3725 s shows "1h 2m 5s", 65 s shows "1m 5s". Days
	/// are folded into hours, so 25 h shows as "25h 0m 0s".
	/// </summary>
	string FormatTime(System.TimeSpan timeSpan)
	{
		if (timeSpan.TotalHours >= 1)
		{
			return  string.Format("{0}h {1}m {2}s", timeSpan.Hours + (timeSpan.Days * 24), timeSpan.Minutes, timeSpan.Seconds);
		}
		if (timeSpan.TotalMinutes >= 1)
		{
			return  string.Format("{0}m {1}s", timeSpan.Minutes, timeSpan.Seconds);
		}
		return string.Format("{0}s", timeSpan.Seconds);
	}

	/// <summary>
	/// Inactive tabs are disabled and, because GetPipCountAtIndex returns 0 for them, their badges
	/// are hidden.
	/// </summary>
	public void RefreshAllPips()
	{
		for(int i = 0; i < TabButtons.Length; ++i)
		{
			TabButtons[i].SetIsDisabled(!GetIsActiveAtIndex(i));
			Component_NGUI_ShopButton shopButton = TabButtons[i].GetComponent<Component_NGUI_ShopButton>();
			if(shopButton != null)
				shopButton.SetPipStatus(GetPipCountAtIndex(i));
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		RefreshAllPips();
		// The remembered tab is reopened if it is still available; otherwise the first available
		// tab opens, and tab 4 is always available.
		if (GetIsActiveAtIndex(currentTabIndex))
		{
			SetTabActive(currentTabIndex, true);
		}
		else
		{
			for(int i = 0; i < TabButtons.Length; ++i)
			{
				if (GetIsActiveAtIndex(i))
				{
					SetTabActive(i, true);
					break;
				}
			}
		}
	}

	public void ShowBuildTab()
	{
		// Goes through OnTabClicked, so nothing changes if the build tab is already current or is
		// unavailable.
		OnTabClicked(3);
	}

	/// <summary>
	/// Badge counts come from the static counters of each submenu, in the same index order as the
	/// tabs.
	/// </summary>
	private int GetPipCountAtIndex(int index)
	{
		if (!GetIsActiveAtIndex(index))
			return 0;

		if(index == 0)
			return Component_NGUI_TimedShopMenu.TimedShopCount;
		if(index == 1)
			return Component_NGUI_ShopMenu.EggShopCount;
		if(index == 2)
			return Component_NGUI_ShopMenu.ShopCount;
		if(index == 3)
		    return Component_NGUI_BuildMenu.BuildShopCount;
		return 0;
	}

	private bool GetIsActiveAtIndex(int index)
	{
		if(index == 0)
			return Game.InAHomeArea && Component_NGUI_TimedShopMenu.smartTimedShopIds.Count > 0;
		if(index == 1)
			return Component_NGUI_ShopMenu.IsEggShopActive;
		if(index == 2)
			return Component_NGUI_ShopMenu.IsShopActive;
		if(index == 3)
			return Component_NGUI_BuildMenu.IsBuildShopActive;
		if(index == 4)
			return true;
		return false;
	}

	private void OnTabClicked(int tabIndex)
	{
		isTabButtonJustClicked = true;
		// The flag is set first so that even an ignored click suppresses the next Update check.
		if (tabIndex != currentTabIndex && GetIsActiveAtIndex(tabIndex))
		{
			if (currentTabIndex	>= 0)
			{
				SetTabActive(currentTabIndex, false);
			}
			SetTabActive(tabIndex, true);
			// Opening the premium tab leaves currentTabIndex on the previous tab.
			if (tabIndex != 4)
			{
				currentTabIndex = tabIndex;
			}
		}
	}

	private void SetTabActive(int index, bool isActive)
	{
		// Tab 4's button is deselected when asked but is never marked selected.
		if (index != 4 || isActive != true)
			TabButtons[index].SetSelected(isActive);
		if	(isActive) 
		{
			// All submenus are hidden before the chosen one opens, so only one shows at a time.
			Component_NGUI_ShopMenu.Hide();
			Component_NGUI_BuildMenu.HideBuildMenu();
			Component_NGUI_TimedShopMenu.HideTimedShopMenu();

			switch (index)
			{
			   	case 0:
					Component_NGUI_TimedShopMenu.MenuButtonPressed();
					Component_NGUI_TimedShopMenu.RefreshCountButtonAndPips();
					break;
			   	case 1:
					Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.EggShop);
					break;
			   	case 2:
					Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.ChestShop);
					break;
			   	case 3:
					Component_NGUI_BuildMenu.BuildMenuButtonPressed();
					break;
			   	case 4:
					// actual premium currency widget
					Component_NGUI_PremiumCurrencyMenu.TriggerMenu(true);
				break;
			}
		}
	}

	public void CloseShopClicked()
	{
		gameObject.SetActive(false);
		Component_NGUI_ShopMenu.Hide();
		Component_NGUI_BuildMenu.HideBuildMenu();
		Component_NGUI_TimedShopMenu.HideTimedShopMenu();
	}

}
