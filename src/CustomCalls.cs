/*
 * Static handlers that each take a DrawnObject, and for destruction also a DeathReasonID, and
 * apply game rules for that object. Most of them fetch a component from the object and forward to
 * it. When the component is absent, they report it through GuiManager.ErrorMessage and return
 * without changing anything. The currency storage pair keeps the currency cap in step with
 * storages: creation adds the storage's strength and destruction subtracts it. Other handlers
 * summon a dragon through a portal, with a fallback to any dragon, or tie a timed or starter
 * bundle chest to a timer, analytics events and an in-world countdown meter. The class holds no
 * state of its own.
 */
using UnityEngine;
using System;
using BrataRen.MergeDragons;
using I2.Loc;

public static class CustomCalls
{
    #region neighbor healer    
    /// <summary>
    /// Tap entry for a neighbor healer; it differs from NeighborHealerActivate only in calling
    /// Tapped rather than NeighborWasHealed.
    /// </summary>
    static public void NeighborHealerActivate_Tapped( DrawnObject neighborHealer )
    {
        // An object that is already dying is ignored, so a late tap never reaches its component.
        if ( neighborHealer.IsDying() )
            return;

        Component_NeighborHealer neighborHealerScript = neighborHealer.GetComponent<Component_NeighborHealer>();
        if ( neighborHealerScript == null )
        {
            GuiManager.ErrorMessage( "Neighbor Healer had a meta didn't have a Component_NeighborHealer. "+neighborHealer );
            return;
        }
        
        neighborHealerScript.Tapped();
    }
    
    /// <summary>
    /// Same guard and component lookup as the tap handler, but it signals that a neighbor was
    /// healed.
    /// </summary>
    static public void NeighborHealerActivate( DrawnObject neighborHealer )
    {
        if ( neighborHealer.IsDying() )
            return;

        Component_NeighborHealer neighborHealerScript = neighborHealer.GetComponent<Component_NeighborHealer>();
        if ( neighborHealerScript == null )
        {
            GuiManager.ErrorMessage( "Neighbor Healer had a meta didn't have a Component_NeighborHealer. "+neighborHealer );
            return;
        }

        neighborHealerScript.NeighborWasHealed();
    }    
    #endregion
    
    #region currency
    static public void Created_CurrencyStorage( DrawnObject storageCreated )
    {
        // Storages with zero strength would change the cap by nothing, so they return before
        // showing any text.
        if ( storageCreated.Strength == 0 )
            return;
        if ( storageCreated.IsIcon )
            return;
        // A storage restored from a save is skipped unless it came from instance loot, so only
        // those storages and newly created ones change the cap here.
        if ( storageCreated.LoadedFromSave && ! storageCreated.DroppedFromInstanceLoot ) 
            return;
        
        // The amount text appears only for storages made by a match or just built; the cap update
        // below still runs for other created storages, such as ones dropped from instance loot.
        if ( storageCreated.CreatedByMatch || storageCreated.m_justBuilt )
            FloatingText.CreateCurrencyFloatingText( storageCreated.Definition.Text2, storageCreated.Definition.CurrencyTypeStored, storageCreated.DrawnObjectPosition, storageCreated.Definition.ItemLevel );

        Currencies.UpdateCurrencyCap( storageCreated.Definition.CurrencyTypeStored, (int) storageCreated.Strength, false );
    }

    static public void Destroyed_CurrencyStorage( DrawnObject storageDestroyed, DeathReasonID deathReason )
    {
        if ( storageDestroyed.IsIcon )
            return;
        
        bool combineCurrency = true;
        
        // Storages consumed by a match pass false for combining currency; every other death passes
        // true.
        if ( deathReason == DeathReasonID.MasterMatched || deathReason == DeathReasonID.SlaveMatched )
            combineCurrency = false;
        
        // The cap drops by the storage's strength for every non-icon death, including matches,
        // before the switch decides whether to show text.
        Currencies.UpdateCurrencyCap( storageDestroyed.Definition.CurrencyTypeStored, -(int)storageDestroyed.Strength, combineCurrency );

        // Only sold, sold-or-trashed and out-of-HP deaths show the loss; a matched storage lowers
        // the cap silently. For example, selling a storage of strength 50 shows "- 50" followed by
        // the storage label.
        switch ( deathReason )
        {
            case DeathReasonID.Sold :
            case DeathReasonID.SoldOrTrashed :
            case DeathReasonID.NoHPLeft :
                break;
                
            default :
                return;
        }

        // The label is chosen by whether the stored currency is Emblems, and a leading space
        // separates it from the number.
        string floatingTextStr = " "+(storageDestroyed.Definition.CurrencyTypeStored!=CurrencyID.Emblems ? ScriptLocalization.Script.StoneStorage : ScriptLocalization.Script.CoinStorage);
        FloatingText.CreateCurrencyFloatingText( "- "+((int) storageDestroyed.Strength)+floatingTextStr , storageDestroyed.Definition.CurrencyTypeStored, storageDestroyed.DrawnObjectPosition, storageDestroyed.Definition.ItemLevel );
    }
    #endregion

    #region monster home
    static public void Destroyed_MonsterHome( DrawnObject homeDestroyed, DeathReasonID deathReason )
    {
        Component_MonsterHome home = homeDestroyed.GetComponent<Component_MonsterHome>();
        if ( home == null )
        {
            GuiManager.ErrorMessage( "Could not find Component_MonsterHome on what is supposed to be a Monster Home in the custom Destroyed_MonsterHome method. "
                                      +homeDestroyed );
            return;
        }
        // Destroying a monster home ejects every monster inside it.
        home.EjectAllMonstersWithoutRest();
    }
    #endregion
    
    #region enemy nexus
    /// <summary>
    /// The four Zomblin nexus handlers differ only in the root prefab name they pass to
    /// InitEnemyNexus.
    /// </summary>
    static public void Created_EnemyNexus_Zomblin1( DrawnObject drawnObject )
    {
        InitEnemyNexus( drawnObject, "Zomblin_1_Root" );
    }
    
    static public void Created_EnemyNexus_Zomblin2( DrawnObject drawnObject )
    {
        InitEnemyNexus( drawnObject, "Zomblin_2_Root" );
    }

    static public void Created_EnemyNexus_Zomblin3( DrawnObject drawnObject )
    {
        InitEnemyNexus( drawnObject, "Zomblin_3_Root" );
    }
    
    static public void Created_EnemyNexus_Zomblin4( DrawnObject drawnObject )
    {
        InitEnemyNexus( drawnObject, "Zomblin_4_Root" );
    }

    static void InitEnemyNexus( DrawnObject drawnObject, string zomblinPrefab )
    {
        EnemySpawnNexus spawnNexus = drawnObject.GetComponent<EnemySpawnNexus>();
        if ( spawnNexus == null )
        {
            GuiManager.ErrorMessage( "Enemy Spawn Nexus is null on an object that should have one: "+drawnObject+" -- a nexus for "+zomblinPrefab );
            return;
        }
        // The nexus keeps its current position and only learns which Zomblin prefab to spawn.
        spawnNexus.InitZomblinType_NoPositionChange( zomblinPrefab );
    }
    #endregion enemy nexus

    #region Portals
    static public void Created_DragonPortal_Random( DrawnObject portalCreated )
    {
        SummonDragonFromPortal( portalCreated, MonsterTypeID.RANDOM );
    }
    static public void Created_DragonPortal_Harvester( DrawnObject portalCreated )
    {
        SummonDragonFromPortal( portalCreated, MonsterTypeID.Harvester );
    }
    static public void Created_DragonPortal_Builder( DrawnObject portalCreated )
    {
        SummonDragonFromPortal( portalCreated, MonsterTypeID.Builder );
    }
    static public void Created_DragonPortal_Defender( DrawnObject portalCreated )
    {
        SummonDragonFromPortal( portalCreated, MonsterTypeID.Defender );
    }
    static public void Created_DragonPortal_Zoomer( DrawnObject portalCreated )
    {
        SummonDragonFromPortal( portalCreated, MonsterTypeID.Zoomer );
    }
    /// <summary>
    /// Shared summon routine for every portal type; the optional parameters are used only by its
    /// own fallback call.
    /// </summary>
    static public void SummonDragonFromPortal( DrawnObject portalCreated, MonsterTypeID monsterType, bool isBackupSummon=false, MonsterTypeID backupForType=MonsterTypeID.NONE )
    {
        // Portals that did not come from a match summon nothing.
        if ( !portalCreated.CreatedByMatch )
            return;
        SaveData_DrawnObject summonObj = OwnedMonsterManager.GetMonsterOfTypeFromHomeArea( monsterType, false );
        if ( summonObj == null )
        {
            // If no dragon of the asked type is found, the routine calls itself once with RANDOM
            // as a backup. A RANDOM request that also finds nothing shows the red "no dragons"
            // text instead of recursing again, so recursion goes at most one level deep.
            if ( monsterType == MonsterTypeID.RANDOM )
                FloatingText.CreateInfoText( ScriptLocalization.Script.NoDragonsToSummon, InfoTextColorID.Red, portalCreated );
            else
                SummonDragonFromPortal( portalCreated, MonsterTypeID.RANDOM, true, monsterType );
            return;
        }
        // The saved dragon is rebuilt as a live object; if that returns null, the summon stops
        // with no message.
        DrawnObject summonedMonster = DrawnObject.LoadFromSave_Entity( summonObj, false );
        if ( summonedMonster == null )
            return;
        // The dragon is placed at the portal's root position and its level IDs are set up before
        // the appear animation and match particles play.
        summonedMonster.SetRootPosition( portalCreated.Root.transform.position );
        summonedMonster.AsMonster.InitLevelIDs();
        ObjectAnim.PlayNewObjectAppear( summonedMonster );
        DrawnObject.CreateMatchParticlesFor( summonedMonster );
        
        // A backup summon skips the green "summoned" text, so a fallback to a random dragon shows
        // no message at all.
        if ( isBackupSummon )
            return;

        FloatingText.CreateInfoText( ScriptLocalization.Script.SummonedFromCamp, InfoTextColorID.Green, summonedMonster );
    }
    #endregion

    #region GoldChest
    public static void Created_GoldChest_SetCustomLootContents(DrawnObject i_drawnObjectCreated)
    {
        // Any existing custom loot is cleared first, so the chest holds only what this bundle
        // lists.
        if (i_drawnObjectCreated.CustomLootBundle.HasLoot)
            i_drawnObjectCreated.CustomLootBundle.Clear();
        BundleData bundle = GGServices.GetBundleManager().GetBundle("starter_pack_goldchest_bundle");
        
        // This check guards the whole loop below, so a missing bundle or an empty item list leaves
        // the chest with no custom loot.
        if (bundle != null && bundle.BundleItems != null && bundle.BundleItems.Count > 0)
            
        for(int i = 0; i < bundle.BundleItems.Count; i++)
        {
            // Only DRAGON items become loot; other bundle item types are ignored.
            if (bundle.BundleItems[i].Type == BundleItemType.DRAGON)
            {
                i_drawnObjectCreated.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(bundle.BundleItems[i].BundleItemID));
            }
        }
    }
    #endregion
    #region TimedBundleChest
    public static void Created_TimeBundleChest( DrawnObject obj )
    {
        // The timer id is the lowercased prefab name and the chest id is the name as written.
        // Example: a prefab named "Starter_Pack_X" gives the timer id "starter_pack_x", which
        // counts as a starter pack below.
        CreatedTimedBundle( obj.Definition.PrefabName.ToLower(), obj.Definition.PrefabName, obj );
    }
    
    public static void Created_GoldVault_SetCustomLootContents(DrawnObject i_drawnObjectCreated)
    {
        CreatedTimedBundle( "starter_pack_bundle", "starter_pack", i_drawnObjectCreated );
    }
    
    /// <summary>
    /// Builds the countdown meter for a bundle chest and, while the timer runs, reports analytics
    /// and watches for expiry.
    /// </summary>
    static void CreatedTimedBundle( string timerId, string chestId, DrawnObject drawnObject )
    {
        TimerData timerData = GGServices.GetTimerManager().GetTimer(timerId);
        // The "starter_pack" prefix picks the offer type for analytics and which purchase check
        // applies when the timer is not running.
        bool isStarterPack   = timerId.StartsWith("starter_pack");
        string offerType = isStarterPack ? "starter_pack" : "timed_bundle";

        if (timerData != null)
        {
            if (timerData.Status == EnumTimerStatus.STARTED)
            {
                // The listener is added only when the timer has none, so creating several chests
                // with the same timer does not stack expiry handlers.
                if (!GGServices.GetTimerManager().HasListener(timerId))
                    GGServices.GetTimerManager().AddListener(timerId, (string i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus) =>
                { 
                    // On expiry the bundle is stored as EXPIRED under the timer id, an "expired"
                    // event is sent, and the timer is stopped.
                    if(i_timerStatus == EnumTimerStatus.EXPIRED)
                    {
                        GGServices.GetDB().SetInt(i_timerID, (int)BundleStatus.EXPIRED, false);
                        // The remaining time is read from the captured timerData when expiry
                        // fires, not when the chest was created.
                        GGAnalyticsHelper.SendTimedBundleEvent(offerType, "expired", chestId, timerData.RemainingTime);
                        GGServices.GetTimerManager().StopTimer(i_timerID);
                        Debug.Log(">>>>>>>>>>>>> StopBundleTimer > " + i_timerID);
                    }
                });

                // A "visible" event is sent each time a chest with a running timer is created.
                GGAnalyticsHelper.SendTimedBundleEvent(offerType, "visible",chestId, timerData.RemainingTime);
                AttachProgressMeterTimer(drawnObject, timerData);
            }
            else if ((isStarterPack && !ShopSaveManager.DidPurchaseStarterPack) || (!isStarterPack && !ShopSaveManager.HasPurchasedTimedBundleChest(timerId)))
            {
                AttachProgressMeterTimer(drawnObject, null);
            }
        }
        else
        {
            // Without any timer data the chest still gets a meter, with zero duration and zero
            // seconds left.
            AttachProgressMeterTimer(drawnObject, null);
        }
    }

    static void AttachProgressMeterTimer(DrawnObject obj, TimerData timerData)
    {
        // The setup callback fills the header, duration and remaining seconds of the
        // ProgressMeter_TimeDown on the new bar; a null timerData sets both times to 0.
        Component_ProgressMeter comp = obj.AttachProgressBar("NGUI_InWorld_TimedownMeter", 
                                                        (uiProgressBar, optionalUILabel) => { uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_label_header.text = ScriptLocalization.Script.BonusVault;
                                                                                            uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_duration = timerData == null ? 0 : (float)timerData.Duration;
                                                                                            uiProgressBar.GetComponent<ProgressMeter_TimeDown>().m_secondsLeft = timerData == null ? 0 : (float)timerData.RemainingTime; },
                                                        false);
    }
    #endregion

    #region Dreamflower chain
    static public void Created_DragonGrass_1_Root( DrawnObject dragon )
    {
        // The tip is considered only while in a level, and only on the first grasslands level.
        if ( Game.GameState == GameStateID.InLevel )
        {
            if ( Game.Instance.CurrentLevel.Data.LevelID == "Level_Grasslands_1" ) // only show this tip for first level
            {
                // The double-tap tip appears when the drawn-object lists have an entry for
                // Dreamflower_2 or Dreamflower_3.
                if ( DrawnObject.DrawnObjectLists.ContainsKey( MatchObjectDefinition.Definitions[ "Dreamflower_2" ]) ||
                     DrawnObject.DrawnObjectLists.ContainsKey( MatchObjectDefinition.Definitions[ "Dreamflower_3" ]) )
                    TomeTip.ShowDialog( GameTipTypeID.Tip_DoubleTap.ToString() );
            }
        }
    }
    #endregion Dreamflower chain

    #region PROGRESSION DUPE
    
    public static void Created_ProgressionDupe_Case(DrawnObject drawnObject)
    {
        // Both progression dupe handlers only forward the object to the shared controller
        // instance, one for a plain case and one for a purchased case.
        Singleton<GGProgressionDupeController>.Instance.OnProgressionDupeCaseCreation( drawnObject );
    }
    
    public static void Created_ProgressionDupe_Case_Purchased(DrawnObject drawnObject)
    {
        Singleton<GGProgressionDupeController>.Instance.OnProgressionDupeCasePurchasedCreation( drawnObject );
    }
    
    #endregion
    
    #region BEST DARAGON SLEEPING DRAGON
    public static void Created_Home(DrawnObject home)
    {
        // The best-home check runs only in a home area, for new non-icon homes, and only when the
        // sleeping-dragon feature flag is on.
        if ( !Game.InAHomeArea )
            return;
        if(home.IsIcon || home.LoadedFromSave)
            return;
        if (!MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE)
            return;
        
        if (Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.Data.HomeStats != null 
            && Game.Instance.CurrentLevel.Data.HomeStats.m_bestHomeId != string.Empty)
        {
            // Homes are ranked by FloatRegister3 truncated to int. The saved best is refreshed
            // only when the new home scores strictly higher: a best of 3 and a new home of 5
            // triggers it, while equal scores do not.
            int bestHomeScore = (int)(MatchObjectDefinition.Definitions[Game.Instance.CurrentLevel.Data.HomeStats.m_bestHomeId].FloatRegister3);
            int scoreHome     = (int)(home.Definition.FloatRegister3);
            
            if(scoreHome > bestHomeScore)
            {
                GGDragonSleepingController.RefreshBestHomeSaveData();
            }
        }
    }
    
    #endregion
}
