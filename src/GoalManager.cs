/*
 * Loads goal definitions from the "_Data_Goals" resource into a static list, turns gameplay events
 * into progress on the current level's goals, and fills the in-level goal buttons and info panel.
 * Most event entry points check ProgressAllowed, then walk the current level's star goals (fog
 * goals for dragon power). They skip complete goals and goals of other types, and either add one
 * via SatisfyOnce or set an absolute count via SetSatisfactionCount. The shared state is AllGoals
 * and the layered lock counter. The UI methods index the InLevel_UIEventHandler arrays with the
 * same slot index as ActiveStarGoals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;           // for Lists

using I2.Loc;


/// <summary>
/// Every member is static, so callers use the class name and no instance state is involved.
/// </summary>
public class GoalManager : Singleton<GoalManager> {
	
	// public class members
	public static readonly List <Goal> AllGoals = new List<Goal>();

	/// <summary>
	/// Null while no level is loaded. ProgressAllowed folds this check in, so methods that test
	/// ProgressAllowed first never iterate a null StarGoals.
	/// </summary>
	public static IEnumerable <Goal> StarGoals {
		get {
			if (Game.Instance.CurrentLevel!=null) {
				return Game.Instance.CurrentLevel.Data.ActiveStarGoals;
			}
			return null;
		}
	}

	/// <summary>
	/// Goes null at the same moment as StarGoals, so the StarGoals test inside ProgressAllowed also
	/// covers callers of this property.
	/// </summary>
	public static IEnumerable <Goal> FogGoals {
		get {
			if (Game.Instance.CurrentLevel!=null) {
				return Game.Instance.CurrentLevel.FogGoals.Values;
			}
			return null;
		}
	}

	// If less than zero, disable.  If above zero, enable.  Not allowed to be above Zero if StarGoals isn't set up
	// (i.e.).  This is designed for the Objective Builder to prevent score and goal progress from changing things later
	// on.
	private static int s_progressAllowedLock = 0;
	/// <summary>
	/// The counter starts at 0, so progress is allowed by default. Two disables followed by one
	/// enable leave it at -1, which is still blocked. A second enable brings it back to 0 and
	/// unblocks progress.
	/// </summary>
	public static bool ProgressAllowed {
		get {
			return s_progressAllowedLock>=0 && (StarGoals!=null);
		}
	}


	// these constants define the Sheets in the data file
	private const string k_DataResourceFileName = "_Data_Goals";
	
	private const string k_GoalsDataTabName			= "Goals";
	
	private const int k_NONE = -1;
	
	// static interface --------------------------
	
	public static void LoadGoals() {
		AllGoals.Clear(); // a reload (Game.ReloadFromSave) makes every goal anew for the new level data
		LoadSheet(k_GoalsDataTabName);
	}

	
	// load data to setup one level's objectives ---
	private static void LoadSheet(string sheetName) {
		// create data access object for the level file
		ExcelTextDatabase sheetAccess = new ExcelTextDatabase(k_DataResourceFileName, sheetName);

		// loop through the rows, only interested in rows who have a
		// matching value in the 'level ID column'
		foreach (ExcelRow thisRow in sheetAccess.Rows) {
			// skip rows that don't have a LevelID
			if (thisRow["Level ID"].String() == string.Empty) { continue;}

			// read data and create object
			LoadRowData(thisRow);
		}
	}
	
	/// <summary>
	/// Required columns are cast directly. Chain, Fog Group and Object Target Category stay NONE
	/// when their cells are empty.
	/// </summary>
	protected static void LoadRowData(ExcelRow row) {
		// load data from row
		string levelID = (string)row["Level ID"];
		string goalID = (string)row["Goal ID"];
		string textKey = (string)row["Key - Text"];
		string helpTextKey = (string)row["Key - Help"];
		string prefabName = (string)row["Object Target Prefab Name"];
		string iconPrefabName = (string)row["Icon Prefab"];
		int count = (int)row["Count"];
		int skipCost = (int)row["Skip Cost"];
		
		GoalTypeID goalType = Globals.GetEnumValue<GoalTypeID>((string)row["Objective Type"]);
		
		GoalChainID goalChainID = GoalChainID.NONE;
		if (row["Chain"].HasValue) goalChainID = Globals.GetEnumValue<GoalChainID>((string)row["Chain"]);

		FogGroupID fogGroupID = FogGroupID.NONE;
		if (row["Fog Group"].HasValue) fogGroupID = Globals.GetEnumValue<FogGroupID>((string)row["Fog Group"]);

		CategoryID targetCategory = CategoryID.NONE;
		if (row["Object Target Category"].HasValue) targetCategory = Globals.GetEnumValue<CategoryID>((string)row["Object Target Category"]);
		
		// verify level
		if(!Level.Exists(levelID)) {
			// Rows naming an unknown level stop here, so no Goal is added to AllGoals for them.
			GuiManager.ErrorMessage("Trying to load goal for level that doesn't exist: " + levelID);
			return;
		}

		// The sheet's star index is 1-based and -1 means no override, so a cell value of 3 is
		// stored as 2.
		int overrideStarIndex = -1;
		if(row["Override Star Index"].HasValue) overrideStarIndex = (int)row["Override Star Index"] - 1;
		
		// create the new goal
		Goal newGoal = new Goal(levelID, goalID, goalType, goalChainID, fogGroupID, textKey, helpTextKey, prefabName, targetCategory, iconPrefabName, count, overrideStarIndex, skipCost);
		AllGoals.Add(newGoal);
	}

	// Locks goal data progression.  Using multiple layers of locks so that you an hide certain features and reveal
	// others without messing with the bool over and over again.
	public static void DisableGoalProgression () {
		// Each disable must be paired with one enable for progress to resume.
		s_progressAllowedLock--;
	}
	public static void EnableGoalProgression () {
		s_progressAllowedLock++;
		// Brings score goals up to the current points once unlocked. ScoreUpdated checks the lock
		// itself, so nothing happens while the counter is still negative.
		GoalManager.ScoreUpdated();
	}
	
	/// <summary>
	/// Searches every loaded goal across all levels, not only the current one, and returns the
	/// first PremiumLand goal found, or null.
	/// </summary>
	public static Goal GetPremiumLandGoal() {
		foreach( Goal goal in AllGoals) {
			if(goal.GoalType == GoalTypeID.PremiumLand) {
				return goal;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same search as GetPremiumLandGoal but for the PremiumLand2 type.
	/// </summary>
	public static Goal GetPremiumLandGoal2() {
		foreach( Goal goal in AllGoals) {
			if(goal.GoalType == GoalTypeID.PremiumLand2) {
				return goal;
			}
		}
		return null;
	}
	

	// Call once goals are turned on.  (For example the first frame of playing the level)
	public static void LevelLoadedAndGoalsTurnedOn() {
		// HaveHealedLandTotal is a special form of goal that may already be complete if user was working the land before
		// arriving at this goal level.
	    HaveHealedLandTotal(StarGoals);
	}

    /// <summary>
    /// A goal's position in the list is used as its UI slot index.
    /// </summary>
    public static void SetLevelGoalsTextAndState(List<Goal> goals, string levelIDRequestedBy)
    {
        if (goals == null)
        {
            Globals.LogUnityMessage("Entering a level with no goals defined: " + levelIDRequestedBy);
            return;
        }

        for (int idx = 0; idx < goals.Count; idx++) {
            Goal goal = goals[idx];
            SetGoalButtonState(idx, goal);
        }
    }
	
	/// <summary>
	/// Switches between the empty and full button variants. The "new" label is only switched on
	/// here; SetGoalInfoPanelTextAndState switches it off once the goal is viewed.
	/// </summary>
	private static void SetGoalButtonState(int goalIndex, Goal goal) {
		if(!VerifyGoalIndex(goalIndex)) return;
		
		if(goal.Complete) {
			// Goal complete - Full Icon and Check
			Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty[goalIndex].SetActive(false);
			Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Full[goalIndex].SetActive(true);
		} else {
			// Goal Empty Icon and No Check 
			Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty[goalIndex].SetActive(true);
			Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Full[goalIndex].SetActive(false);
			// A "new" label appears for an unviewed goal in a home area. In an away level it
			// appears only if that level has never been completed.
			if ((Game.InAHomeArea && !goal.EverViewed) || (Game.InAwayLevel && !goal.EverViewed && !Game.Instance.CurrentLevel.Data.EverCompleted))
				Singleton<InLevel_UIEventHandler>.Instance.GoalStarNewLabels[goalIndex].SetActive(true);
		}
	}
	
	/// <summary>
	/// Returns false only when the UI arrays are too short. Just GoalButtons_Empty's length is
	/// tested, although the Full and label arrays are then indexed with the same value.
	/// </summary>
	public static bool VerifyGoalIndex(int goalIndex)  {
		if(Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty.Length <= goalIndex) {
			GuiManager.ErrorMessage("Trying to set data for goals in the UI, but the UI arrays in InLevel_UIEventHandler do not contain objects for this " +
				"many goals. Trying to acess element index: " + goalIndex + ", but highest valid index is: " + 
				(Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty.Length-1));
			return false;
		}
		
		// An index outside the active star goals is reported, but the method still returns true.
		if(goalIndex < 0 || goalIndex >= Game.Instance.CurrentLevel.Data.ActiveStarGoals.Count) GuiManager.ErrorMessage("Trying to set data for goals in the UI, but the index is out of bounds for the number of star goals that are active. Index: " + goalIndex);
		
		return true; 
	}
	
	public static void SetGoalInfoPanelTextAndState(int goalIndex) {
		// The quest-star arrow is disabled before the index check, so it goes away even when the
		// index fails.
		BouncingArrow.Disable(HelpArrowTypeID.QuestStar);
		
		if(!VerifyGoalIndex(goalIndex)) return;	
		
		Goal goal = Game.Instance.CurrentLevel.Data.ActiveStarGoals[goalIndex];
		// Marking the goal viewed here stops SetGoalButtonState from showing its "new" label
		// again.
		goal.EverViewed = true;
		if (Singleton<InLevel_UIEventHandler>.Instance.GoalStarNewLabels[goalIndex].activeSelf) 
			Singleton<InLevel_UIEventHandler>.Instance.GoalStarNewLabels[goalIndex].SetActive(false);
		
		string titleStr = "";
		if(Game.InAHomeArea) {
			// In home areas the title comes from the chain: A, B, or Flourish for any other chain,
			// followed by ChainQuestNumber. Away levels use the 1-based slot, so index 0 gives
			// "Quest 1".
			if(goal.ChainID == GoalChainID.A) titleStr = ScriptLocalization.Script.Goal_CreationTitle + " " + goal.ChainQuestNumber;	// eg. Creation I, II, etc.
			else if(goal.ChainID == GoalChainID.B) titleStr = ScriptLocalization.Script.Goal_ActionTitle + " " + goal.ChainQuestNumber;	// eg. Action I, II, etc.
			else titleStr = ScriptLocalization.Script.Goal_FlourishTitle + " " + goal.ChainQuestNumber;								// eg. Flourish I, II, etc.
		}else {
			titleStr = ScriptLocalization.Script.Goal_QuestTitle + " "  + (goalIndex+1);	// eg. Quest 1, Quest 2, etc
		}
		
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalTitle.text = titleStr;
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_HelpText.text = goal.HelpText;
		Singleton<InLevel_UIEventHandler>.Instance.SkipQuestCostLabel.text = goal.SkipCostGems.ToString();
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_InfoPanel.SetActive(false);

		bool showSkipButton = goal.CanPayToSkip && !goal.Complete;
		Singleton<InLevel_UIEventHandler>.Instance.SkipQuestPanel.gameObject.SetActive(showSkipButton);
		// The panel's bottom anchor moves down to make room when the skip panel is visible.
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_InfoPanel.GetComponent<UISprite>().bottomAnchor.absolute = showSkipButton?-993:-877;

		// Wide text is used exactly when the count label below stays hidden: a single-count goal
		// that is not yet complete.
		bool showWideText = goal.TimesToComplete==1 && !goal.Complete;
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalText.gameObject.SetActive(!showWideText);
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalTextWide.gameObject.SetActive(showWideText);
		if (showWideText)
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalTextWide.text = goal.Text;
		else
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalText.text = goal.Text;
		
		bool hasNormalReward = false;
		// Only home areas show a reward. Away levels hide the reward container entirely.
		if(Game.InAHomeArea) {
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardContainerObj.SetActive(true);
			
			GameObject normalRewardPrefab = goal.GetNormalRewardPrefab();
			
			if(Game.Instance.CurrentLevel != null && normalRewardPrefab != null) {
				string normalRewardPrefabName = normalRewardPrefab.name;
				
				// If the reward prefab has no definition, hasNormalReward stays false and the item
				// name shows "-".
				MatchObjectDefinition mod = MatchObjectDefinition.Definitions.ContainsKey(normalRewardPrefabName) ? 
					MatchObjectDefinition.Definitions[normalRewardPrefabName] : null;
				
				if(mod != null) {
					string itemName = mod.Name + " " + mod.GetVisibleLevelTextShortParenthetical();
					Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardItemName.text = itemName;
					
					Component_NGUI_DrawnObjectIcon icon = Singleton<InLevel_UIEventHandler>.Instance.UniversalGoals_RewardIcon_DrawnObject;
					// The icon is rebuilt only when it is empty or shows a different prefab, so
					// reopening the panel reuses the drawn object.
					if(!icon.HasDrawnObject || icon.PrefabNameOfDrawnObject != normalRewardPrefabName) {
						DrawnObject.CreateIcon_ForNGUI(Game.Instance.CurrentLevel.Data.GoalRewardPrefab, icon, true, true, RenderQueueModifierID.FRONT);
					}
					
					hasNormalReward = true;
				}
			}
			
			if(!hasNormalReward) Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardItemName.text = "-";
		} else {
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardContainerObj.SetActive(false);
		}
		
		if(goal.TimesToComplete > 1 && !goal.Complete) {
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_ObjectiveCount.text = goal.CountLabelText;
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_ObjectiveCount.gameObject.SetActive(true);
		} else {
			Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_ObjectiveCount.gameObject.SetActive(false);
		}
		
		Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_CompleteStamp.SetActive(goal.Complete);
		
		if(goal.HasIcon) {
			
			Singleton<InLevel_UIEventHandler>.Instance.GoalIcon_Container.SetActive(true);
			
			Component_NGUI_DrawnObjectIcon icon = Singleton<InLevel_UIEventHandler>.Instance.GoalIcon_DrawnObject;
			// Same caching as the reward icon, keyed on the goal's IconPrefabName.
			if(!icon.HasDrawnObject || icon.PrefabNameOfDrawnObject != goal.IconPrefabName) {
				DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(goal.IconPrefabName), icon, false, true, RenderQueueModifierID.FRONT);
			}
		}else {
			Singleton<InLevel_UIEventHandler>.Instance.GoalIcon_Container.SetActive(false);
		}
	}
	
		/// Goal Checkers --
	public static void ObjectDiedFromTimeout( DrawnObject objectThatTimedOut)  {
		// Each event runs both matchers: one for goals naming this prefab and one for goals naming
		// a category the object has.
		PrefabBasedGoalAction(GoalTypeID.DieFromTimeout, objectThatTimedOut);
		CategoryBasedGoalAction(GoalTypeID.DieFromTimeout, objectThatTimedOut);
    }
	
	public static void DropDragonOnObject( DrawnObject objDragonWasDroppedOn )  {
		PrefabBasedGoalAction(GoalTypeID.DropDragonOn, objDragonWasDroppedOn);
		CategoryBasedGoalAction(GoalTypeID.DropDragonOn, objDragonWasDroppedOn);
    }
	
	public static void ObjectHarvestedFrom( DrawnObject objHarvestedFrom ) {
		PrefabBasedGoalAction(GoalTypeID.HarvestFrom, objHarvestedFrom);
		CategoryBasedGoalAction(GoalTypeID.HarvestFrom, objHarvestedFrom);
	}
	
	public static void ObjectsMatched( DrawnObject objOfMatch, int numExtraInputsBeyondBaseThree ) {
		PrefabBasedGoalAction(GoalTypeID.Match, objOfMatch);
		CategoryBasedGoalAction(GoalTypeID.Match, objOfMatch);

		// Global 5+ matching goal
		if(numExtraInputsBeyondBaseThree >= 2) {
			PrefabBasedGoalAction(GoalTypeID.Match5Plus, objOfMatch);
			CategoryBasedGoalAction(GoalTypeID.Match5Plus, objOfMatch);
		}
	}

	public static void ObjectCreated(DrawnObject objCreated)
	{
		PrefabBasedGoalAction(GoalTypeID.Create, objCreated);
		CategoryBasedGoalAction(GoalTypeID.Create, objCreated);
	}

	public static void ObjectActivated(DrawnObject objActivated) {
		PrefabBasedGoalAction(GoalTypeID.Activate, objActivated);
		CategoryBasedGoalAction(GoalTypeID.Activate, objActivated);
	}

	public static void DestroyedByNoHP(DrawnObject objDestroyed)
	{
		PrefabBasedGoalAction(GoalTypeID.DestroyFromNoHP, objDestroyed);
		CategoryBasedGoalAction(GoalTypeID.DestroyFromNoHP, objDestroyed);
	}
	
	private static void PrefabBasedGoalAction(GoalTypeID goalType, DrawnObject targetObject)
	{
		// Each private helper checks the lock itself, so public event methods do not have to.
		if(!ProgressAllowed) return;

		PrefabBasedGoalAction(goalType, targetObject.Definition.PrefabName, GoalManager.StarGoals);
	}

	private static void CategoryBasedGoalAction(GoalTypeID goalType, DrawnObject targetObject)
	{
		if(!ProgressAllowed) return;

		CategoryBasedGoalAction(goalType, targetObject, GoalManager.StarGoals);
	}


/// <summary>
/// The comparison is an exact string match of the goal's PrefabName against the object's definition
/// name.
/// </summary>
private static void PrefabBasedGoalAction(GoalTypeID goalType, string prefabNameOfObject, IEnumerable <Goal> goalsToCheck) {
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != goalType) { continue; }
			
			if(goal.PrefabName != prefabNameOfObject) continue;
			
			goal.SatisfyOnce();
		}
	}

/// <summary>
/// Goals without a category are skipped here because the prefab matcher handles them. ANY counts
/// every object of the event type.
/// </summary>
private static void CategoryBasedGoalAction(GoalTypeID goalType, DrawnObject targetObject, IEnumerable <Goal> goalsToCheck) {
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals, goals of the right type and with a defined category
			if (goal.Complete || goal.GoalType != goalType || goal.TargetCategory == CategoryID.NONE) { continue; }
			
			// check for specially defined all-category match
			if(goal.TargetCategory == CategoryID.ANY) {
				goal.SatisfyOnce();
			}else if(targetObject.HasCategory(goal.TargetCategory)) {
				goal.SatisfyOnce();
			}
		}
	}

	/// <summary>
	/// Checks no lock. Public callers like HealLandCell test ProgressAllowed before calling it.
	/// </summary>
	public static void GenericSatisfyOnce_GoalChecker(IEnumerable <Goal> goalsToCheck, GoalTypeID goalType)
	{
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != goalType) { continue; }
			
			goal.SatisfyOnce();
		}
	}
	
	/// <summary>
	/// Adds one to per-cell heal goals, then resets total-healed goals to the board's current
	/// living cell count.
	/// </summary>
	public static void HealLandCell() {
		if(!ProgressAllowed) return;
		GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.HealLandCell);
		GoalManager.HaveHealedLandTotal(StarGoals);
	}
	
	public static void AllLandHealed() {
		if(!ProgressAllowed) return;
		
		// All-land heals outside the Playing state give no progress.
		if(Game.Instance.CurrentLevel.State != LevelStateID.Playing) {
			return;
		}
		
		GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.HealAllLand);
	}
	
	public static void MatchOnDeadLand(DrawnObject obj) {
		if(!ProgressAllowed) return;
		
		// One match on dead land advances heal-with-match goals and also any prefab or category
		// goals of type MatchOnDeadLand.
		GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.HealDeadLandWithMatch);

		PrefabBasedGoalAction(GoalTypeID.MatchOnDeadLand, obj);
		CategoryBasedGoalAction(GoalTypeID.MatchOnDeadLand, obj);
	}
	
	public static void ZomblinKilled() {
		if(!ProgressAllowed) return;

		GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.KillZomblins);
	}
	
	/// <summary>
	/// Sets an absolute count rather than adding one: 40 living cells sets the goal to 40, whatever
	/// it held before. No lock check is done here, so the calls at 145 and 374 both reach it
	/// directly.
	/// </summary>
	private static void HaveHealedLandTotal(IEnumerable <Goal> goalsToCheck) {
		foreach( Goal goal in goalsToCheck) { 
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != GoalTypeID.HaveHealedLand) { continue; }
			
			int numHealed = Singleton<Board>.Instance.LivingCells.Count;
			goal.SetSatisfactionCount(numHealed);
		}
	}
	
	// Call every time the home is loaded, in case there are goals in the Flourish area that look for creation of certain
	// objects.
	public static void HomeLoaded_RefreshHaveObjectGoals() {
		// Recounts Have goals from scratch, by prefab when no category is set, otherwise by
		// category list. A goal whose list does not exist yet keeps its old count.
		foreach (Goal goal in StarGoals) {
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != GoalTypeID.Have) { continue; }
			int liveCount = 0;
			
			if (goal.TargetCategory == CategoryID.NONE) {
				if (!DrawnObject.DrawnObjectLists.ContainsKey(MatchObjectDefinition.Definitions[goal.PrefabName])) continue;
				
				List<DrawnObject> allOfThisType = DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions[goal.PrefabName]];
				// Only objects not flagged Dead count toward the total.
				foreach (DrawnObject obj in allOfThisType) if (!obj.Dead) liveCount++;
			}else {
				if (!DrawnObject.CategoryObjects.ContainsKey(goal.TargetCategory)) continue;
				
				List<DrawnObject> allOfThisType = DrawnObject.CategoryObjects[goal.TargetCategory];
				foreach (DrawnObject obj in allOfThisType) if (!obj.Dead) liveCount++;
			}
			
			goal.SetSatisfactionCount(liveCount);
		}
	}

	public static void HaveObjects(DrawnObject newObj) {
		if(!ProgressAllowed) return;

		// Uses the list for the new object's own definition, so the prefab path below only updates
		// goals naming that prefab.
		HaveObjects( newObj.Definition.PrefabName, 
					 DrawnObject.DrawnObjectLists[newObj.Definition],
					 StarGoals );
		HaveObjects_CategoryBased(newObj, StarGoals);
	}

	/// <summary>
	/// The count is absolute: three living objects out of five in the list set the goal to 3.
	/// </summary>
	private static void HaveObjects(string prefabNameOfObject, List<DrawnObject> allOfThisType, IEnumerable <Goal> goalsToCheck) {
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != GoalTypeID.Have) { continue; }
			
			// only incomplete goals of this prefab type
			if(goal.PrefabName != prefabNameOfObject) { continue; }
			
			int liveCount = 0;
			foreach (DrawnObject obj in allOfThisType) if (!obj.Dead) liveCount++;
			goal.SetSatisfactionCount(liveCount);
		}
	}

	/// <summary>
	/// Only reaches goals whose category the new object carries. A category with no list is
	/// reported and skipped rather than counted as zero.
	/// </summary>
	private static void HaveObjects_CategoryBased(DrawnObject newObj, IEnumerable <Goal> goalsToCheck)
	{
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != GoalTypeID.Have || goal.TargetCategory == CategoryID.NONE) { continue; }

			if( !newObj.HasCategory(goal.TargetCategory) ) continue;

			if (!DrawnObject.CategoryObjects.ContainsKey(goal.TargetCategory)) {
				GuiManager.ErrorMessage(string.Format("Checking goal {0} for targetCategory {1} which the" +
					" new object {2} has, but DrawnObject.CateogryObjects doesn't have a list of" +
					" those category objects!", goal, goal.TargetCategory, newObj));
				continue;
			}
			
			List<DrawnObject> allOfThisType = DrawnObject.CategoryObjects[goal.TargetCategory];
			int liveCount = 0;
			foreach (DrawnObject obj in allOfThisType) if (!obj.Dead) liveCount++;
			goal.SetSatisfactionCount(liveCount);
		}
	}
	
	public static void DragonPowerChanged()
	{
		if(!ProgressAllowed) return;

		// Works on fog goals, not star goals, though the lock still depends on StarGoals being
		// present.
		GoalManager.DragonPowerChanged(GoalManager.FogGoals);
	}
	
	private static void DragonPowerChanged(IEnumerable <Goal> goalsToCheck) {
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals
			if (goal.Complete || ( goal.GoalType != GoalTypeID.DragonPower && goal.GoalType != GoalTypeID.PremiumLand && goal.GoalType != GoalTypeID.PremiumLand2 ) ) { continue; }
			
			goal.SetSatisfactionCount(Monster.TotalDragonPower);
		}
	}
	
	public static void ScoreUpdated()
	{
		if(!ProgressAllowed) return;

		GoalManager.ScoreUpdated(GoalManager.StarGoals);
	}
		
	/// <summary>
	/// Public overload with no lock check. It sets each Score goal to the level's current points.
	/// </summary>
	public static void ScoreUpdated(IEnumerable <Goal> goalsToCheck) {
		foreach( Goal goal in goalsToCheck) {
			// only count incomplete goals
			if (goal.Complete || goal.GoalType != GoalTypeID.Score) { continue; }
			
			goal.SetSatisfactionCount(Game.Instance.CurrentLevel.Points);
		}
	}
	
	// Showing stats uses this level completion check
	public static void CheckForLevelCompletion(List<DrawnObject> allOfThisType) {
		if(!ProgressAllowed) return;

		// Objects carrying Component_FilledWithDeath do not count. With a required amount of 5 and
		// six objects of which two are filled, the count is 4 and the method returns early.
		int notFilledWithDeathCount = 0;
		foreach (DrawnObject obj in allOfThisType) if (obj.GetComponent<Component_FilledWithDeath>() == null) notFilledWithDeathCount++;
		if (notFilledWithDeathCount < Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabAmount) return;
		
		// The tome tip is hidden only after completion has been requested.
		Game.Instance.LevelCompleted(); // if the conditions are right, sets the LevelStateID.PlayingLastMatch state, then stats table

		HideTomeTip();
	}

	private static void HideTomeTip() {
		// A missing tip component or one that is not showing is left alone.
		if(Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent != null) {
			if(Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing) {
				Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.m_transitioner.Hide();
			}
		}
	}
	
	/// <summary>
	/// Resets star goals, fog goals and any goal chains the level has. It reads CurrentLevel
	/// directly with no null check, so a level must be loaded.
	/// </summary>
	public static void ResetCurrentGoals() {
		LevelData level = Game.Instance.CurrentLevel.Data;

		foreach (Goal goal in level.ActiveStarGoals) goal.Reset();
		foreach (Goal goal in Game.Instance.CurrentLevel.FogGoals.Values) goal.Reset();
		if (level.HasGoalChainA) foreach (Goal goal in level.GoalChainA) goal.Reset();
		if (level.HasGoalChainB) foreach (Goal goal in level.GoalChainB) goal.Reset();
		if (level.HasGoalChainC) foreach (Goal goal in level.GoalChainC) goal.Reset();
	}
	
	// Wipe out any previous set goals values during setup
    public static void InitActiveGoalsWithSaveFileData(string levelID) {
        LevelData data = LevelDataManager.LevelData[levelID];
        // Runs only when no active star goals are set, so a level that already has its active set
        // is not overwritten from the save.
        if (data.ActiveStarGoals == null || data.ActiveStarGoals.Count == 0)
        {

            SaveData_Level sd = Level.LoadSaveFileWithID(levelID);
            if (sd != null) {
			    foreach (SaveData_Goal sdGoal in sd.m_goals) {
				    // Saved goals whose local ID is not in the level's map are ignored.
				    if(data.AllGoalsIDMap != null && data.AllGoalsIDMap.ContainsKey(sdGoal.m_localID)) {
					    data.AllGoalsIDMap[sdGoal.m_localID].InitFromSaveData(sdGoal);
				    }
			    }
            }
            // Runs even when there is no save file, so the active set can still be built from the
            // chains.
            data.TryUpdateActiveGoalSetIfChainsExist();
        }
	}
}
