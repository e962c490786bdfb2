using System.Collections.Generic;
using System;
using BrataRen.MergeDragons;
using SimpleJSON;
using UnityEngine;
using BrataRen;
using System.Linq;
using MiniJSON;

//===============================================
public class TomeTip
{
	/// <summary>
	/// Tips keyed by their "Dialog ID" column. Code-triggered tips share that key with their
	/// GameTipTypeID name, so ShowGameTip(enum) can look them up with ToString().
	/// </summary>
	public static UberDictionary<string, TomeTip> Tips = new UberDictionary<string, TomeTip>("Tips", "TomeTip.cs");
	/// <summary>
	/// IDs of tips finished at least once. This is the list that gets saved, and it drives the
	/// OnlyOnce rule in Show.
	/// </summary>
	public static List<string> TipsShownBefore = new List<string>();


	const string k_DataResourceFileName = "_Data_Dialogs";
    const string k_TabName = "Dialogs";

	//===============================================
    #region DATA LOADING
    //===============================================

    private static ExcelTextDatabase dbForLoad = null;

    private static int s_currentLoadRow = 0;

    /// <summary>
    /// Rows are read in batches so a large sheet spreads its loading cost across frames instead of
    /// stalling one.
    /// </summary>
    const int k_rowsToLoadPerFrame = 20;
	
	//===============================================
	public static void LoadTips( ref DataLoadStateID loadState, ref float scriptLoadPercent)
	{
		if(dbForLoad == null)
            dbForLoad = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);

		// Preset so that a call after the last row reports AllDataLoaded straight away.
		loadState = DataLoadStateID.AllDataLoaded;
		for(int i=0;i<k_rowsToLoadPerFrame;++i)
        {
      		loadState = LoadRow(s_currentLoadRow);
      		if( loadState == DataLoadStateID.AllDataLoaded )
      		{
      			break;
      		}
		}

		// Progress in 0..1, e.g. 40 of 200 rows read gives 0.2. With an empty sheet this is 0/0,
		// which is NaN in float.
		scriptLoadPercent = (float)s_currentLoadRow/(float)dbForLoad.Rows.Count;
   	}


   	//===============================================
   	public static void CleanUpAfterLoad()
   	{
		dbForLoad = null;
   	}


    //===============================================
    public static DataLoadStateID LoadRow(int index)
    {
        if( index < dbForLoad.Rows.Count )
        {
            ExcelRow curRow = dbForLoad.Rows[index];
            // The cursor moves on even for skipped rows, so a row without body text is never read
            // twice.
            s_currentLoadRow++;
			// Rows with no body text are spacers and add neither a tip nor a page.
			if( curRow["Key - Body"].String() != string.Empty )
				LoadRow( curRow );
    	    	return DataLoadStateID.MoreDataToLoad;
        }
        return DataLoadStateID.AllDataLoaded;
    }

    //===============================================
    public static void LoadRow(ExcelRow row)
	{
		string ID = (string)row["Dialog ID"];
		string speakerPrefab = (string)row["Speaker Prefab"];
		string focalObjectPrefab = (string)row["Focal Object Prefab"];
		string locKey_head = (string)row["Key - Header"];
		string locKey_text = (string)row["Key - Body"];
		bool autoWin = (bool)row["Auto Win?"];
		bool onlyOnce = (bool)row["Once Only?"];
		bool lockInput = (bool)row["Lock Input?"];
		bool deleteOnDone = (bool)row["Delete on Done?"];
		bool forceEvenIfTutorialIsOff = (bool)row["Force?"];
		HelpArrowTypeID arrowID = HelpArrowTypeID.None;
		if( row["Arrow ID"].HasValue )
			arrowID = Globals.GetEnumValue<HelpArrowTypeID>( (string)row["Arrow ID"] );

		GameTipTypeID tipID = GameTipTypeID.NONE;
		// Only code-triggered rows need their ID to parse as a GameTipTypeID.
		if( (bool)row["Code-Triggered"] == true )
			tipID = Globals.GetEnumValue<GameTipTypeID>(ID);

		//----
		if( ID != string.Empty ) //This is indeed a regular row, not a sub-tip, and should begin a new dialog
		{
			//Make new dialog!!!
			TomeTip newTip = new TomeTip( ID, speakerPrefab, focalObjectPrefab, arrowID, locKey_head, locKey_text, autoWin, onlyOnce, lockInput, deleteOnDone, forceEvenIfTutorialIsOff );
			Tips.Add(ID, newTip);
			s_lastTipCreated = newTip;
		}
		else //This row continues the last dialog - a sub step
			s_lastTipCreated.AddStep( speakerPrefab, focalObjectPrefab, arrowID, locKey_head, locKey_text );

	}

	//===============================================
	public static SaveData_Tutorial GetSaveDataObject()
	{
		SaveData_Tutorial data = new SaveData_Tutorial();

		// This hands over the live list, so later changes to TipsShownBefore also show up in this
		// save object.
		data.m_tipsShownBefore = TipsShownBefore;		

		return data;
	}

	//===============================================
	public static void InitFromSaveData(SaveData_Tutorial data)
	{
		// From here on the saved list is the one in use. IDs that no longer exist in Tips are kept
		// in it but not applied below.
		TipsShownBefore = data.m_tipsShownBefore;

		//Wire up any icons that we have cleared
		foreach( string tipID in TipsShownBefore )
		{
			if(Tips.ContainsKey(tipID))
				Tips[tipID].EverViewed = true;
		}
	}

    //===============================================
    #endregion
    //===============================================

	public TomeTip( 
		string tomeID,
		string speakerPrefab, 
		string focalObjectPrefab,
		HelpArrowTypeID arrowID,
		string locKeyHeader,
		string locKeytext,
		bool autoWin,
		bool onlyOnce,
		bool lockInput,
		bool deleteOnDone,
		bool force)
	{
		m_locKey_header = locKeyHeader;
		ID = tomeID;
		// Page numbers start at 1. The navigation code depends on that when it indexes Steps.
		NumSteps = 1;
		AutoWin = autoWin;
		OnlyOnce = onlyOnce;
		LockInput = lockInput;
		DeleteOnDone = deleteOnDone;
		ForceEvenIfTutorialIsOff = force;
		CurrentStep = new TomeTipStep( speakerPrefab, focalObjectPrefab, arrowID, locKeyHeader, locKeytext, NumSteps );
	}

	//===============================================
    public bool HasMultiplePages
	{
		// Steps stays null until a second page is added. A single-page tip only uses CurrentStep.
		get{ return Steps != null; }
	}

    //===============================================
	public int NumPages
	{
		get
		{ 
			if( HasMultiplePages )
				return Steps.Count;
			return 1;
		}
	}

    //===============================================
	public bool OnLastPage
	{
		// True for single-page tips, whose only step is page 1.
		get{ return CurrentStep.PageNumber == NumPages; }
	}


    //===============================================
	//Should probably only do this with super big resets like:
	//SAVE UPDATES!
	//Converting user ID
	//Hard resets for whatever reason
	public static void ResetAllProgress()
	{
		// EverViewed flags are set separately, so both must be cleared for a tip to count as
		// unseen again.
		TomeTip.TipsShownBefore.Clear();

		//Now go clear out anything from the lists
		foreach(TomeTip t in Tips.Values)
			t.ClearProgress();
	}


	//===============================================
	public static bool AnyTutorialShowing()
	{
		return Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing;
	}

	//===============================================
	void ClearProgress()
	{
		EverViewed = false;
	}
		

	//===============================================
	public void AddStep(string speakerPrefab, string focalObjectPrefab, HelpArrowTypeID arrowID, string locKeyHeader, string locKeyText )
	{
		if( Steps == null ) //make new list!
		{
			// The list is created on the second page and starts with the first step, so Steps[0]
			// is page 1 and Steps[n-1] is page n.
			Steps = new List<TomeTipStep>();
			Steps.Add(CurrentStep);
		}

		NumSteps++;

		//And add the new step to the list
		TomeTipStep newStep = new TomeTipStep( speakerPrefab, focalObjectPrefab, arrowID, locKeyHeader, locKeyText, NumSteps );
		Steps.Add(newStep);
	}

	//===============================================
	public static bool ShowDialog( string id )
	{
		//Shortcut for code-triggering this
		if( !Tips.ContainsKey(id) )
			return false;
		
		TomeTip curTip = Tips[id];

		// Unknown IDs return false here without logging, unlike the enum overload below.
		if( !Game.TutorialOn && !curTip.ForceEvenIfTutorialIsOff )
			return false;
		
		return curTip.Show();
	}
    
	//===============================================
	public static bool ShowGameTip(string tipID)
	{
		return ShowDialog(tipID);
	}

	//===============================================
	public static bool ShowGameTip(GameTipTypeID tipID)
	{
		if( !Tips.ContainsKey( tipID.ToString() ) )
		{
			GuiManager.ErrorMessage("Trying to show gameTip that isn't in the Tips Dictionary: "+ tipID);
			return false;
		}

		TomeTip curTip = Tips[ tipID.ToString() ];

		if( !Game.TutorialOn && !curTip.ForceEvenIfTutorialIsOff )
			return false;
		
		//Pass the word off so that it shows the tip
		return Tips[ tipID.ToString() ].Show();
	}

	//===============================================
	/// This is where the tip window will actually be called
	/// Open it, fill out the text fields with whatever page you're on
	/// Returns whether we were able to show this tip
	public bool Show()
	{
		return Show(null, false);
	}

	//===============================================
	public bool Show(Component_TomeTipObj tomeTipObjectComponent, bool tipRequestedManuallyByPlayer= false)
	{
		if( !Game.TutorialOn && !tipRequestedManuallyByPlayer && !ForceEvenIfTutorialIsOff)
			return false;

		// A DEBUG flag can let OnlyOnce tips repeat.
		if( OnlyOnce && TipsShownBefore.Contains(ID) && !DEBUG.Tips_AllowRepeats)
			return false;
		
		//Failsafe: If we're already showing a Tome Tip, don't let anything else pop up, because it can get all out of whack
		if( Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing )
			return false;

		// Remembered so Advance can notify this component when the last page is done. It is null
		// when the tip was opened from code.
		s_mostRecentTomeTipObjectComponent = tomeTipObjectComponent;
		DialogComplete = false;

		//Set current step to be the first page of tip we have, initially:
		if( HasMultiplePages )
			CurrentStep = Steps[0];

		// The window is only opened in these game modes. In any other mode the method still plays
		// the sound, sends analytics and returns true.
		if( Game.InLevelOrHome )
		{
			Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.SetData(this);

			Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.m_transitioner.Show();
		}
		else if( Game.InWorld )
		{
			Singleton<WorldMap_UIEventHandler>.Instance.TomeTipWindowComponent.SetData(this);

			Singleton<WorldMap_UIEventHandler>.Instance.TomeTipWindowComponent.m_transitioner.Show();
		}

		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_OpenTomeTip );


		// Reports page 1 when the tip opens. Advance and GoBackOnePage report every later page.
		GGAnalyticsHelper.SendTutorialEvent( Game.Instance.CurrentLevel.ID, ID, CurrentStep.PageNumber );

		return true;
	}

	//===============================================
	public void Advance()
	{
		// On the last page, Advance finishes the tip instead of turning the page.
		if( OnLastPage )
		{
			DialogComplete = true;

			EverViewed = true;

			if(Game.Instance.CurrentLevel != null)
				Game.Instance.CurrentLevel.TomeTipFinishedShowing();

			// Saving happens before the listeners are notified, so they already see the tip marked
			// as shown.
			SaveCompletedState();

			//Let any listeners(like GameTipObject) know that you're finished!
			if( s_mostRecentTomeTipObjectComponent != null )
			{
				s_mostRecentTomeTipObjectComponent.UpdateQuestionMarkAndEffectsState();
				s_mostRecentTomeTipObjectComponent.CompletedTheTip();
			}

			if( AutoWin )
				Game.Instance.CurrentLevel.SetState(LevelStateID.Complete);
		}
		else
		{
			//GoToNextPage would be useful here:
			CurrentStep = Steps[CurrentStep.PageNumber];
			

			// An empty header on a page keeps the header from the page before.
			if( CurrentStep.m_locKey_header != string.Empty )
				m_locKey_header = CurrentStep.m_locKey_header;
		}


		// Also runs on completion, which resends the last page number.
		GGAnalyticsHelper.SendTutorialEvent( Game.Instance.CurrentLevel.ID, ID, CurrentStep.PageNumber );
		
		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random );
	}

	//===============================================
	internal void GoBackOnePage() {
		// Page 1 has nothing before it. This also covers single-page tips, whose Steps list is
		// null.
		if (CurrentStep.PageNumber <= 1) return;
		// Going from page 3 picks Steps[1], which is page 2.
		CurrentStep = Steps[CurrentStep.PageNumber - 2];
		if (CurrentStep.m_locKey_header != string.Empty)
			m_locKey_header = CurrentStep.m_locKey_header;
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
		GGAnalyticsHelper.SendTutorialEvent(Game.Instance.CurrentLevel.ID, ID, CurrentStep.PageNumber);
	}

	//===============================================
	void SaveCompletedState()
	{
		// The Contains check stops repeat views from sending TutorialStepComplete or adding the ID
		// twice.
		if( TipsShownBefore.Contains(ID) == false )
		{
			TipsShownBefore.Add(ID);
			Track.TutorialStepComplete(ID);
		}
	}

		
	//===============================================
	//called by a Level as soon as the dialog is off screen, to do anything level-related from that event
	public void TomeTipFinishedShowing()
	{
		// Only the first dreamflower arrow found is shown. The early return skips the
		// challenge-start check below.
		if( Game.InAwayLevel )
		{
			//TRACK LEVEL PLAY PROGRESSION
			if( Game.Instance.CurrentLevel.Data.LevelID == "Level_Grasslands_1" )
				if( GameTipTypeID.Tip_DoubleTap.ToString().Equals(ID) )
				{
					ShowDoubleTapArrowOnFlower();
					return;
				}

			//We've just finished an away level's intro tip, NOW we can start the level
			if(Game.InAChallengeArea && this.ID == Game.Instance.CurrentLevel.Data.LevelStartTipID )
				Singleton<InLevel_UIEventHandler>.Instance.Component_NGUI_ModalChallengeIntro.StartLevel();
		}
		
	}


	//===============================================
	void ShowDoubleTapArrowOnFlower() //Just made this separate for sanity
	{
		//Hard coding in special cases:
		MatchObjectDefinition dreamflower_2 = MatchObjectDefinition.Definitions["Dreamflower_2"];
		MatchObjectDefinition dreamflower_3 = MatchObjectDefinition.Definitions["Dreamflower_3"];

		bool arrowAdded = false;
		List<DrawnObject> doubleTapObjList = new List<DrawnObject>();

		if( DrawnObject.DrawnObjectLists.ContainsKey(dreamflower_2) )
			doubleTapObjList.AddRange(DrawnObject.DrawnObjectLists[dreamflower_2]);
		if( DrawnObject.DrawnObjectLists.ContainsKey(dreamflower_3) )
			doubleTapObjList.AddRange(DrawnObject.DrawnObjectLists[dreamflower_3]);

        // Stops at the first flower that accepts an arrow, so only one double-tap arrow is added.
        foreach( DrawnObject obj in doubleTapObjList )
		{
			arrowAdded = obj.TryAddDoubleTapArrow();

			if( arrowAdded ) //Go bye bye, cause we were successful!
			{
				return;
			}
		}
	}

	//===============================================
	//To call from code
	public static void CheckAndShowGoToWorldMapTutorial()
	{
		// Shows the world-map tip once DragLock has been seen and FirstUnfog has not. Both keys
		// must exist in Tips, or the indexer lookup fails.
		if( Game.InAHomeArea ) //Haven't been out to World yet!
		    if( Tips[ GameTipTypeID.Tip_FirstUnfog.ToString() ].EverViewed == false ) //Haven't been out yet!
		        if( Tips[ GameTipTypeID.Tip_ScreenDragLock.ToString() ].EverViewed == true ) //we've unlocked the first two levels
		        {
					//Disable the exit level arrow:
					BouncingArrow.Disable(HelpArrowTypeID.ExitLevel);

					//Show the dialog!
		            ShowGameTip( GameTipTypeID.Tip_FirstUnfog.ToString() );
		        }
	}

	//===============================================
	#region Member Data
	//===============================================
	public string ID = "UNSET";



	public int NumSteps = 1;

	public bool AutoWin= false;

	public bool OnlyOnce= false;

	public bool LockInput= false;

	public bool DeleteOnDone= false;

	public bool ForceEvenIfTutorialIsOff= false;

	public bool EverViewed = false; //Tracks whether we've seen the dialog for this tip ever



	public TomeTipStep CurrentStep;

	public List<TomeTipStep> Steps;
	
	public bool DialogComplete = false;



    //The Key for the Header of this tip that we're starting on
    public string m_locKey_header = string.Empty;
	
    public static Component_TomeTipObj s_mostRecentTomeTipObjectComponent = null;

	/// <summary>
	/// Only used while loading, as the tip that continuation rows are appended to.
	/// </summary>
	public static TomeTip s_lastTipCreated = null; //For adding to stuff sequentially
	//===============================================
	#endregion
	//===============================================
}
