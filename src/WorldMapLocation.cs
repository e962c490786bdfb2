/*
 * Drives one marker on the world map that stands for a regular level and, optionally, a challenge
 * level at the same spot. Awake checks both ids against LevelDataManager, caches their LevelData,
 * registers the marker with WorldMapManager, and sets up the labels, the home star and the
 * challenge trophy icon. ActiveLevelID and ActiveLevelData decide which of the two levels the
 * marker currently shows, and most other members read through them. Outside callers then update
 * the dead-state visuals, add unlock particles and ask the map visibility questions.
 */
using UnityEngine;

using System.Collections.Generic;
using BrataRen.MergeDragons;


public class WorldMapLocation : MonoBehaviour
{
    public string                       m_levelID;
    public string                       m_challengeLevelID;
    public GameObject				    m_challengeIconLocator;

    // The big image and name of the level.
    public GameObject                   MainIcon;
    public Localization_TextObjectToggler TextToggler_LevelName;

    // The "In Progress" label.
    public Localization_TextObjectToggler TextToggler_InProgressIndicator;

    // Visual stuff used by home locations.
    public GameObject                   BigHomeStar;
    public UILabel                      BigHomeStar_StarCount;

    /// <summary>
    /// Filled in Awake from LevelDataManager. Awake always overwrites the regular data, but sets
    /// the challenge data only when a challenge id exists.
    /// </summary>
    public LevelData m_regularLevelData;
    public LevelData m_challengeLevelData;

    /// <summary>
    /// Picks the challenge level while it is unfinished. Under version 2 of challenges, unfinished
    /// means won fewer than three times: 0, 1 or 2 wins return the challenge id, and 3 returns the
    /// regular id. Otherwise it means never completed. The console test flag forces the challenge
    /// id whenever one exists, even with challenge levels disabled.
    /// </summary>
    public string ActiveLevelID
    {
        get
        {
            if (ConsoleCommands.TEST_CHALLENGES_MODE_ENABLED && HasChallengeLevel)
                return m_challengeLevelID;

            if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
            {
                if (HasChallengeLevel)
                {
                    if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE)
                    {
                        if (m_challengeLevelData.TimesWon < 3)
                            return m_challengeLevelID;
                    }

                    else
                    {
                        if (!m_challengeLevelData.EverCompleted)
                            return m_challengeLevelID;
                    }
                }
            }
            

            return m_levelID;
        }
    }
    /// <summary>
    /// Makes the same choice as ActiveLevelID but ignores the console test flag, so with that flag
    /// set the id and the data can point at different levels.
    /// </summary>
    public LevelData ActiveLevelData
    {
        get 
        {
            if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
            {
                if (HasChallengeLevel)
                {
                    if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE)
                    {
                        if (m_challengeLevelData.TimesWon < 3)
                            return m_challengeLevelData;

                    }
                    else
                    {
                        if (!m_challengeLevelData.EverCompleted)
                            return m_challengeLevelData;
                    }
                }
            }

            return m_regularLevelData; 
        }
    }

    /// <summary>
    /// Reads through ActiveLevelData, so it works only after Awake has filled the level data.
    /// </summary>
    public bool IsSecret 
    { 
        get { return ActiveLevelData.IsSecret; } 
    }
    
    /// <summary>
    /// An id counts as absent only when it is exactly the empty string; a null id counts as
    /// present.
    /// </summary>
    public bool HasRegularLevel { get { return m_levelID != string.Empty; } }
    public bool HasChallengeLevel { get { return m_challengeLevelID != string.Empty; } }

    public bool UnlockedOnMap;

    private Component_MapStarSet m_starSet;
    /// <summary>
    /// Set in Awake from the transform's world position.
    /// </summary>
    [HideInInspector]
    public Vector3 m_originalPosition;
    /// <summary>
    /// Computed in Awake. While true, UpdateDeadState and TryMakeDead add no death visuals.
    /// </summary>
    [HideInInspector]
    public bool ImmuneToDeath;
    /// <summary>
    /// Set by TryMakeDead and cleared by RemoveDeathIfPresent; a non-null value means death visuals
    /// are showing.
    /// </summary>
    private Component_FilledWithDeath m_death;
    private GameObject m_deathParticles;
    public List<WorldMapLocation> m_unlocks = new List<WorldMapLocation>();

    #region Setup
    private void Awake()
    {
        // These should be set if the object was created normally, but not if it was created via the prefab editor console command.
        if (m_levelID == string.Empty)
        {
            if (HasChallengeLevel)
                GuiManager.ErrorMessage("There is a level marker that has no regular level ID set for it, but does have a Challenge Level ID set. Currently, this is not supported. All challenges must have a regular level ID set that they will turn into once the challenge is completed.");
            else
                GuiManager.ErrorMessage("There is a level marker that has no level ID set on it. Currently, this is not supported.");

            // Destroying the object and returning stops the rest of Awake, so no lookups or
            // registration happen for a marker without a level id.
            Object.Destroy(gameObject);
            return;
        }

        // An id missing from LevelDataManager also destroys the marker before it registers with
        // the map.
        if (HasRegularLevel && !LevelDataManager.LevelData.ContainsKey(m_levelID))
        {
            GuiManager.ErrorMessage("Level Marker has invalid regular level ID: " + m_levelID);
            Object.Destroy(gameObject);
            return;
        }
        m_regularLevelData = LevelDataManager.LevelData[m_levelID];

        if (!HasRegularLevel)
        {
            if (HasChallengeLevel)
                GuiManager.ErrorMessage("There is a level marker that has no regular level ID set for it, but does have a Challenge Level ID set. Currently, this is not supported. All challenges must have a regular level ID set that they will turn into once the challenge is completed.");
            else
                GuiManager.ErrorMessage("There is a level marker that has no level ID set on it. Currently, this is not supported.");
        }

        if (HasChallengeLevel)
        {
            if (!LevelDataManager.LevelData.ContainsKey(m_challengeLevelID))
            {
                GuiManager.ErrorMessage("Level Marker has invalid challenge level ID: " + m_challengeLevelID);
                Object.Destroy(gameObject);
                return;
            }
            
            // The challenge data is loaded only when a challenge id exists. Every reader of
            // m_challengeLevelData checks HasChallengeLevel first, so it is never read while
            // unset.
            m_challengeLevelData = LevelDataManager.LevelData[m_challengeLevelID];
        }

        // Locations without a MainIcon, home areas, secret levels and challenge levels are immune to death.
        ImmuneToDeath = (MainIcon == null || ActiveLevelData.IsAHomeArea || IsSecret) || (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && HasChallengeLevel);

        // A MainIcon without a SpriteRenderer is reported and also made immune to death, so no
        // death component is ever added to it.
        if (MainIcon != null && MainIcon.GetComponent<SpriteRenderer>() == null)
        {
            GuiManager.ErrorMessage("WorldMapLocation for level [" + ActiveLevelID + "] has a MainIcon set, but it must be wrong because it has no sprite renderer.");
            ImmuneToDeath = true;
        }

        m_originalPosition = transform.position;
        m_starSet = GetComponent<Component_MapStarSet>();

        // Registered in Awake rather than Start, so that Awake methods of other scripts can add locations (e.g. the MakeInteractive method).
        Singleton<WorldMapManager>.Instance.WorldMapLocations.Add(this);

        // The in-progress label is set up only for levels that are not home areas, and is shown
        // only when a save file exists for the active level.
        if (TextToggler_InProgressIndicator != null)
            if (!ActiveLevelData.IsAHomeArea)
                {
                TextToggler_InProgressIndicator.SetText_ByLocKey("Script/Level_InProgressLabel", string.Empty, string.Empty, string.Empty);

                TextToggler_InProgressIndicator.m_pollForLanguageUpdate = true;
                TextToggler_InProgressIndicator.gameObject.SetActive(Level.LevelSaveFileExists(ActiveLevelID));
                }

        // Unlike the in-progress label, this toggler is used without a null check. The name text
        // is always set but is hidden for secret levels.
        TextToggler_LevelName.SetText_ByLocKey  (ActiveLevelData.M_LocKey_OnMap, string.Empty, string.Empty, ActiveLevelData.LevelChainNumberString);
                                                       TextToggler_LevelName.m_pollForLanguageUpdate = true;
        TextToggler_LevelName.gameObject.SetActive(!IsSecret);

        // These two calls come last because they read the level data and the flags filled in
        // above.
        UpdateBigHomeStar();

        SetupChallengeLevel();
    }

    /// <summary>
    /// Replaces MainIcon with a trophy prefab under m_challengeIconLocator. For a completed
    /// challenge with version 2 active, one win shows trophy 1, two wins show trophy 2, and any
    /// other count shows the complete trophy. Without version 2 a completed challenge always shows
    /// the complete trophy. An unfinished challenge shows trophy 0, unless the level is secret, in
    /// which case nothing changes.
    /// </summary>
    private void SetupChallengeLevel()
    {
        if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
        {
            if (HasChallengeLevel && m_challengeIconLocator != null)
            {
                GameObject challengeModeImage;

                if (m_challengeLevelData.EverCompleted)
                {
                    if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE)
                    {
                        if (m_challengeLevelData.TimesWon == 1)
                            challengeModeImage = Globals.CreateFromPrefab("ChallengeTrophy_1");

                        else if (m_challengeLevelData.TimesWon == 2)
                            challengeModeImage = Globals.CreateFromPrefab("ChallengeTrophy_2");

                        else // Trophy complete
                            challengeModeImage = Globals.CreateFromPrefab("ChallengeTrophy_Complete");
                    }

                    else
                    {
                        challengeModeImage = Globals.CreateFromPrefab("ChallengeTrophy_Complete");
                    }

                }
                else
                {
                    if (IsSecret)
                        return;

                    challengeModeImage = Globals.CreateFromPrefab("ChallengeTrophy_0");
                }

                // Zeroing the local position and setting a unit scale places the trophy exactly on
                // the locator, whatever the prefab's own transform is.
                challengeModeImage.transform.parent = m_challengeIconLocator.transform;
				challengeModeImage.transform.localPosition = Vector3.zero;
                challengeModeImage.transform.localScale = Vector3.one;

                // MainIcon is hidden once a trophy is placed, so it must be set on any marker that
                // has a challenge locator.
                MainIcon.SetActive(false);

                // Points the scale tween of the first child button at the trophy, so a tap scales
                // the visible icon instead of the hidden MainIcon.
                UIButton parentButton = GetComponentInChildren<UIButton>();
                if(parentButton != null)
                {
                    UIButtonScale buttonTweenParent = parentButton.gameObject.GetComponent<UIButtonScale>();
                    if(buttonTweenParent != null)
                    {
                        buttonTweenParent.tweenTarget = challengeModeImage.transform;
                    }
                }
            }
        }
    }

    public void HideInProgressText()
    {
        if (TextToggler_InProgressIndicator != null) 
            TextToggler_InProgressIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the star count from the active level's home stats. With no stats, or fewer than one
    /// star, the big star is hidden instead. This method never turns the star back on, and it needs
    /// BigHomeStar_StarCount whenever BigHomeStar is set.
    /// </summary>
    private void UpdateBigHomeStar()
        {
        if (BigHomeStar == null) return;

        int totalStars  = 0;

        if (ActiveLevelData.HomeStats != null)
            totalStars  = ActiveLevelData.HomeStats.m_starsEarned;

        if (totalStars < 1)
            BigHomeStar.SetActive(false);

        else
            BigHomeStar_StarCount.text  = totalStars.ToString();
        }
    #endregion

    /// <summary>
    /// Passes the active level id, so tapping an unfinished challenge opens the challenge instead
    /// of the regular level, then plays a punch-scale tween on the marker.
    /// </summary>
    public void OnClick()
    {
        Singleton<WorldMapManager>.Instance.LevelClicked(ActiveLevelID);
        Tween.PunchScale(gameObject, "LevelTapped", 1.5f, 0.3f);
    }

    #region Dead Levels
    /// <summary>
    /// Compares the active level's dead level with the current death component and rebuilds only
    /// when they differ. For example, going from dead level 2 to 3 removes the old component and
    /// adds a new one, going to 0 removes it, and staying at 2 does nothing.
    /// </summary>
    public void UpdateDeadState()
        {
        if(ImmuneToDeath)
            return; //Adding death anyway would be weird.

        int deadLevel   = ActiveLevelData.GetMapLocationDeadLevel();

        // If we shouldn't have death and don't currently have any, early out to save some GC. 
        if (deadLevel <= 0 && m_death == null) return;

        // If we already have death and its level is correct, leave it be to save some GC work.
        if (m_death != null && deadLevel == m_death.DeadLevel.Level) return;

        if (m_death == null)
        {
            TryMakeDead(deadLevel);
        } 
        else if (deadLevel <= 0)
        {
            RemoveDeathIfPresent();
        } 
        else
        {
            // Just rebuild.
            RemoveDeathIfPresent();
            TryMakeDead(deadLevel);
        }
        }

    /// <summary>
    /// Adds the death component to MainIcon and starts it at the target level. The guards repeat
    /// the checks so that a direct call adds nothing for an immune marker or a level of zero or
    /// less.
    /// </summary>
    private void TryMakeDead(int targetDeadLevel)
    {
        if(ImmuneToDeath)
            return;

        if (targetDeadLevel <= 0)
            return;

        m_death = MainIcon.AddComponent<Component_FilledWithDeath>();
        m_death.InitDeadLevel(targetDeadLevel, MainIcon, false);

        TryAddDeathParticles(targetDeadLevel);
    }

    /// <summary>
    /// Clears the death component's visuals, destroys any particles and drops the reference, so the
    /// next UpdateDeadState treats the marker as having no death.
    /// </summary>
    private void RemoveDeathIfPresent()
    {
        if(m_death == null)
            return;

        m_death.RemoveAllDeathComponents();
        if (m_deathParticles != null)
        {
            Object.Destroy(m_deathParticles);
            m_deathParticles = null;
        }
        m_death = null;
    }

    /// <summary>
    /// Particles appear only at the highest dead level, meaning the level equals the number of
    /// entries in Component_FilledWithDeath.LowToHighDeadLevels, and never for secret levels. They
    /// are placed at the marker and parented to it.
    /// </summary>
    private void TryAddDeathParticles(int deadLevel)
    {
        if (IsSecret)
            return;

        if (deadLevel == Component_FilledWithDeath.LowToHighDeadLevels.Count)
        {
            GameObject deathParticles = Globals.CreateFromPrefab(PrefabDB.GetPrefab("Particles_DeadLevel"));
            deathParticles.transform.position = transform.position;
            deathParticles.transform.parent = transform;
            m_deathParticles = deathParticles;
        }
    }
    #endregion


    #region Newly Unlocked Level Particles
    public void AddNewlyCompletedParticles()
        {
        // These are an object that has a sprite, and a also emitter that creates the "Unlocked" animation over that sprite.
        GameObject obj  = Globals.CreateFromPrefab(PrefabDB.GetPrefab("ParticleRoot_MapLoc_Unlocked"));
        // The effect is parented to the marker so that it moves with it. Nothing in this class
        // removes it afterwards.
        obj.transform.position  = transform.position;
        obj.transform.parent    = transform;
        }
    #endregion


    #region Display Checks
    /// <summary>
    /// Children are revealed once the challenge level has been completed, counted only while
    /// challenges are enabled, or once the regular level has ever been completed.
    /// </summary>
    public bool ShouldShowChildrenOnMap()
        {
        if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
        {
            if (HasChallengeLevel && m_challengeLevelData.EverCompleted)
                return true;
        }

        if (HasRegularLevel && m_regularLevelData.EverCompleted)
            return true;

        return false;
        }

    /// <summary>
    /// With challenges enabled and a challenge level present, only the challenge level's setting
    /// counts, even when the regular level's setting differs.
    /// </summary>
    public bool StartsVisibleOnMap()
        {
        if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED)
        {
            if (HasChallengeLevel)
                return m_challengeLevelData.StartsVisible;
        }
        
        return m_regularLevelData.StartsVisible;
        }
    #endregion
    }
