/*
 * Drives a loading gauge from weighted load steps. The first IncLoadProgress call builds the step
 * list with fixed weights, sums them, and gives each step its share of the total. Each call then
 * records one step's completed fraction, adds up every step's share times its fraction, and sends
 * that total to GameLoader. CleanUpAfterLoad empties and releases the list when loading is over.
 */
using System.Collections.Generic;

public class LoadScript {
    /// <summary>
    /// Lookups scan this list in insertion order, and the first entry with a matching ID wins.
    /// </summary>
    public static List<LoadScript> Scripts = new List<LoadScript>();
    /// <summary>
    /// Summed once in InitLoadScriptObjects, and every m_loadBarAmount is divided by it.
    /// </summary>
    public static float TotalLoadWeight = 0f;
    public static bool m_initialized = false;

    public LoadScriptID m_scriptID;
    public float m_loadWeight;                  //Amount of time the script takes, to help dispense gauge incrementation
    public float m_loadBarAmount;               //normalized value of script's weight
    public float m_percentComplete;             //fraction of the script that has loaded
    
    public LoadScript(LoadScriptID id, float loadWeight) {
        m_scriptID = id;
        m_loadWeight = loadWeight;
    }

    /// <summary>
    /// MatchObjectDefinitions has weight 6 out of a total of 43.6, giving a share of about 0.138.
    /// At m_percentComplete 0.5 it adds about 0.069 to the gauge.
    /// </summary>
    public float CurrentContributionToBarFill {
        get { return m_percentComplete * m_loadBarAmount; }
    }

    public static void CleanUpAfterLoad() {
        Scripts.Clear();
        Scripts = null;
    }

    
    /// <summary>
    /// The normalizing pass runs only after every step is added and the total is known, so the
    /// shares sum to 1.
    /// </summary>
    private static void InitLoadScriptObjects() {
        m_initialized = true;

        //ADD SCRIPTS TO THE QUEUE
        Scripts.Add(new LoadScript(LoadScriptID.ABTest, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.Events, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.Billing, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.Globals, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.LocText, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.TomeTips, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.PrimeTilesets, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.Currencies, 1f));

        Scripts.Add(new LoadScript(LoadScriptID.LootTables, 2f));
        Scripts.Add(new LoadScript(LoadScriptID.MatchRecipes, 2f));
        Scripts.Add(new LoadScript(LoadScriptID.MatchObjectDefinitions, 6f));
        Scripts.Add(new LoadScript(LoadScriptID.ProjectileDefinitions, 2f));
        Scripts.Add(new LoadScript(LoadScriptID.MonsterDefinitions, 4f));
        Scripts.Add(new LoadScript(LoadScriptID.EnemyDefinitions, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.EnemyScenarioDefinitions, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.LevelData, 3f));
        Scripts.Add(new LoadScript(LoadScriptID.BuildMenu_ItemDefinitions, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.ShopMenu_ItemDefinitions, 1f));

    	Scripts.Add(new LoadScript(LoadScriptID.Goals, 3f));
		Scripts.Add(new LoadScript(LoadScriptID.Shouts, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.RetentionChests, 1f));

        Scripts.Add(new LoadScript(LoadScriptID.EggNestChestMap, 0.5f));
        Scripts.Add(new LoadScript(LoadScriptID.MatchRecipeCleanup, 1f));


        //DB deps
        Scripts.Add(new LoadScript(LoadScriptID.LoadPlayerData, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.LoadAllOwnedMonsters, 1f));
        Scripts.Add(new LoadScript(LoadScriptID.LoadTutorial, 0.5f));
        Scripts.Add(new LoadScript(LoadScriptID.LoadObjectDefState, 2f));
        Scripts.Add(new LoadScript(LoadScriptID.LoadInnerMetrics, 0.2f));
        Scripts.Add(new LoadScript(LoadScriptID.LoadSettings, 0.2f));
        Scripts.Add(new LoadScript(LoadScriptID.TimedShopMenu_ItemDefinitions, 1f));
        Scripts.Add( new LoadScript(LoadScriptID.SleepingTimeData, 0.2f));

        //Now that all scripts are added...calculate the totals
        foreach(LoadScript curScript in Scripts)
            TotalLoadWeight += curScript.m_loadWeight;

        //calculate the normalized versions
        foreach(LoadScript curScript in Scripts)
            curScript.m_loadBarAmount = curScript.m_loadWeight / TotalLoadWeight;
    }

    /// <summary>
    /// Builds the list on first use. The default fraction of 1 marks the step finished. The
    /// fraction replaces the old value rather than adding to it, so reporting a lower value moves
    /// the gauge back.
    /// </summary>
    public static void IncLoadProgress(LoadScriptID scriptID, float percentOfScriptLoaded = 1f)
    {
        if (!m_initialized)
            InitLoadScriptObjects();

        //Update the load progress of the particular script
        UpdateLoadProgressOfScript(scriptID, percentOfScriptLoaded);

        //Now calc the overall progress and assign that our gauge
        float gaugeValue = GetTotalLoadProgress();
        // Progress is recorded even when no GameLoader exists; only the gauge update is skipped.
        if (GameLoader.Instance != null)
            GameLoader.Instance.SetLoadProgressTo(gaugeValue);

    }

    /// <summary>
    /// An ID missing from the list changes nothing and shows an error through GuiManager.
    /// </summary>
    private static void UpdateLoadProgressOfScript(LoadScriptID id, float percentComplete)
    {
        foreach(LoadScript curScript in Scripts)
        {
            if (curScript.m_scriptID == id)
            {
                curScript.m_percentComplete = percentComplete;
                return;
            }
        }

        GuiManager.ErrorMessage("Script not present in LoadScript.cs: " + id.ToString());
    }

    /// <summary>
    /// Returns 1 once every step has reported 1, and less while any step is partial.
    /// </summary>
    private static float GetTotalLoadProgress()
    {
        float gaugeValue = 0;

        foreach(LoadScript curScript in Scripts)
            gaugeValue += curScript.CurrentContributionToBarFill;

        return gaugeValue;
    }
}
