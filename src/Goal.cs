/*
 * Holds one level goal: its localized text, the repetitions needed, its progress and completion,
 * and how its reward drops. The constructor registers the goal with its level's data as a fog
 * goal, a home-area chain goal or an ordinary star goal. Progress arrives through SatisfyOnce,
 * SetSatisfactionCount or Skip. Each updates the "done / needed" label and routes completion
 * either to the fog area or to the in-level UI, found by the goal's position in the current
 * level's ActiveStarGoals. Save data carries only the progress fields and is applied over a goal
 * already built by the constructor.
 */
using System;

public class Goal
{
    #region VARIABLES
    public GoalTypeID GoalType;
    public GoalChainID ChainID = GoalChainID.NONE;
    public int ChainQuestNumber;
    /// <summary>
    /// This is the gem price for skipping; a value of 0 or below, including the default -1, makes
    /// CanPayToSkip false.
    /// </summary>
    public int SkipCostGems = -1;

    /// <summary>
    /// Defaults to 1 and changes only when the constructor gets a positive repetition count.
    /// </summary>
    public int TimesToComplete = 1;
	public int TimesDoneSoFar;

    public string LevelID = string.Empty;
    public string m_locKey_text = string.Empty;
    private string m_locKey_helpText = string.Empty;
    bool m_completed;
    /// <summary>
    /// Index into the fallen star prefab names; -1 or any value outside that array means the
    /// level's own reward prefab is used.
    /// </summary>
    private int OverrideStarRewardIndex = -1;

	public string LocalID = string.Empty;
	public bool EverViewed;
	
	public FogGroupID FogGroup;
    public string PrefabName;
    public CategoryID TargetCategory;
    public string IconPrefabName;
    private string m_countLabelText = string.Empty;
    #endregion

	#region INITIALIZE
    public Goal(string levelName, string localID, GoalTypeID goalType, GoalChainID chain, FogGroupID fogGroupID, string textLocKey, string helpLocKey, string prefabName, CategoryID targetCategory, string iconPrefab, int numberOfRepetitionsRequired, int overrideStarIndex, int skipCostGems)
    {
        LevelID = levelName;
		LocalID = localID;
        GoalType = goalType;
        m_locKey_text = textLocKey;
        m_locKey_helpText = helpLocKey;
        PrefabName = prefabName;
        TargetCategory = targetCategory;
        IconPrefabName = iconPrefab;
        FogGroup = fogGroupID;
        ChainID = chain;
        OverrideStarRewardIndex = overrideStarIndex;
        SkipCostGems = skipCostGems;

        // A goal targets either a named prefab or a category; having both is only logged, and the
        // goal is still built.
        if (PrefabName != String.Empty && TargetCategory != CategoryID.NONE)
            GuiManager.ErrorMessage("A goal has both a Target Prefab Name AND and a Target Category ID. It can only have one or the other." + ToString());

        if(numberOfRepetitionsRequired > 0)  // Will only run once if you don't set it
        {
            TimesToComplete = numberOfRepetitionsRequired;
            UpdateCountText();   // forces the current state of the goal to be passed to the ui
        }

		LevelDataManager.LevelData[levelName].TryVerifyUniqueLocalID_AndAddToGoalIDMap(this);
        AddGoalToLevelData(levelName, fogGroupID);
                                
        // In debug builds, braces left after DoSubstitutions show that a placeholder was not
        // replaced; they are logged, not thrown.
        if (UnityEngine.Debug.isDebugBuild)
        {
            string renderText = ToString();
            if (renderText.Contains("{") || renderText.Contains("}"))
            {
                GuiManager.ErrorMessage("Found a goal with { or } still in the text: " + renderText);
            }

            string goalHelpText = HelpText;
            if (goalHelpText.Contains("{") || goalHelpText.Contains("}"))
            {
                GuiManager.ErrorMessage("Found a goal with { or } still in the help text: " + goalHelpText);
            }

            if (DEBUG.PrintGoalsOnLoad)
                UnityEngine.MonoBehaviour.print(renderText);
        }
    }

    public bool CanPayToSkip
    {
        get
        {
            return (SkipCostGems > 0);
        }
    }

    #endregion
	
    public bool Complete { get { return m_completed; } }
    public bool HasOverrideStar { get { return (OverrideStarRewardIndex > -1) && (OverrideStarRewardIndex < PrefabDB.kPrefabNames_FallenStars.Length); } }

    public string Text
    {
        get
        {
            if (m_locKey_text == String.Empty)
                return string.Empty;

            string s = I2.Loc.ScriptLocalization.Get(m_locKey_text);
            return DoSubstitutions(s);
        }
    }
    public string HelpText
    {
        get
        {
            if (m_locKey_helpText == String.Empty)
                return string.Empty;

            string s = I2.Loc.ScriptLocalization.Get(m_locKey_helpText);
            return DoSubstitutions(s);
        }
    }

    public bool IsFogGoal { get { return FogGroup != FogGroupID.NONE; } }
    public Component_FogArea FogArea
    {
        get
        {
            if (!IsFogGoal)
                return null;

            if (Singleton<Board>.Instance.m_fogMap.FogAreas.ContainsKey(FogGroup))
                return Singleton<Board>.Instance.m_fogMap.FogAreas[FogGroup];

            return null;
        }
    }
    public string CountLabelText { get { return m_countLabelText; } }
    public bool HasIcon { get { return (IconPrefabName != string.Empty); } }
    public int UIIndex
    {
        get
        {
            // Logs and returns 0 when there is no current level or this goal is not one of its
            // active star goals, so the error path yields the same index as the first goal.
            if (Game.Instance.CurrentLevel == null || !Game.Instance.CurrentLevel.Data.ActiveStarGoals.Contains(this))
            {
                bool isInActiveList = Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.Data.ActiveStarGoals.Contains(this);
                GuiManager.ErrorMessage("Error trying to get Goal's UI Index. Current Level: " + Game.Instance.CurrentLevel + " Goal is in ActiveStarGoalsList: " + isInActiveList);
                return 0;
            }
            return Game.Instance.CurrentLevel.Data.ActiveStarGoals.IndexOf(this);
        }
    }

    void AddGoalToLevelData(string levelName, FogGroupID fogGroupID)
    {
        LevelData levelData = LevelDataManager.LevelData[levelName];
        // A goal with a fog group goes only into FogGoals and adds no star. Otherwise a home area
        // needs a chain ID and a normal level forbids one, and a goal breaking that rule is logged
        // and left out of the lists and star totals.
        if (fogGroupID != FogGroupID.NONE)
        {
            levelData.FogGoals.Add(FogGroup, this);
        }
        else if (levelData.IsAHomeArea)
        {
            if (ChainID == GoalChainID.NONE)
            {
                GuiManager.ErrorMessage("Home Levels require that the normal goals have a Chain ID set.");
                return;
            }
            levelData.AddChainGoal(this);
            LevelDataManager.TotalHomeStarsPossible++;
        }
        else
        {
            if (ChainID != GoalChainID.NONE)
            {
                GuiManager.ErrorMessage("Normal Levels aren't supposed to have goals with Chain IDs set! They are only supposed to have a max of 3 goals!");
                return;
            }
            levelData.ActiveStarGoals.Add(this);
            LevelDataManager.TotalLevelStarsPossible++;
        }        
    }

    #region GOAL EVENTS
    public void Reset()
    {
        m_completed = false;

        EverViewed = false;
        TimesDoneSoFar = 0;
        UpdateCountText();
    }

    public void SatisfyOnce()
    {
        // The count may pass TimesToComplete, but the label stops at the last value in range; with
        // 3 needed, a fourth call leaves "3 / 3".
        TimesDoneSoFar++;
        if (TimesDoneSoFar <= TimesToComplete)
            UpdateCountText();
        // TryComplete returns at once for a goal that is already complete, so extra calls do not
        // repeat the UI or stats updates.
        TryComplete();
    }

    public void ForceComplete()
    {        
        m_completed = true;
    }

    public void Skip()
    {
        // Skipping fills the count and completes with no UI delay, bypassing TryComplete, so no
        // progress callback is sent.
        TimesDoneSoFar = TimesToComplete;
        m_completed = true;
        UpdateCountText();
        CompleteGoalInUI(0.0f);

        if (Game.InAHomeArea)
        {
            BrataRen.MergeDragons.GGAlarmClockManager.OnStarCountUpdated();
            BrataRen.MergeDragons.GGServices.GetStatsManager().Update("hometotalstar", Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains);
        }
    }

    public void Debug_ForceComplete()
    {
        m_completed = true;
    }

    public void SetSatisfactionCount(int numberComplete)
    {
        // Lowering the count only updates the label; it never clears m_completed.
        if (numberComplete < TimesDoneSoFar)
        {
            TimesDoneSoFar = numberComplete;
            UpdateCountText();
        }
        else if (numberComplete == TimesDoneSoFar)
            return;
        else
        {
            // Example: with 5 needed and 2 done, a call with 8 clamps to 5, shows "5 / 5" and
            // tries to complete.
            TimesDoneSoFar = numberComplete;
            if (TimesDoneSoFar > TimesToComplete)
                TimesDoneSoFar = TimesToComplete;
            UpdateCountText();

            TryComplete();
        }
    }

    private void TryComplete()
    {
        if (m_completed)
            return;

        if (IsFogGoal)
            TryComplete_FogGoal();
        else
            TryComplete_StarGoal();
    }

    private void TryComplete_StarGoal()
    {
        // When VerifyGoalIndex rejects the UI index, the goal is neither shown as progressed nor
        // completed.
        if (!GoalManager.VerifyGoalIndex(UIIndex))
            return;

        if (TimesDoneSoFar < TimesToComplete)
        {
            // Score goals report progress without the fly-toward-UI effect.
            bool flyTowardUI = (GoalType != GoalTypeID.Score);
            Singleton<InLevel_UIEventHandler>.Instance.GoalProgressedButNotComplete(UIIndex, flyTowardUI, this);
            return;
        }
        else
        {
            m_completed = true;
            CompleteGoalInUI(1.5f);
            BrataRen.MergeDragons.GGAlarmClockManager.OnStarCountUpdated();
            if (Game.Instance.CurrentLevel.Data.IsAHomeArea)
                BrataRen.MergeDragons.GGServices.GetStatsManager().Update("hometotalstar", Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains);
        }
    }

    private void TryComplete_FogGoal()
    {
        // Fog goals complete without any UI index check, and the fog area, when the board's map
        // has one, is told directly.
        if (TimesDoneSoFar < TimesToComplete)
            return;

        m_completed = true;
        if (FogArea != null)
            FogArea.GoalComplete();
    }

    public void Debug_TryCompleteGoalInUI()
    {
        // Acts only when this goal is in GoalManager.StarGoals, and unlike TryComplete it leaves
        // m_completed unchanged.
        foreach (Goal g in GoalManager.StarGoals)
        {
            if (g == this)
            {
                CompleteGoalInUI(1.5f);
                BrataRen.MergeDragons.GGAlarmClockManager.OnStarCountUpdated();
                if (Game.Instance.CurrentLevel.Data.IsAHomeArea)
                    BrataRen.MergeDragons.GGServices.GetStatsManager().Update("hometotalstar", Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains);
                return;
            }
        }
    }

    private void CompleteGoalInUI(float delay)
    {
        if (!GoalManager.VerifyGoalIndex(UIIndex))
            return;
        
        Singleton<InLevel_UIEventHandler>.Instance.CompleteGoal(UIIndex, this, delay);
    }

    public void UpdateCountText()
    {
        m_countLabelText = TimesDoneSoFar + " / " + TimesToComplete;
        // The fog area's count text is refreshed only while in a level or home, and only for fog
        // goals, since FogArea is null otherwise.
        if (Game.InLevelOrHome && FogArea != null)
            FogArea.UpdateCountText();
    }

    public override string ToString()
    {
        return string.Format("Quest: Type={0} > {1} on level {2}", GoalType, Text, LevelID);
    }

    #endregion
    #region REWARDS
    public void DropReward()
    {
        UnityEngine.GameObject rewardPrefab;

        // either a star or a fallen object
        bool droppedNormalStar = false;

        DrawnObject rewardObj = null;
        rewardPrefab = Game.Instance.CurrentLevel.Data.GoalRewardPrefab;
        // The purple star check looks only at the level's reward prefab: when that is in
        // NormalFallenStars and PurpleStarManager allows, a purple star drops first. The normal
        // reward, which may be an override star, then drops unless it is null or, after a purple
        // star, is itself in NormalFallenStars. A purple star therefore replaces a normal star
        // rather than adding to it.
        bool rewardIsAStar = MatchObjectDefinition.Definitions[rewardPrefab.name].Categories.Contains(CategoryID.NormalFallenStars);

        // there's a chance it's a purple star
        if (rewardIsAStar && PurpleStarManager.CanCreatePurpleStar())
        {
            rewardPrefab = PrefabDB.GetPrefab("Purple_Star_1");
            rewardObj = DrawnObject.CreateInFreeCell(rewardPrefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), true, true);
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_StarImpact, rewardObj.Root);
            droppedNormalStar = true;
        }

        rewardPrefab = GetNormalRewardPrefab();

        if (rewardPrefab == null || (droppedNormalStar && MatchObjectDefinition.Definitions[rewardPrefab.name].Categories.Contains(CategoryID.NormalFallenStars)))
            return;  // return if the purple star test returned a star object or the levels reward is null

        rewardObj = DrawnObject.CreateInFreeCell(rewardPrefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), true, true);
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_StarImpact, rewardObj.Root);
    }

    public UnityEngine.GameObject GetNormalRewardPrefab()
    {
        if (HasOverrideStar)
            return PrefabDB.GetPrefab(PrefabDB.kPrefabNames_FallenStars[OverrideStarRewardIndex]);
        
        return Game.Instance.CurrentLevel.Data.GoalRewardPrefab;
    }

    #endregion

    string DoSubstitutions(string targetString)
    {
        // A PrefabName with no definition skips the {Lvl} replacement; a defined object without a
        // visible level shows "?" as its level.
        bool objectIsDefined = MatchObjectDefinition.Definitions.ContainsKey(PrefabName);
        MatchObjectDefinition def = !objectIsDefined ? null : MatchObjectDefinition.Definitions[PrefabName];

        string objLevelStr = "?";
        if (def != null && def.HasVisibleLevel)
            objLevelStr = def.VisibleLevel.ToString();

        if (PrefabName != string.Empty)
            targetString = targetString.Replace("{NAME}", def.Name);
        if(PrefabName != string.Empty && targetString.Contains("{PLURAL}"))
            targetString = targetString.Replace("{PLURAL}", def.NamePlural); 

        if (objectIsDefined)
            targetString = targetString.Replace("{Lvl}", I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + objLevelStr);

        // {#} and {DNW} are replaced for every goal, whatever its target.
        targetString = targetString.Replace("{#}", TimesToComplete.ToString());
        targetString = targetString.Replace("{DNW}", I2.Loc.ScriptLocalization.Script.Goal_DoesNotWork);
        return targetString;
    }

    public SaveData_Goal GetSaveDataObject()
    {
        SaveData_Goal saveData = new SaveData_Goal();

        saveData.m_localID = LocalID;

        saveData.m_timesDoneSoFar = TimesDoneSoFar;
        saveData.m_completed = Complete;
        saveData.m_everViewed = EverViewed;

        return saveData;
    }

    public void InitFromSaveData(SaveData_Goal data)
    {
        // Progress is copied as saved, without clamping or TryComplete, so no UI or stats updates
        // fire on load.
        TimesDoneSoFar = data.m_timesDoneSoFar;
        m_completed = data.m_completed;
        EverViewed = data.m_everViewed;

        if (TimesToComplete > 0)
            UpdateCountText();
    }
}
