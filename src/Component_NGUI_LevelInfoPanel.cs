/*
 * Fills a world-map info panel for one level or home area, and handles the panel's button clicks.
 * ShowForLevel stores the level ID, its map location and its LevelData in three fields, then calls
 * UpdateLevelInfo. UpdateLevelInfo turns the standard UI back on and runs the Set* methods, which
 * fill the name, rewards or best dragons, time or dragon power, the progress slot, score, victory
 * chest, play label and energy cost. ShowForLevel then shows the panel through the transitioner
 * and, for challenge levels, hides the standard UI and hands the data to one of two challenge
 * holders. The click handlers read the same stored fields, so they depend on ShowForLevel having
 * run first; each either opens a one-button modal or asks the world map to enter the level.
 */
using UnityEngine;
using System;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

public class Component_NGUI_LevelInfoPanel : MonoBehaviour
{
	#region UI Members

	public UILabel Label_LevelName;
	public UILabel Label_CampName;

	public UILabel Label_LevelLength;
	public GameObject[] EggIconObjects;
	public Component_NGUI_DrawnObjectIcon[] EggDrawnObjectIcons;
	public UILabel[] EggRarityLabels;
	public UILabel Label_NoIndigenousEggs;

	public UILabel Label_BestTime;
	public UILabel Label_HighScore;
	public UILabel Label_ItemsCollected;

	// Energy Button & Cost Label
	public UILabel Label_PlayButtonText;
	public UILabel Label_PlayButtonText_NoEnergyRing;

	public UILabel Label_Guaranteed;

	public GameObject Obj_LabelRewards;
	public GameObject Obj_LabelBestDragons;

	public GameObject DragonPowerIconObj;
	public GameObject ClockIconObj;
	public GameObject Slot3Container;
	public Component_NGUI_DrawnObjectIcon DrawnIcon3;
	public UISlider Slot3ProgressSlider;
	public UIWidget Slot3ProgressSliderWidget;

	// Energy Cost
	public GameObject EnergySpriteObj;
	public UILabel Label_EnergyCost;

	// UI Animation
	public Component_NGUI_UITransition Transitioner;
	public UIWidget CameraScreenOffsetWidthMarker;

	// Lock
	public GameObject RewardsLockIconObj;
	 	
	public Component_NGUI_DrawnObjectIcon	VictoryChestIcon;
	public UILabel 							VictoryChestDescription;
			
	#endregion



	#region Common UI

	// INFO PANEL UI
	public Transform[] StandardUI;


	#endregion


	#region Challenge Level UI

	public Component_NGUI_ChallengeUIHolder_v1 ChallengeLevelUI_v1;
	public Component_NGUI_ChallengeUIHolder_v2 ChallengeLevelUI_v2;

	#endregion





	// PRIVATE MEMBERS

	string 				m_currentLevelID;
	WorldMapLocation	m_currentLocation;
	LevelData			m_currentLevelData;


	// CONSTANT

	public static Color	Color_ProgressBarLightBlue	= new Color( 182f / 255f, 156f / 255f, 1f,	1f );
	public static Color	Color_ProgressBarDuskBlue	= new Color( 241f / 255f, 156f / 255f, 1f,	1f );




	// PUBLIC FUNCTIONS


	public bool IsShowingFor( string levelID )
	{
		// True only when the panel was last filled for this ID and the transitioner still reports
		// it as showing; a hidden panel that still holds the same ID returns false.
		return (levelID == m_currentLevelID) && Transitioner.IsShowing;
	}
	
	public void ShowForLevel( string levelID )
	{
		// The three fields are set before UpdateLevelInfo because every Set* method and click
		// handler reads them rather than taking parameters.
		m_currentLevelID 		= levelID;
		m_currentLocation 		= Singleton<WorldMapManager>.Instance.GetLocationForLevelID( levelID );
		m_currentLevelData 		= LevelDataManager.LevelData[ levelID ];


		// Order matters: UpdateLevelInfo re-enables StandardUI and writes the play label, and the
		// challenge setup that follows must run afterwards to hide that UI again and overwrite the
		// label text.
		UpdateLevelInfo();
		Transitioner.Show( false );

		SetUpForChallengeLevel( m_currentLevelData.IsChallenge );
	}




	private void SetUpForChallengeLevel( bool isChallengeLevel )
	{
		// The config flag picks which challenge holder is used. Both holders are switched off for
		// non-challenge levels, so a panel reused after a challenge level does not keep showing
		// challenge UI.
		bool v1 = !MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE;

		ChallengeLevelUI_v1.gameObject.SetActive( isChallengeLevel && v1 );
		ChallengeLevelUI_v2.gameObject.SetActive( isChallengeLevel && !v1 );


		if( isChallengeLevel )
		{
			foreach( Transform t in StandardUI )
				t.gameObject.SetActive( false );

			// Replaces the Continue or Play text that UpdateLevelInfo wrote into this label.
			Label_PlayButtonText.text = ScriptLocalization.Script.Challenge_PlayChallenge;

			if( v1 )
				ChallengeLevelUI_v1.Init( m_currentLevelData );
			else
				ChallengeLevelUI_v2.Init( m_currentLevelData );			
		}
	}



	private void UpdateLevelInfo()
	{
		foreach( Transform t in StandardUI )
			t.gameObject.SetActive( true );

		SetLevelName();
		SetEggIconsOrBestDragons();
		SetTimeOrDragonPower();
		SetLandHealedOrWinProgressToReward();
		SetHighScore();
		SetVictoryChests();

		// Only one of the two play labels is active; levels with an energy cost use the label next
		// to the energy ring.
		bool hasEnergyCost	 			= (m_currentLevelData.EnergyCost > 0);
		UILabel whichPlayButtonLabel 	= hasEnergyCost ? Label_PlayButtonText : Label_PlayButtonText_NoEnergyRing;
		
		Label_PlayButtonText.gameObject.SetActive( hasEnergyCost );
		Label_PlayButtonText_NoEnergyRing.gameObject.SetActive( !hasEnergyCost );
		
		// Resuming a saved run adds one energy per earlier exit without an ending. For example,
		// EnergyCost 5 with TimesExitedWithoutEnd 2 gives SetCost(7), which SetCost then clamps to
		// the cap. A free level stays free no matter how many times it was exited.
		if( Level.LevelSaveFileExists( m_currentLevelID ) )
		{
			whichPlayButtonLabel.text = ScriptLocalization.Script.Level_Continue;
			
			if( m_currentLevelData.EnergyCost > 0 )
				SetCost( m_currentLevelData.EnergyCost + m_currentLevelData.TimesExitedWithoutEnd );
			else
				SetCost( 0 );
		}
		else
		{
			// Both branches charge the plain base cost; only the button text differs between a
			// completed and a new level.
			if( m_currentLevelData.EverCompleted )
			{
				whichPlayButtonLabel.text = ScriptLocalization.Script.Level_PlayAgain;
				SetCost( m_currentLevelData.EnergyCost );
			}
			else
			{
				whichPlayButtonLabel.text = ScriptLocalization.Script.Level_Play;
				SetCost( m_currentLevelData.EnergyCost );
			}
		}
	}


	private void SetLevelName()
	{
		// The name stays empty when the location has no text toggler.
		string levelName 	= string.Empty;
		
		if( m_currentLocation.TextToggler_LevelName != null )
		   levelName = m_currentLocation.TextToggler_LevelName.GetText();

		// The two flags drive separate labels. The text goes to the camp label only for home
		// areas; every other case writes the level label.
		Label_LevelName.gameObject.SetActive( m_currentLevelData.IsALevel );
		Label_CampName.gameObject.SetActive( m_currentLevelData.IsAHomeArea );

		if( m_currentLevelData.IsAHomeArea )
		   Label_CampName.text 	= levelName;
		else
		   Label_LevelName.text = levelName;	
	}




	private void SetHighScore()
	{
		// A level that has never been completed shows " - ". A home area shows its running score,
		// or "0" when it has no HomeStats yet.
		if( m_currentLevelData.IsALevel )
		   Label_HighScore.text = ( !m_currentLevelData.EverCompleted ? " - " : Globals.FormatWithCommas( m_currentLevelData.HighScore ) );
        else
		   Label_HighScore.text = ( ( m_currentLevelData.HomeStats == null ) ? "0" : Globals.FormatWithCommas( m_currentLevelData.HomeStats.m_runningScore ) );
	}




	private void SetTimeOrDragonPower()
	{
		// The clock shows for anything that is not a home area. Label_BestTime is reused to show
		// dragon power for home areas.
		ClockIconObj.SetActive( !m_currentLevelData.IsAHomeArea );
		DragonPowerIconObj.SetActive( m_currentLevelData.IsAHomeArea );

		if( m_currentLevelData.IsAHomeArea )
			Label_BestTime.text = ( m_currentLevelData.HomeStats != null ) ? m_currentLevelData.HomeStats.m_dragonPower.ToString() : "0";
		else
			Label_BestTime.text = ( !m_currentLevelData.EverCompleted ? " - " : Timer.GetDisplayString( m_currentLevelData.BestTime, false ) );
	}




	private void SetCost( int cost )
	{
		// Positive costs are clamped to the energy currency cap: with a cap of 100, a cost of 130
		// shows 100. A cost of zero or less only hides the energy sprite and leaves the label's
		// old text in place.
		if( cost > 0 )
		{
			// make sure we are not above our cap
			int capCost = Currencies.CurrencyCaps[CurrencyID.Energy];
			if( cost > capCost )
				cost = capCost;

			EnergySpriteObj.SetActive( true );
			Label_EnergyCost.text = cost.ToString();
		}
		else {
			EnergySpriteObj.SetActive( false );
		}
	}




	/// <summary>
	/// Slot 3 shows land-healing progress for home areas and win progress toward a reward for
	/// levels. It is hidden when there are no HomeStats or no progress rewards.
	/// </summary>
	private void SetLandHealedOrWinProgressToReward()
	{
		if( m_currentLevelData.IsAHomeArea )
		{
			if( m_currentLevelData.HomeStats != null )
			{
				Slot3Container.SetActive( true );
				DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( "HomeInfo_HealLand" ), DrawnIcon3, false );
				Slot3ProgressSliderWidget.color	= Color_ProgressBarDuskBlue;
				
				// Progress is healed land divided by all land. With 3 healed and 5 unhealed, the
				// label reads "3 / 8" and the slider value is 0.375.
				int totalObstructions			= m_currentLevelData.HomeStats.m_healedLand + m_currentLevelData.HomeStats.m_unhealedLand; 
				float healProgress				= (float)m_currentLevelData.HomeStats.m_healedLand / (float)totalObstructions;
				
				Label_ItemsCollected.text 		= m_currentLevelData.HomeStats.m_healedLand + " / " + totalObstructions;
				Slot3ProgressSlider.value 		= healProgress;
				// Forces the slider to redraw right away with the new value.
				Slot3ProgressSlider.ForceUpdate();
			}
			else
				Slot3Container.SetActive( false );				
		}
		else
		{	
			if( m_currentLevelData.HasProgressRewards )
			{
				Slot3Container.SetActive( true );
				DrawnObject.CreateIcon_ForNGUI( m_currentLevelData.GetProgressRewardPrefab(), DrawnIcon3, false );
				Slot3ProgressSliderWidget.color	= Color_ProgressBarLightBlue;
				
				// Reads as "<progress> / <total wins needed> <localized Wins>".
				Label_ItemsCollected.text 		= m_currentLevelData.GetProgressToProgressReward().ToString() + " / " + m_currentLevelData.GetTotalWinsNeededForThisProgressReward().ToString() + " " + ScriptLocalization.Script.Level_Wins;
				Slot3ProgressSlider.value 		= m_currentLevelData.GetProgressPercentToProgressReward();
				Slot3ProgressSlider.ForceUpdate();
			}
			else
				Slot3Container.SetActive( false );
		}
	}
	/// <summary>
	/// The chest is hidden and the reward icons move to the upper layout unless retention chests
	/// are enabled, the entry is a normal level, rewards are unlocked and a free reward egg exists.
	/// </summary>
	private void SetVictoryChests() 
	{
		if( !MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED ||
			m_currentLevelData.IsALevel == false || 
			RewardsLocked() == true ||
			m_currentLevelData.FreeRewardEgg == null )
		{
			VictoryChestIcon.gameObject.SetActive( false );	
			SetIconPositions( true );
			return;
		}		

		SetIconPositions( false );
		VictoryChestIcon.gameObject.SetActive( true );

		// The current chest tier index picks a definition name from the level's
		// TimedChests_BasicSize list, and that name is then the key into the definitions.
		var tierMaterialName 				= m_currentLevelData.TimedChests_BasicSize[ VictoryChestManager.GetCurrentTierIndex() ];
		MatchObjectDefinition chestType 	= MatchObjectDefinition.Definitions[ tierMaterialName ];

		DrawnObject.CreateIcon_ForNGUI( chestType.Prefab, VictoryChestIcon, true, true, RenderQueueModifierID.FRONT );

		// When there is no free chest space, the icon's sprites are drawn at half alpha and the
		// caption reads "Full" instead of "Guaranteed".
		float alpha = !VictoryChestManager.IsThereFreeSpace() ? 0.5f : 1;

		if( VictoryChestManager.IsThereFreeSpace() )
			Label_Guaranteed.text = ScriptLocalization.Script.Chest_Guaranteed;
		else
			Label_Guaranteed.text = ScriptLocalization.Script.Chest_Full;

		SpriteRenderer[] sprites = VictoryChestIcon.GetComponentsInChildren<SpriteRenderer>();

		// Only the alpha is replaced; the RGB of each child sprite is kept.
		for( int i = 0; i < sprites.Length; ++i )
		{
			Color c = sprites[i].color;
			sprites[i].color = new Color( c.r, c.g, c.b, alpha );
		}

		// Two lines: the chest's headline text, then its unlock duration in seconds turned into a
		// TimeSpan and formatted with units.
		VictoryChestDescription.text 		= String.Format( "{0}\n{1}", chestType.InfoPanelHeadlineText, VictoryChestManager.FormatTimeSpanWithUnits( TimeSpan.FromSeconds( chestType.TimedUnlockSeconds ) ) );
	}

	/// <summary>
	/// The upper layout draws egg icons at scale 2 and anchors the rewards label at offsets 312 and
	/// 374. The lower layout, used when a victory chest is shown, draws them at scale 1 with
	/// offsets 171 and 233. Both anchors are set against the bottom anchor's target.
	/// </summary>
	private void SetIconPositions( bool isUpper )
	{
		foreach( GameObject o in EggIconObjects )
		{
			var iconComponent 	= o.GetComponent<Component_NGUI_DrawnObjectIcon>();
			iconComponent.m_scale = isUpper == true ? 2 : 1;
		}

		var labelRewardsRoot = Obj_LabelRewards.GetComponent<UIWidget>();
		if( isUpper == true  )
		{
			labelRewardsRoot.bottomAnchor.Set( labelRewardsRoot.bottomAnchor.target, 0, 312 );
			labelRewardsRoot.topAnchor.Set( labelRewardsRoot.bottomAnchor.target, 0, 374);
		}
		else
		{
			labelRewardsRoot.bottomAnchor.Set( labelRewardsRoot.bottomAnchor.target, 0, 171 );
			labelRewardsRoot.topAnchor.Set( labelRewardsRoot.bottomAnchor.target, 0, 233);
		}
	}

	private void SetEggIconsOrBestDragons()
	{
		// Only one of the two headers is active: Rewards for levels, Best Dragons for home areas.
		Obj_LabelRewards.SetActive( m_currentLevelData.IsALevel );
		Obj_LabelBestDragons.SetActive( m_currentLevelData.IsAHomeArea );
		
		// All three slots are cleared first so that icons from a previously shown level do not
		// linger; the fill methods below turn on only the slots they use.
		ClearEggIcon( 0 );
		ClearEggIcon( 1 );
		ClearEggIcon( 2 );
		
		if( m_currentLevelData.IsALevel ){
			SetEggIcons();
		}
		else {
			SetBestDragons();
		}
	}
	
	private void SetBestDragons()
	{
		RewardsLockIconObj.SetActive( false );
		
		
		// Best dragons fill the centre slot (1), then the left (0), then the right (2), stopping
		// at the first empty name. With only dragons 1 and 2 recorded, slots 1 and 0 show and slot
		// 2 stays cleared.
		bool noDragons = ( m_currentLevelData.HomeStats == null ) || (m_currentLevelData.HomeStats.m_bestDragon1 == string.Empty);
		Label_NoIndigenousEggs.gameObject.SetActive( noDragons );
		
		if( noDragons )
			return;
		
		SetEggIcon( MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon1],   1 );
		
		if( m_currentLevelData.HomeStats.m_bestDragon2 == string.Empty )
			return;
		
		SetEggIcon( MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon2],   0 );
		
		if( m_currentLevelData.HomeStats.m_bestDragon3 == string.Empty )
			return;
		
		SetEggIcon( MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon3],   2 );		
	}



	private void SetEggIcons()
	{
		// While rewards are locked, only the lock icon shows: the rewards header and the no-eggs
		// label are both hidden.
		if( RewardsLocked() )
		{
			RewardsLockIconObj.SetActive( true );
			Obj_LabelRewards.SetActive( false );
			Label_NoIndigenousEggs.gameObject.SetActive( false );
		}
		else
		{
			// The no-eggs label depends only on the free reward egg; the chance rewards can still
			// appear without it.
			Label_NoIndigenousEggs.gameObject.SetActive( m_currentLevelData.FreeRewardEgg == null );
			Obj_LabelRewards.SetActive( true );
			RewardsLockIconObj.SetActive( false );	        						
			if( m_currentLevelData.FreeRewardEgg != null )
				SetEggIcon( m_currentLevelData.FreeRewardEgg,   1 );			
			
			if( m_currentLevelData.FreeReward_Chance1 != null )
				SetEggIcon( m_currentLevelData.FreeReward_Chance1,   0 );
			
			// Slot 2 shows the rare egg only when retention chests are disabled; otherwise it
			// falls back to the second chance reward, if there is one.
			if( m_currentLevelData.RareRewardEgg != null && !MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED )
				SetEggIcon( m_currentLevelData.RareRewardEgg,       2 );				
			else if( m_currentLevelData.FreeReward_Chance2 != null )
				SetEggIcon( m_currentLevelData.FreeReward_Chance2, 2 );
		}
	}

	private	bool RewardsLocked()
	{
		return LevelDataManager.UnlockedRewardsYet() == false;
	}
	
	/// <summary>
	/// itemIndex indexes three parallel arrays (icon objects, drawn icons and rarity labels), so it
	/// must be 0, 1 or 2. This shows the slot, draws the prefab and colours the rarity label and
	/// its shadow.
	/// </summary>
	private void SetEggIcon( MatchObjectDefinition itemDef,    int itemIndex )
	{
		EggIconObjects[itemIndex].SetActive( true );
		EggRarityLabels[itemIndex].gameObject.SetActive( true );
		
		DrawnObject.CreateIcon_ForNGUI( itemDef.Prefab, EggDrawnObjectIcons[itemIndex], true ); 
		EggRarityLabels[itemIndex].text 	= itemDef.Rarity.Name;
		EggRarityLabels[itemIndex].color 	= itemDef.Rarity.TextColor;
		EggRarityLabels[itemIndex].effectColor = itemDef.Rarity.TextShadowColor;
	}
	
	private void ClearEggIcon( int eggIndex )
	{
		EggIconObjects[eggIndex].SetActive( false );
		EggRarityLabels[eggIndex].gameObject.SetActive( false );
	}


	public void PlayLevelButtonClicked()
	{
		// An empty ID is reported and ignored. Otherwise entering the level and charging energy
		// are handed to WorldMapManager together with the stored location and the transitioner.
		if( m_currentLevelID == string.Empty )
		{
			GuiManager.ErrorMessage( "Trying to enter level when LevelInfoPanel's current level ID is set to an empty string.");
			return;
		}
		    
		WorldMapManager.TryEnterLevelAndChargeProperEnergyCost( m_currentLevelID, true, Transitioner, m_currentLocation );
	}

	public void TimeDragonPowerClicked()
	{
		if( m_currentLevelData.IsAHomeArea )			
		{
			string body	= ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_None;

			if( m_currentLevelData.HomeStats != null )
			{
				string powerText	= Globals.FormatWithCommas( m_currentLevelData.HomeStats.m_dragonPower );

				// Joins TallyA and TallyB with a space, then replaces {DRAGONPOWER} with the
				// comma-formatted power.
				body				= ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_TallyA;
				body			   += " " + ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_TallyB;
				body				= body.Replace( "{DRAGONPOWER}", powerText );
			}

			GuiManager.ShowModal_1Button( ScriptLocalization.Script.TotalDragonPower,
			                              body,
			                              ScriptLocalization.Script.Button_Right,
			                              true,
			                              "LevelInfo_DragonPowerIcon",
			                              true );
		}
		else
		{
			string body = ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_None;

			if( m_currentLevelData.EverCompleted )
				body = ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_Tally + " [A804FF]" + Timer.GetDisplayString( m_currentLevelData.BestTime, false ) + "[-]!";

			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_Title,
			                              body,
			                              ScriptLocalization.Script.Button_Okay,
			                              true,
			                              "LevelInfo_Time",
			                              false );
		}
	}


	public void PointsClicked( )
	{
		if( m_currentLevelData.IsAHomeArea )			
		{
			string body	= ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_None;

			if( m_currentLevelData.HomeStats != null )
			{
				string pointsText = Globals.FormatWithCommas( m_currentLevelData.HomeStats.m_runningScore );

				body		= ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_Tally;
				body		= body.Replace( "{HIGHSCOREPOINTS}", pointsText );
			}

			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_Title,
				                          body,
				                          ScriptLocalization.Script.Button_Okay,
				                          true,
										  "TriPhase_6_Root",
				                          false );
		}
		else
		{
			string body	= ScriptLocalization.Script.Dialog_LevelInfo_Points_None;

			if( m_currentLevelData.EverCompleted )
			{
				string pointsText 	= Globals.FormatWithCommas( m_currentLevelData.HighScore );

				body				= ScriptLocalization.Script.Dialog_LevelInfo_Points_Tally;
				body				= body.Replace( "{HIGHSCOREPOINTS}", pointsText );
			}

			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Dialog_LevelInfo_Points_Title,
			                              body,
			                              ScriptLocalization.Script.Button_Okay,
			                              true,
			                              "TriPhase_6_Root",
			                              false );	
		}
	}


	public void RewardHealProgressClicked()
	{
		if( m_currentLevelData.IsAHomeArea )			
		{
			string body	= ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_None;

			if( m_currentLevelData.HomeStats != null )
			{
				string totalLandText 	= m_currentLevelData.HomeStats.m_healedLand.ToString();

				body				= ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_Tally;
				body				= body.Replace( "{TOTALHEALEDLAND}", totalLandText );
			}

			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_Title, 
				                          body,
				                          ScriptLocalization.Script.Button_Okay,
				                          true,
				                          "HomeInfo_HealLand",
				                          false );
		}
		else
		{
			// The singular text is used only when exactly one win is needed. Then {WINSNEEDED} and
			// {REWARDNAME} are filled in, and the reward prefab name serves both as the definition
			// key and as the modal's icon.
			int winsNeededForThisReward 	= m_currentLevelData.GetWinsNeededForNextReward();
			string rewardPrefabName 		= m_currentLevelData.GetProgressRewardPrefabName();
						
			string body;
			
			if( winsNeededForThisReward ==  1 ) // singular!
				body 	= ScriptLocalization.Script.Dialog_MultiWinReward_Body_Singular;
			else				
				body 	= ScriptLocalization.Script.Dialog_MultiWinReward_Body_Plural;
			
			body 		= body.Replace( "{WINSNEEDED}", winsNeededForThisReward.ToString() );
			body 		= body.Replace( "{REWARDNAME}",	MatchObjectDefinition.Definitions[rewardPrefabName].Name );

			GuiManager.ShowModal_1Button( ScriptLocalization.Script.Dialog_MultiWinReward_Progress, 
					                      body, 
					                      ScriptLocalization.Script.Button_Sweet, 
					                      true, 
					                      rewardPrefabName, 
					                      true );
			
		}
	}
	
	
	
	
	/// <summary>
	/// The three reward buttons map to slots 0, 1 and 2 in that order; a slot without a drawn
	/// object goes to the null check below.
	/// </summary>
	public void Reward1Clicked()
	{
		ShowItemInfoForClickedRewardOrDragon( EggDrawnObjectIcons[0].DrawnObj );
	}
	
	public void Reward2Clicked()
	{
		ShowItemInfoForClickedRewardOrDragon( EggDrawnObjectIcons[1].DrawnObj );
	}
	
	public void Reward3Clicked()
	{
		ShowItemInfoForClickedRewardOrDragon( EggDrawnObjectIcons[2].DrawnObj );
	}	
	
	
	public void ShowItemInfoForClickedRewardOrDragon( DrawnObject drawnObj )
	{
		if( drawnObj == null )
		{
			GuiManager.ErrorMessage( "Trying to show info for a null DrawnObject in the Reward Items / Best Dragons array." );
			return;
		}
		
		// An item counts as rare when its rareness ranks above Common, and that flag is passed as
		// the modal's last argument.
		bool isRare			= ( drawnObj.Definition.Rarity.Rareness > RarityID.Common );

		GuiManager.ShowModal_1Button(	drawnObj.Definition.Name,
		                             	drawnObj.Definition.DescriptionShort_Base,
		                             	ScriptLocalization.Script.Button_Okay,
		                             	true,
		                             	drawnObj.Definition.PrefabName,
		                            	isRare );
	}
}
