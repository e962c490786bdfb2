/*
 * Runs one object's tap behavior when the component is added. Start reads the owner's tap
 * definition, rolls how much loot to drop and taps at once. Tap drops loot either packed into loot
 * orbs or as separate objects, then plays audio and particles and invokes the definition's
 * optional custom tap function with this component as its target; the public CustomCall_ methods
 * are the targets it can name. If a separate drop finds no free cell, the tap fails and one tap is
 * refunded. The next Update after a successful tap can set the owner dying and then removes this
 * component; a failed tap leaves the component in place for Retapped.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

/// <summary>
/// Indicates to the board that this object performs its resource derivative upon tap.  
/// Written to give to magic emblems.
/// </summary>
public class Component_OnTapBehavior : MonoBehaviour
{
	DrawnObject m_owner;
	/// <summary>
	/// Each loot orb takes a count rolled from this range, capped at the loot still left to drop.
	/// </summary>
	RangeI m_lootOrbCapacity = new RangeI( 1,5 );
	bool m_dyingSet;
	OnTapBehaviorDefinition m_behavior;
	/// <summary>
	/// Rolled in Start from the creation count range, replaced by VerifyDropCount when the owner
	/// carries a bundle with loot, and counted down by the drop loops.
	/// </summary>
	int m_lootLeftToDrop;
	/// <summary>
	/// Set through Init and read only in Update, after a successful tap, to decide whether the
	/// owner is set to dying.
	/// </summary>
	bool m_killOwnerThisTap;
	/// <summary>
	/// Cleared when a separate drop finds no room; while it is false, Update neither kills the
	/// owner nor removes this component.
	/// </summary>
	bool m_tapBehaviorSuccess;
	
	/// <summary>
	/// Start needs a DrawnObject on the same GameObject, and the count is only rolled when the
	/// definition has something to create.
	/// </summary>
	void Start()
	{
		m_owner = GetComponent<DrawnObject>();
		m_behavior = m_owner.Definition.TapBehavior;
		if ( m_behavior.CreateOnTap != null )
			m_lootLeftToDrop = m_behavior.CreationCount_Range.Random();
		Tap();
	}
	
	/// <summary>
	/// Must run before the next Update for the owner to be killed after a successful tap.
	/// </summary>
	public void Init( bool killOwnerThisTap )
	{
		m_killOwnerThisTap = killOwnerThisTap;
	}
	
	void Tap()
	{
        // In a score-puzzle event area only the generator prefab responds; any other object
        // returns before success is set, so on a first tap the flag stays false and the component
        // stays attached.
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            if (m_owner.Definition.PrefabName != "ScorePuzzle_Generator")
            {
                return;
            }
        }
		// Set before the drops because DropLoot_NotInOrbs may clear it again.
		m_tapBehaviorSuccess = true;
		// The orb path has no failure case, while the separate-drop path fails when it finds no
		// free cell.
		if ( m_behavior.CreateOnTap != null )
			if (m_behavior.UseLootOrb)
			{
				DropLoot_UseLootOrbs();
			}
			else
			{
				DropLoot_NotInOrbs();
			}

		// play sound
		if( m_owner.OnTapAudioOverride != null )	// if we want to override the claim sound (i.e. TimedBonusObject)
			Singleton<AudioManager>.Instance.PlayAt( m_owner.OnTapAudioOverride, m_owner.transform.position, 1f );
		else if( m_behavior.AudioClip != null )
			Singleton<AudioManager>.Instance.PlayAt( m_behavior.AudioClip, m_owner.transform.position, 1f );	
		
		// spawn particles
		if( m_behavior.OnTapParticles != null )
			Globals.CreateFromPrefabAt( m_behavior.OnTapParticles, m_owner.transform.position );

		// Call method that can return bool
		if( m_behavior.Event_CustomTapFunction != null )
			m_behavior.Event_CustomTapFunction.Invoke( this, new object[]{} );

		if( m_tapBehaviorSuccess )	// may be false if, for example, spacedout
		{
			// Goals hear about the activation only after a tap that placed its loot.
			GoalManager.ObjectActivated( m_owner );
			if( m_owner.m_tapsLeft > 0 )	// unwinding *things that die*.   Do not fire for the final tap.
			{	ObjectAnim.PlayTapBehaviorJitter( m_owner );	}
			if( m_owner.m_tapVisualizer )
				m_owner.m_tapVisualizer.TapAmountChanged();
            // Use analytics are sent only for items that are not Common, with the level id, the
            // definition, the object id and whether the tap was in a home area.
            if (m_owner.Definition.Rarity.Rareness != RarityID.Common)
            {
                GGAnalyticsHelper.SendUseEvent(Game.Instance.CurrentLevel.ID, m_owner.Definition, (long)m_owner.GUID, Game.InAHomeArea);
            }
		}
	}
	
	// Loot orbs hold all loot created at once, then drop an orb per Inspectors LootOrbCapacity
	void DropLoot_UseLootOrbs()
	{
		// Keeps the last orb created so that all bonus loot below goes into that one orb.
		DrawnObject last = null;
		while( m_lootLeftToDrop > 0 )
		{
			// How many can we fit into the LootOrb?
			int count = m_lootOrbCapacity.Random();
			// For example, with 7 left and rolls of 4 then 5, the first orb holds 4 and the second
			// is capped to the remaining 3, after which the loop ends.
			if( count > m_lootLeftToDrop )
				count = m_lootLeftToDrop;
			
			// Create the orbs
			if( (m_owner.CustomLootBundle != null) && (m_owner.CustomLootBundle.HasLoot) )
			{
				// A custom bundle that has loot goes whole into a single orb, and zeroing the
				// count ends the loop after this orb.
				last = LootOrb.Create( m_owner.CustomLootBundle );
				m_lootLeftToDrop = 0;
			}
			else
			{
				last = LootOrb.Create( m_behavior.CreateOnTap, count );
			}
			// Each orb starts at the owner's root position and is marked immune to death on
			// creation before it swoops to a free meta cell.
			last.SetRootPosition( m_owner.X, m_owner.Y, m_owner.Z );
			last.MakeImmuneToDeathOnCreation = true;
			Globals.SwoopDropToFreeMetaCell( last );
			
			m_lootLeftToDrop -= count;
		}
		
		// Inject additional loot...
		if( m_behavior.BonusLoot != null  &&  last != null )
		{
			if( !last.HasCustomLoot )
				GuiManager.ErrorMessage( "Expected loot orb to have custom loot bundle, but it didn't." );
			else
				last.CustomLootBundle.AddLoot( m_behavior.BonusLoot, m_behavior.BonusLootCount_Range.Random() );
		}
		// The second bonus is added only when its chance roll passes, with its own count range.
		if ( m_behavior.BonusLoot_2 != null  &&  last != null  &&  Globals.Chance( m_behavior.BonusLoot_2_Chance ) )
		{
			if( !last.HasCustomLoot )
				GuiManager.ErrorMessage( "Expected loot orb to have custom loot bundle, but it didn't." );
			else
				last.CustomLootBundle.AddLoot( m_behavior.BonusLoot_2, m_behavior.BonusLoot_2_CountRange.Random() );
		}
		// A bonus list is added in one piece, with no count roll.
		if( m_behavior.BonusLootList != null && last != null)
		{
			if( !last.HasCustomLoot )
				GuiManager.ErrorMessage( "Expected loot orb to have custom loot bundle, but it didn't." );
			else
				last.CustomLootBundle.AddLoot( m_behavior.BonusLootList);
		}
		// Flashes once after all orbs are made, while the separate-drop path flashes once per
		// item.
		Flasher.FlashWhite(m_owner);
	}
	
	/// <summary>
	/// When the owner carries a bundle with loot, the count rolled in Start is replaced by the
	/// bundle's Count, so every item of the bundle is dropped.
	/// </summary>
	void VerifyDropCount()
	{
		if ( m_owner.CustomLootBundle != null && m_owner.CustomLootBundle.HasLoot )
			m_lootLeftToDrop = m_owner.CustomLootBundle.Count;
	}

	// Originally, this class dropped loot other ways.  This is bad because it bypasses the whole LootOrb animation flow.   
	// rather than purge it all, and fix everything, Iâ€™m putting it back.  
	// I checked the ingame audit by event id "tap unlocks resource" for a list of all dragons that call this.
	// Unwinding this code exposed some other parts of the system that werenâ€™t doing things the way they do them now.   
	// Which is fine.  Itâ€™ll be good to clean up. 
	// But the changes made at the end of last week were judged to destabilize core systems, so significant updates are on hold unless absolutely necessary.   
	// so this old logic has been put back in place
	void DropLoot_NotInOrbs()
	{
		// For example, a roll of 2 with a five-item bundle leads to five drops, one per loop pass.
		VerifyDropCount();
		while( m_lootLeftToDrop > 0 )
		{
			DrawnObject dropped;
			// Each pass takes one item from the owner's bundle while it still has loot, otherwise
			// from the definition's CreateOnTap; a null result is treated as no room.
			if( m_owner.CustomLootBundle != null && m_owner.CustomLootBundle.HasLoot )
				dropped = m_owner.CustomLootBundle.TryDrop_CheckFreeCells();
			else
				dropped = m_behavior.CreateOnTap.TryDrop_CheckFreeCells(m_owner);
			// Items dropped in earlier passes stay on the board, but the failure blocks all the
			// bonus loot below and stops Update from killing the owner.
			if( dropped == null )
			{
				m_tapBehaviorSuccess = false;
				m_owner.Deselect();	// Must be deselected, or it calls tap again on deselect.

				RefundATap();
				break;
			}

			Flasher.FlashWhite( m_owner );

			PositionTapSpawn( dropped );
			m_lootLeftToDrop -= 1;
		}
	
		// Bonus items are created at the owner's 2D position and swoop to free cells, with none of
		// the free-cell checks used above.
		if( m_tapBehaviorSuccess && m_behavior.BonusLoot != null )
		{
			int c = m_behavior.BonusLootCount_Range.Random();
			for( int q=0; q < c; q++ )
				DrawnObject.CreateAtPointAndSwoopToFreeCell( m_behavior.BonusLoot.DropPrefab(), m_owner.Position2D );
		}
		if( m_tapBehaviorSuccess && m_behavior.BonusLoot_2 != null && Globals.Chance( m_behavior.BonusLoot_2_Chance ) )
		{
			int c = m_behavior.BonusLoot_2_CountRange.Random();
			for( int q=0; q < c; q++ )
				DrawnObject.CreateAtPointAndSwoopToFreeCell( m_behavior.BonusLoot_2.DropPrefab(), m_owner.Position2D );
		}
		if ( m_tapBehaviorSuccess && m_behavior.BonusLootList != null )
		{
			// Each entry of the list creates its ItemID prefab Count times.
			foreach ( var pair in m_behavior.BonusLootList.Items )
			{
				for( int q=0; q < pair.Count; q++ )
					DrawnObject.CreateAtPointAndSwoopToFreeCell( PrefabDB.GetPrefab( pair.ItemID ), m_owner.Position2D );
			}
		}
	}
	
	/// <summary>
	/// Places a spawned object at the owner's root or drawn X and Y, as its definition chooses, and
	/// then swoops it to a free meta cell.
	/// </summary>
	void PositionTapSpawn( DrawnObject objSpawnedFromTap )
	{
		if( objSpawnedFromTap.Definition.SpawnAtSpawnersRoot == true )
			objSpawnedFromTap.SetRootPosition(m_owner.X, m_owner.Y, m_owner.Z);
		else
			objSpawnedFromTap.SetRootPosition(m_owner.DrawnX, m_owner.DrawnY, m_owner.Z);

		Globals.SwoopDropToFreeMetaCell(objSpawnedFromTap);
	}
	
	/// <summary>
	/// Only objects with finite taps get the not-enough-space feedback and the refund. The refund
	/// raises the owner's tap counter by one and refreshes the tap visualizer and the shrink scale
	/// to match.
	/// </summary>
	void RefundATap()
	{
		if( m_owner.Definition.InfiniteTaps == false )
		{
			FloatingText.CreateInfoText(ScriptLocalization.Script.Info_NotEnoughSpace, InfoTextColorID.Red, m_owner);
		
			TomeTip.ShowGameTip(GameTipTypeID.Tip_LandFull);
		
			// Re-pay
			m_owner.m_tapsLeft++;
			if( m_owner.m_tapVisualizer != null )
				m_owner.m_tapVisualizer.TapAmountChanged();
			m_owner.RefreshShrinkScaleFromTapOrHarvest();
		}
	}
	
	/// <summary>
	/// Taps again through this same component, which only works while it is still attached, for
	/// example after a failed tap.
	/// </summary>
	public void Retapped()
	{
		Tap();
	}
	
	/// <summary>
	/// Update first runs after Start's tap. A successful tap can set the owner dying with reason
	/// Tapped, and then only this component is removed, not its GameObject.
	/// </summary>
	void Update()
	{
		if( m_tapBehaviorSuccess == false )
			return;

		if( m_killOwnerThisTap == true  &&  m_dyingSet == false )
		{
			m_dyingSet = m_owner.TrySetToSetToDying( DeathReasonID.Tapped );
		}

		Destroy( this );
	}
	
	public void CustomCall_NeighborHealerActivate()
	{
		CustomCalls.NeighborHealerActivate_Tapped(m_owner);
	}

	/// <summary>
	/// Objects with no Home ignore the tap.
	/// </summary>
	public void CustomCall_MonsterHomeTapped()
	{
		if ( m_owner.Home == null )
			return;

		m_owner.Home.Tapped();
	}
	public void CustomCall_OnTapKalaShip()
	{
		var manager = Game.Instance.DailyQuestManager;
		manager.OnTap();
	}

	/// <summary>
	/// When emblem storage is full, only feedback is shown, plus the spend banner in a home area.
	/// Otherwise the owner is deselected and flown to the coin bar, whose arrival calls
	/// Component_MagicEmblem.Event_EmblemHitUI, and the floating text shows Strength cut to an int.
	/// </summary>
	public void CustomCall_EmblemTapped()
	{
		if( Currencies.IsFull( CurrencyID.Emblems ) )
		{
			FloatingText.CreateInfoText( ScriptLocalization.Script.Storage_CoinsFull, InfoTextColorID.Red, m_owner );
			
			if( Game.InAHomeArea )
				Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.Show();

			TomeTip.ShowGameTip(GameTipTypeID.Tip_CoinsFull);
		}
		else
		{
			var del = new Game.Delegate_VoidNoParams( GetComponent<Component_MagicEmblem>().Event_EmblemHitUI );
			m_owner.Deselect();	// well, at least one source said we'd be here from their harvest as well
			m_owner.TryFlyToUIAtScreenLocation( Singleton<InLevel_UIEventHandler>.Instance.Bar_Coins.m_iconSprite.gameObject, del );

			Flasher.FlashWhite( m_owner );
			FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength, CurrencyID.Emblems, m_owner.transform.position, m_owner.Definition.ItemLevel);
			
		}
	}
	
	/// <summary>
	/// Follows the emblem flow, but on arrival at the coin bar the lambda credits exactly one
	/// emblem as a collect earning.
	/// </summary>
	void AwardSingleCoin()
	{
		if( Currencies.IsFull( CurrencyID.Emblems ) )
		{
			FloatingText.CreateInfoText( ScriptLocalization.Script.Storage_CoinsFull, InfoTextColorID.Red, m_owner );
			
			if( Game.InAHomeArea )
				Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.Show();

			TomeTip.ShowGameTip(GameTipTypeID.Tip_CoinsFull);
		}
		else
		{
			Game.Delegate_VoidNoParams del = () => Currencies.Credit( CurrencyID.Emblems, 1, EnumEconEarnType.COLLECT );
			
			m_owner.Deselect();	// well, at least one source said we'd be here from their harvest as well
			m_owner.TryFlyToUIAtScreenLocation( Singleton<InLevel_UIEventHandler>.Instance.Bar_Coins.m_iconSprite.gameObject, del );

			Flasher.FlashWhite( m_owner );
			FloatingText.CreateCurrencyFloatingText("+" + 1, CurrencyID.Emblems, m_owner.transform.position, m_owner.Definition.ItemLevel);
			
		}
	}

	/// <summary>
	/// In a home area this is worth a single emblem through AwardSingleCoin; elsewhere the object
	/// flies to the event bar, and on arrival its Strength, cut to an int, goes to the event
	/// manager.
	/// </summary>
	public void CustomCall_EventCurrencyTapped()
	{
		if (Game.InAHomeArea)
		{
			AwardSingleCoin();
		}
		else {
            Game.Delegate_VoidNoParams del = () => Singleton<GGEventManager>.Instance.RecieveEventCurrency((int)m_owner.Strength);
			
			m_owner.Deselect();	// well, at least one source said we'd be here from their harvest as well
			m_owner.TryFlyToUIAtScreenLocation( Singleton<Component_NGUI_EventBar>.Instance.gameObject, del );

			Flasher.FlashWhite( m_owner );
			FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength, CurrencyID.Emblems, m_owner.transform.position, m_owner.Definition.ItemLevel);
		}
	}

	public void CustomCall_OnDailyChestPlinthTapped()
	{
		GGDailyChestsManager.TryClaimChest();
	}


	/// <summary>
	/// Follows the emblem flow for stone: full storage shows the build button's spend banner in any
	/// area, and a successful collect also shows the stone-collected tip.
	/// </summary>
	public void CustomCall_StoneTapped()
	{
		if( Currencies.IsFull( CurrencyID.Stone ) )
		{
			FloatingText.CreateInfoText( ScriptLocalization.Script.Storage_StoneFull, InfoTextColorID.Red, m_owner );
			Singleton<InLevel_UIEventHandler>.Instance.Obj_BuildButtonSpendBannerTransitioner.Show();
			TomeTip.ShowGameTip(GameTipTypeID.Tip_StoneFull);
		}
		else
		{
			var del = new Game.Delegate_VoidNoParams( GetComponent<Component_Stone>().Event_StoneHitUI );
			m_owner.Deselect();
			m_owner.TryFlyToUIAtScreenLocation( Singleton<InLevel_UIEventHandler>.Instance.Bar_Stone.m_iconSprite.gameObject, del );

			Flasher.FlashWhite( m_owner );
			FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength, CurrencyID.Stone, m_owner.transform.position, m_owner.Definition.ItemLevel);
			TomeTip.ShowGameTip(GameTipTypeID.Tip_StoneCollected);
		}
	}
	
	/// <summary>
	/// No storage check is made here, so premium currency flies to its bar every time and
	/// Component_PremiumCurrency handles the arrival.
	/// </summary>
	public void CustomCall_PremiumTapped()
	{
		var del = new Game.Delegate_VoidNoParams( GetComponent<Component_PremiumCurrency>().Event_PremiumCurrencyHitUI );
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation( Singleton<InLevel_UIEventHandler>.Instance.Bar_Premium.m_iconSprite.gameObject, del );

		Flasher.FlashWhite( m_owner );
		FloatingText.CreateCurrencyFloatingText("+" + (int)m_owner.Strength + "!", CurrencyID.Premium, m_owner.transform.position, m_owner.Definition.ItemLevel);
	}
	
	public void CustomCall_PointsTapped()
	{
		// The flying points land on the score target; the text shows Strength as written, while
		// the amount passed is cut to an int.
		var del = new Game.Delegate_VoidNoParams( GetComponent<Component_PointsObject>().Event_PointsHitUI );
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation( Singleton<InLevel_UIEventHandler>.Instance.ScorePointsFlyTarget.gameObject, del );

		Flasher.FlashWhite( m_owner );
		FloatingText.CreateBonusPointsText( "+" + m_owner.Strength, (int)m_owner.Strength, Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs[0], m_owner.transform.position,m_owner.Definition.ItemLevel);
	}
	
	public void CustomCall_EnergyTapped()
	{
		var del = new Game.Delegate_VoidNoParams( GetComponent<Component_Energy>().Event_EnergyHitUI );
		m_owner.Deselect();
		m_owner.TryFlyToUIAtScreenLocation( Singleton<InLevel_UIEventHandler>.Instance.Bar_Energy.m_iconSprite.gameObject, del );

		Flasher.FlashWhite( m_owner );
		FloatingText.CreateCurrencyFloatingText("+" + m_owner.Strength, CurrencyID.Energy, m_owner.transform.position, m_owner.Definition.ItemLevel);
	}

	public void CustomCall_TomeTipTapped()
	{ 	GetComponent<Component_TomeTipObj>().DrawnObjectTapped();		}

	public void CustomCall_FogAreaTapped_CloudDungeon()
	{
		Singleton<InLevel_UIEventHandler>.Instance.CloudDungeon_LockInfoPanel_Transitioner.Show();
	}

	public void CustomCall_KeyTapped_CloudDungeon()
	{
		GetComponent<Component_KeyIndicator>().ShowInfoPopup();
	}

	public void CustomCall_FogAreaTapped()
	{
		GetComponent<Component_FogArea>().Tapped();
	}

	
	// Gives a special reaction when the dragon is full.
	public void CustomCall_EggNestTapped()
	{
		// Passes the owner's remaining taps so the nest can react to how many are left.
		GetComponent<Component_Nest>().Tapped( m_owner.m_tapsLeft );
		Flasher.FlashWhite(m_owner);
	}

	/// <summary>
	/// The loot drops only when the owner's bundle has some, and then the starter pack flag is
	/// stored and its bundle timer started. In every case the owner is destroyed and the clicked
	/// event is sent.
	/// </summary>
	public void CustomCall_StarterPackGoldChestOpen()
	{
		Debug.Log("CustomCall_StarterPackGoldChestOpen---------------------------------------- 0001 ");

		if( m_owner.CustomLootBundle.HasLoot )
		{
			DropLoot_NotInOrbs();
            GGServices.GetDB().SetInt("starter_pack_bundle", 1);
            GGServices.GetBundleManager().StartBundleTimer("starter_pack_bundle", true);
		}

		m_owner.DestroyDrawnObject();

		GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "starterPackClicked", PremiumCurrencyPackDefinition.GetStarterPackDefinition(), "camp");
	}

	public void CustomCall_OnTapAlarmBonus()
	{
		Component_AlarmBonus alarmBonus = GetComponent<Component_AlarmBonus>();
		// Without an alarm bonus component the tap does nothing.
		if( alarmBonus != null)
		{
			// pass the clock + remaining time to the UI transitioner
			Singleton<InLevel_UIEventHandler>.Instance.ShowTimedBonusObjectOffer(
				alarmBonus.alarmClock, alarmBonus.GetTimeRemaining() );
		}
	}

	public void CustomCall_StarterPackDialogOpen()
	{
		// The starter pack uses a fixed bundle id and the shop's record of whether it was bought.
		OpenDialogForTimedBundleOrStarterPack( "starter_pack_bundle", ShopSaveManager.DidPurchaseStarterPack );
	}

	public void CustomCall_TimedBundleDialogOpen()
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CustomCall_BundlePurchaseDialogOpen : " 
		                     + m_owner.Definition.PrefabName + " -- " + m_owner.CustomLootBundle.HasLoot);

		// Timed bundles are looked up by the owner's prefab name in lower case, which is also the
		// key for their purchase check and timer.
		string bundleName = m_owner.Definition.PrefabName.ToLower();
		OpenDialogForTimedBundleOrStarterPack( bundleName, ShopSaveManager.HasPurchasedTimedBundleChest(bundleName) );
	}

	/// <summary>
	/// There are three outcomes. If the bundle is not bought and its timer is live, the bundle
	/// dialog opens. If it is not bought and the timer is missing or expired, the owner's loot is
	/// replaced by the dragon items of the expired bundle and dropped as an orb. If it is bought,
	/// the bundle becomes loot, drops as an orb and its currencies are credited. Both drop outcomes
	/// destroy the owner.
	/// </summary>
	void OpenDialogForTimedBundleOrStarterPack( string bundleId, bool wasBundlePurchased )
	{
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> CustomCall_BundlePurchaseDialogOpen : "
							 + m_owner.Definition.PrefabName + " -- " + m_owner.CustomLootBundle.HasLoot);
        
        BundleData bundleData = GGServices.GetBundleManager().GetBundle(bundleId);
        
        if (wasBundlePurchased == false)    /* show store dialog only if bundle is not purchased */
        {
            TimerData timer = GGServices.GetTimerManager().GetTimer(bundleId);

            // A missing timer is handled like an expired one.
            if (timer != null &&  timer.Status != EnumTimerStatus.EXPIRED) /* if timer is not expired then display BundleDialog */
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowTimedBundle(bundleData);
            
				// The starter pack sends its own store funnel events, while other bundles send
				// only the timed bundle click.
				if (bundleId.Equals("starter_pack_bundle"))
				{
					GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "itemClicked", PremiumCurrencyPackDefinition.GetStarterPackDefinition(), "camp");
					GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "storeOpen", PremiumCurrencyPackDefinition.GetStarterPackDefinition(), "camp");
					GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "click", "starter_pack", timer.RemainingTime);
				}
				else
				{
					GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "click", bundleId, timer.RemainingTime);
				}
            }
            else  
            {
                /* If timer has expired show bundle as reward in verification dialog */
                m_owner.CustomLootBundle.Clear();

				// Only the DRAGON items of the expired bundle are added; all other item types are
				// skipped.
				BundleData bundle = GGServices.GetBundleManager().GetBundle("starter_pack_expired_bundle");
				if (bundle != null && bundle.BundleItems != null && bundle.BundleItems.Count > 0 )
				{
					for ( int i = 0; i < bundle.BundleItems.Count; i ++)
					{
						if(bundle.BundleItems[i].Type == BundleItemType.DRAGON)
							m_owner.CustomLootBundle.AddLoot(PrefabDB.GetPrefab(bundle.BundleItems[i].BundleItemID));
					}
				}

				// The count is read from the rebuilt bundle, so the orb drop puts the whole bundle
				// into a single orb.
				VerifyDropCount();
                DropLoot_UseLootOrbs();
                m_owner.DestroyDrawnObject();
            }      
        }
        else                                /* if bundle is purchased then show results with reward bundle animations*/
        {
            // The owner's loot bundle is built from the bought bundle's data before it is counted
            // and dropped.
            GGServices.GetBundleManager().CreateLootContentsFromBundle(bundleData, m_owner);
			VerifyDropCount();
            DropLoot_UseLootOrbs();
            if (bundleData != null && bundleData.BundleItems != null && bundleData.BundleItems.Count > 0)
            {
                for (int i = 0; i < bundleData.BundleItems.Count; i++)
                {
                    // Coin, stone and gem items are credited straight to their currencies, with
                    // Amount cut to an int, instead of being dropped.
                    if (bundleData.BundleItems[i].Type == BundleItemType.COIN)
                        Currencies.Credit(CurrencyID.Emblems, (int)bundleData.BundleItems[i].Amount);
                    if (bundleData.BundleItems[i].Type == BundleItemType.STONE)
                        Currencies.Credit(CurrencyID.Stone, (int)bundleData.BundleItems[i].Amount);
                    if (bundleData.BundleItems[i].Type == BundleItemType.GEM)
                        Currencies.Credit(CurrencyID.Premium, (int)bundleData.BundleItems[i].Amount);
                }
            }
            m_owner.DestroyDrawnObject();
        }   
	}
	
	//------------------- go and slay --------------------
	
	/// <summary>
	/// For both 'Check Inventory' Scroll and 'Scroll of Permission'
	/// </summary>
	public void CustomCall_ProgressionDupeDialogOpen()
	{
		Singleton<GGProgressionDupeController>.Instance.CustomCall_ProgressionDupeDialogOpen( m_owner );
	}
	
	/// <summary>
	/// For both 'Check Inventory' Scroll and 'Scroll of Permission'
	/// </summary>
	public void CustomCall_ProgressionDupePurchasedTap()
	{
		Singleton<GGProgressionDupeController>.Instance.CustomCall_ProgressionDupePurchasedTap( m_owner );
	}

    /// <summary>
    /// With the play area free and no booster selected, the owner's bundle is replaced by the
    /// generator bundle, dropped, and the generator sound plays; if a booster is selected, it is
    /// only deselected. With the area not free, only a selected bomb booster reacts to the tap.
    /// </summary>
    public void CustomCall_ScorePuzzle_Generator()
    {
        if (Singleton<GGScorePuzzleLevelController>.Instance.IsPlayAreaFree())
        {
            if (!Singleton<GGBoostersController>.Instance.IsAnyBoosterSelected())
            {
                m_owner.CustomLootBundle = GGCompetitionDefinitionUtils.GetGeneratorLootBundle();
				DropLoot_ScorePuzzleGenerator();
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_TapGenerator, 1);
                return;
            }
            else
            {
				Singleton<GGBoostersController>.Instance.DeselectBooster();
            }
        }
        else 
        {
            if (Singleton<GGBoostersController>.Instance.IsBombSelected())
            {
                Singleton<GGBoostersController>.Instance.ProcessBoosterBombTap();
            }
        }
    }

	/// <summary>
	/// Unlike DropLoot_NotInOrbs, this has no free-cell check or failure handling: each counted
	/// item is dropped and positioned from the owner's bundle.
	/// </summary>
	void DropLoot_ScorePuzzleGenerator()
	{
		VerifyDropCount();
		
		while( m_lootLeftToDrop > 0 )
		{
			DrawnObject dropped;
			dropped = m_owner.CustomLootBundle.DropPrefabLoot();
			
			Flasher.FlashWhite( m_owner );

			PositionTapSpawn( dropped );
			m_lootLeftToDrop -= 1;
		}
	}

	public void CustomCall_TapMonument()
	{
		// Needs a DragoniaMonument on the same GameObject.
		this.gameObject.GetComponent<DragoniaMonument>().Tapped();
	}
}
