/*
 * Builds and refreshes the build menu from the static MenuItemDefinitions list.
 * RefreshBuildCountButtonAndPips filters the definitions for the current area, counts the ones not
 * locked and the ones the player can afford, stores the results in IsBuildShopActive and
 * BuildShopCount, and asks the UI handler to redraw. TriggerBuildMenu creates a scroll row for
 * each shown definition the first time it opens and afterwards only refreshes those rows.
 * SceneChangeCleanup empties the row list so that the next open rebuilds them.
 */
using GameSparks.Core;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

public class Component_NGUI_BuildMenu
{
    #region Static
    public static List<BuildMenu_ItemDefinition> MenuItemDefinitions = new List<BuildMenu_ItemDefinition>();
    public static List<Component_NGUI_BuildMenu_Scroll_Item> NGUI_MenuItems = new List<Component_NGUI_BuildMenu_Scroll_Item>();

    public static bool IsBuildShopActive = false;
    public static int BuildShopCount = 0;
    #endregion

    #region Scene Change Cleanup
    public static void SceneChangeCleanup()
    {
        // Emptying the list makes the next TriggerBuildMenu call go through AddAllMenuItems again;
        // the row objects themselves are not destroyed here.
        if (Component_NGUI_BuildMenu.NGUI_MenuItems.Count > 0)
        {
            Component_NGUI_BuildMenu.NGUI_MenuItems.Clear();
            Component_NGUI_BuildMenu.NGUI_MenuItems = new List<Component_NGUI_BuildMenu_Scroll_Item>();
        }
    }
    #endregion
    #region Build Count Update

    public static void RefreshBuildCountButtonAndPips()
    {
        // Outside a level or home nothing is recounted, and the stored flag and count keep their
        // old values.
        if (!Game.InLevelOrHome)
            return;

        // Calculate the entire build shop count.  Done individually (instead of Currencies.CanAfford) because
        // certain build items in the game are only shown in home or arena - ie, things that are never available to be purchased can filter up
        // to the Build Shop Button (the giant hammer button).  This prevents that pip (or count) from showing on the hammer button.

        int buildCount = 0, shopCount = 0;
        foreach (BuildMenu_ItemDefinition item in Component_NGUI_BuildMenu.MenuItemDefinitions)
        {
            // In a home area only definitions shown in the home menu count, in a level only those
            // shown in the level menu, and locked ones never count.
            if (Game.Instance.CurrentLevel.Data.IsAHomeArea && !item.ShowInHomeMenu)
            {
                continue;
            }
            if (Game.Instance.CurrentLevel.Data.IsALevel && !item.ShowInLevelMenu)
            {
                continue;
            }
            if (item.Locked)
            {
                continue;
            }


            // buildCount counts every definition left, whether affordable or not, while shopCount
            // counts only the affordable ones; for example, four visible unlocked items with two
            // affordable give an active shop with a count of 2.
            buildCount++;

            if (Currencies.CanAfford(item.CurrencyType, item.GetCurrentCost()))
                shopCount++;
        }

        // The shop is active when any item passed the filters, even if none is affordable.
        Component_NGUI_BuildMenu.IsBuildShopActive = (buildCount == 0) ? false : true;
        Component_NGUI_BuildMenu.BuildShopCount = shopCount;

        Singleton<InLevel_UIEventHandler>.Instance.RefreshUberShop();

    }
    #endregion

    #region Actions
    public static void BuildMenuButtonPressed()
    {
        TriggerBuildMenu();
    }

    public static void ShowNoBuilders()
    {
        GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_NoBuilders_Title, ScriptLocalization.Script.Dialog_NoBuilders_Body);
    }

    public static void TriggerBuildMenu()
    {
        GameObject buildMenu_Container = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Container.gameObject;

        // Rows are created only on the first open after startup or cleanup; later opens refresh
        // the existing rows, so the set of rows stays fixed until SceneChangeCleanup.
        if (NGUI_MenuItems.Count == 0)
            AddAllMenuItems();
        else
            UpdateAllMenuItems();

        // Transition the menu on
        var buildMenuTransition = buildMenu_Container.GetComponent<Component_NGUI_UITransition>();
        buildMenuTransition.Show();

        // The spend banner on the build button is hidden immediately instead of through its
        // transition.
        Singleton<InLevel_UIEventHandler>.Instance.Obj_BuildButtonSpendBannerTransitioner.HideImmediate();

    }

    public static void HideBuildMenu()
    {
        GameObject buildMenu_Container = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Container.gameObject;

        var buildMenuTransition = buildMenu_Container.GetComponent<Component_NGUI_UITransition>();
        buildMenuTransition.Hide();
    }

    static void AddAllMenuItems()
    {
        var grid = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Grid;
        Component_NGUI_BuildMenu_Scroll_Item itemComp;
        GameObject item;

        // Unlike the count in RefreshBuildCountButtonAndPips, any area that is not a home uses the
        // level-menu flag here.
        List<BuildMenu_ItemDefinition> actual = new List<BuildMenu_ItemDefinition>();
        foreach (var def in MenuItemDefinitions)
        {
            if ((Game.Instance.CurrentLevel.Data.IsAHomeArea && def.ShowInHomeMenu) ||
                (!Game.Instance.CurrentLevel.Data.IsAHomeArea && def.ShowInLevelMenu))
            {
                actual.Add(def);
            }
        }

        // Three passes over the same filtered list add rows in a fixed order: unlocked, then ready
        // to unlock, then locked, each group keeping the definitions' list order.
        foreach (BuildMenu_ItemDefinition def in actual)
        {
            if(!def.Unlocked)
            {
                continue;
            }

            // Create & Add
            item = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
            itemComp = item.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();
            itemComp.SetInfo(def);

            NGUI_MenuItems.Add(itemComp);
        }

        foreach (BuildMenu_ItemDefinition def in actual)
        {
            if (!def.ReadyToUnlock)
            {
                continue;
            }

            // Create & Add
            item = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
            itemComp = item.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();
            itemComp.SetInfo(def);

            NGUI_MenuItems.Add(itemComp);
        }


        foreach (BuildMenu_ItemDefinition def in actual)
        {
            if (!def.Locked)
            {
                continue;
            }

            // Create & Add
            item = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
            itemComp = item.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();
            itemComp.SetInfo(def);

            NGUI_MenuItems.Add(itemComp);
        }

    }

    static void UpdateAllMenuItems()
    {
        // Only existing rows are refreshed; a definition that would now pass the filters gets no
        // new row here.
        foreach (Component_NGUI_BuildMenu_Scroll_Item item in NGUI_MenuItems)
            item.UpdateInfo();
    }
    #endregion
}
