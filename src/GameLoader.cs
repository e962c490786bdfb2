/*
 * Runs the loading screen. While Game has not finished loading its data, Update swaps in a random
 * localized loading tip each time a 3.2-second timer runs out. Once the data is loaded, it
 * decides, a single time, whether to resume the level the player last exited or to open the world
 * map. Awake publishes the static Instance and initializes language support, and OnDestroy clears
 * Instance again. Other code drives the splash, progress bar and debug label through the public
 * methods.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour
{
    public static GameLoader Instance = null;

    public UILabel          m_label_loadProgress;
    public UILabel          m_debugLoadText;
    public UISlider         m_loadProgressBar;        
    public GameObject       m_progressBarContainer;

    public GameObject       m_gameLogo;

    public GameObject       m_splash_16x9;
    public GameObject       m_splash_4x3;

    public UILabel          m_loadingText;

    /// <summary>
    /// The cutoff is about 1.778 - 0.1 ≈ 1.678. A 16:10 screen (1.6) therefore gets the 4:3 splash,
    /// while a 1.7 screen gets the 16:9 one.
    /// </summary>
    const float m_aspectCutoffFor16x9 = 16.0f / 9.0f - 0.1f;

    Timer m_loadingTextTimer = new Timer(3.2f);

    /// <summary>
    /// Update calls LoadLevelOrWorld every frame once data is loaded, and this flag makes the
    /// decision run only once.
    /// </summary>
    bool m_loadTriggered = false;

    /// <summary>
    /// Localization keys resolved at display time. The random pick in Update indexes by this
    /// array's Length, so keys can be added or removed here.
    /// </summary>
    public static string[] s_loadingTexts = new string[24] { "LoadText/Load_0", "LoadText/Load_1", "LoadText/Load_2", "LoadText/Load_3", "LoadText/Load_4", "LoadText/Load_5", "LoadText/Load_6", "LoadText/Load_7", "LoadText/Load_8", "LoadText/Load_9", "LoadText/Load_10", "LoadText/Load_11", "LoadText/Load_12", "LoadText/Load_13", "LoadText/Load_14", "LoadText/Load_15", "LoadText/Load_16", "LoadText/Load_17", "LoadText/Load_18", "LoadText/Load_19", "LoadText/Load_20", "LoadText/Load_21", "LoadText/Load_22", "LoadText/Load_23" };

    /// <summary>
    /// Reads Camera.main on every access and uses the same cutoff as ShowSplashAndProgressBar.
    /// </summary>
    public static bool UseAspect16x9 { get { return Camera.main.aspect >= m_aspectCutoffFor16x9; } }
    public static bool UseAspect4x3 { get { return !UseAspect16x9; } }
	
    private void Awake()
    {
        Instance = this;
        LanguageManager.Initialize();
    }

    private void Start()
    {
        // There are some cases where this is being incorrectly set, so
        // just explicitly set it
        SaveLoad.GameRecompiled_SAVE_DISABLED = false;
    }

    public void ShowSplashAndProgressBar()
    {
        if (Camera.main.aspect >= m_aspectCutoffFor16x9)
            m_splash_16x9.SetActive(true);
        else
            m_splash_4x3.SetActive(true);
        
        // Showing the progress bar also hides the logo and the debug label.
        m_progressBarContainer.SetActive(true);

        m_gameLogo.SetActive(false);

        m_debugLoadText.gameObject.SetActive(false);

        // In debug builds the label is also emptied, so TryShowDebugLoadText starts from a blank
        // label.
        if (Debug.isDebugBuild)
            m_debugLoadText.text = string.Empty;
    }

    public void SetLoadProgressTo(float m_loadProgress)
    {
        // Progress is expected as a fraction. For example, 0.5 shows "50" and 0.333 shows "33.3",
        // with no rounding and no percent sign.
        m_label_loadProgress.text = (m_loadProgress * 100).ToString();

        m_loadProgressBar.value = m_loadProgress;
    }

    public void TryShowDebugLoadText(string descriptor)
    {
        // In release builds this does nothing, so callers don't need their own build check.
        if (!Debug.isDebugBuild)
            return;

        m_debugLoadText.text = "Loading: " + descriptor;
    }

    // Update is called once per frame
    void Update()
    {
        if (Game.Instance.m_gameDataLoaded)
            LoadLevelOrWorld();
        else
        {
            // Unscaled time keeps the tips rotating even when the game's time scale is slowed or
            // paused.
            m_loadingTextTimer.Update(Time.unscaledDeltaTime);

            if (m_loadingTextTimer.Done)
            {
                string text = s_loadingTexts[Globals.RandomInt(0, s_loadingTexts.Length - 1)];
                m_loadingText.text = I2.Loc.ScriptLocalization.Get(text);
                // The timer is reset only after a swap, so each tip stays up for a full interval.
                m_loadingTextTimer.Reset();
            }
        }
    }

    void LoadLevelOrWorld()
    {
        if (m_loadTriggered)
            return;
        m_loadTriggered = true;

        //Workaround for sudden exit during level
        if (Game.Instance.GamePreviouslyExitedOnLevelID != string.Empty)
        {
            // An ID that is not in LevelData skips recovery and falls through to the world map.
            if (LevelDataManager.LevelData.ContainsKey(Game.Instance.GamePreviouslyExitedOnLevelID))
            {
                LevelData previousLevelToRecoverFrom = LevelDataManager.LevelData[Game.Instance.GamePreviouslyExitedOnLevelID];

                // An event level is resumed only if the current event owns that level and is Live.
                // Each failing case opens the world map and returns early.
                if (previousLevelToRecoverFrom.IsEventLevel)
                {
                    BrataRen.MergeDragons.GGEventDefinition activeEvent = Singleton<BrataRen.MergeDragons.GGEventManager>.Instance.GetCurrentEvent();
                    if (activeEvent == null)
                    {
                        // If there is no active event, we can't go to the event level
                        Game.Instance.Request_LoadWorldMap();
                        return;
                    }
                    else
                    {
                        if(activeEvent.GetLevelId() == Game.Instance.GamePreviouslyExitedOnLevelID)
                        {
                            if (activeEvent.GetEventState() != BrataRen.MergeDragons.GGEventDefinition.EventState.Live)
                            {
                                // If the event is not live, we can't go to the event level
                                Game.Instance.Request_LoadWorldMap();
                                return;
                            }
                        }
                        else
                        {
                            // If closed during event, but a different event has become active, we can't go to the previous event level
                            Game.Instance.Request_LoadWorldMap();
                            return;
                        }
                    }
                }

                // If the save matches the current map version, the level is resumed. Otherwise a
                // non-home save and its backup are deleted, while a home area's files are kept and
                // an error is shown.
                if (Level.IsSaveFileMapVersionCurrent(Game.Instance.GamePreviouslyExitedOnLevelID))
                {
                    Game.Instance.LoadLevel(Game.Instance.GamePreviouslyExitedOnLevelID);
                    return;
                }
                else if (!previousLevelToRecoverFrom.IsAHomeArea)
                {
                    Level.DeleteSaveFileAndBackup(Game.Instance.GamePreviouslyExitedOnLevelID);
                }
                else
                {
                    GuiManager.ErrorMessage("Either the home area was not present, or it was an outdated version. Either way, we will not delete the save file or backup if either exist.");
                }

                // Clearing the ID stops the next launch from trying the same recovery again.
                Game.Instance.GamePreviouslyExitedOnLevelID = string.Empty;
            }
        }

        // This is the default path, reached when no level needs resuming or resuming was refused.
        Game.Instance.Request_LoadWorldMap();
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
