/*
 * Tracks a drawn object that is still being built and turns it into its target definition when the
 * build time runs out. Init or InitFromSaveData sets the target definition, the speed-up cost and
 * a build timer, and callers then feed time in through AddProgress. The first progress after a gap
 * attaches an in-world progress meter with a speed-up button, and Update removes that meter after
 * more than two frames with no progress. When the timer reports done, FinishBuilding marks the
 * build Done and replaces the object. A confirmed speed-up charges premium currency and moves the
 * timer forward with TimeTravelTo.
 */
using UnityEngine;

/// <summary>
/// The state of an "under construction" drawn object is maintained here. It is responsible
/// for updating the construction objects progress, and releasing the state and changing into
/// the DrawnObjectDefinition that is under construction.
/// </summary>
public class Component_Constructible : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake from the DrawnObject on the same GameObject; it supplies the progress bar,
    /// the effect position and the object that gets replaced.
    /// </summary>
    [HideInInspector]
    public DrawnObject m_foundation;

    public MatchObjectDefinition m_targetDefinition;
    public Timer m_timeLeft;

    #region Construction Progress State

    /// <summary>
    /// Set only in FinishBuilding; once true, AddProgress ignores further input, so the replacement
    /// happens once.
    /// </summary>
    public bool Done = false;
    private Component_ProgressMeter m_progressMeter;
    /// <summary>
    /// Reset to 0 by AddProgress and incremented by Update, so it counts frames since the last
    /// progress call.
    /// </summary>
    public int m_updatesSinceLastProgress = 0;

    /// <summary>
    /// Only affects how the finish looks: a sped-up build also shakes the camera.
    /// </summary>
    private bool m_spedUp = false;
    /// <summary>
    /// 99 holds only until Init or InitFromSaveData overwrites it.
    /// </summary>
    private int m_speedUpCost = 99;

    #endregion

    #region Monobehavior

    void Awake()
    {
        m_foundation = GetComponent<DrawnObject>();
    }

    #endregion

    #region Public Interface

    /// <summary>
    /// Must run before AddProgress, because that method uses m_timeLeft, which is only created here
    /// or in InitFromSaveData.
    /// </summary>
    public void Init(BuildMenu_ItemDefinition buildMenuData)
    {
        m_targetDefinition = buildMenuData.ObjectDef;
        m_speedUpCost = buildMenuData.SpeedUpCost;
        m_timeLeft = new Timer(buildMenuData.BuildTime_Hours, buildMenuData.BuildTime_Mins, buildMenuData.BuildTime_Seconds);
    }

    void Update()
    {
        // The meter lives only while progress keeps arriving: if progress stops, the counter
        // passes 2 on the third Update without progress and the bar is detached.
        m_updatesSinceLastProgress++;

        // Destroy Progress Meter
        if (m_progressMeter != null && m_updatesSinceLastProgress > 2)
        {
            m_progressMeter.DetachProgressBar();
            // Clearing the reference lets the next AddProgress attach a fresh meter.
            m_progressMeter = null;
        }
    }

    public void AddProgress(float secondsOfProgress)
    {
        if (Done)
            return;

        m_updatesSinceLastProgress = 0;
        if (m_progressMeter == null)
        {
			// The meter is created lazily on the first progress after a gap, and its speed-up
			// button is wired to Event_SpeedUpClicked.
			m_progressMeter = m_foundation.AttachProgressBar("NGUI_InWorld_ProgressMeter_Build", Callback_UpdateProgressMeter);
            m_progressMeter.TryInitSpeedUpButton(Event_SpeedUpClicked);
        }

        // The finish check runs after the timer update, so the call that uses up the remaining
        // time is also the one that finishes the build.
        m_timeLeft.Update(secondsOfProgress);

        // Finish Building
        if (m_timeLeft.Done)
            FinishBuilding();
    }

    public void Event_SpeedUpClicked()
    {
        // Only shows the confirmation dialog; nothing is charged until the dialog calls
        // Event_SpeedUpConfirmed.
        GuiManager.ShowModal_PurchaseConfirmation(I2.Loc.ScriptLocalization.Script.Dialog_SpeedUpConstruction_Title, I2.Loc.ScriptLocalization.Script.Dialog_SpeedUpConstruction_Body, CurrencyID.Premium, m_speedUpCost, false, Event_SpeedUpConfirmed);
    }

    public void Event_SpeedUpConfirmed()
    {
        // Purchase
        if (!Currencies.CanAfford(CurrencyID.Premium, m_speedUpCost))
        {
            // If the player can't afford the cost when confirming, the method stops here: nothing
            // is charged and the timer is untouched.
            GuiManager.ErrorMessage("Somehow confirmed a speed up when the player can't afford it. Cost: " + m_speedUpCost + " " + CurrencyID.Premium);
            return;
        }

        // Visuals / Effects
        m_spedUp = true;
        // Hides the speed-up button on the meter, if one is attached.
        if (m_progressMeter != null)
            m_progressMeter.ActivateSpeedUp();

        Globals.CreateFromPrefabAt("ParticleRoot_SpeedUp", m_foundation.DrawnObjectPosition);
        // This method never calls FinishBuilding; the build completes on the next AddProgress that
        // finds the timer done.
        m_timeLeft.TimeTravelTo(1.0f);

        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_SpeedUpBuild, m_foundation.Root);

        // Track and charge
        Currencies.Charge(CurrencyID.Premium, m_speedUpCost, BrataRen.MergeDragons.EnumEconSpendType.SPEEDUP, m_foundation.Definition, (long)m_foundation.GUID);

        // The spend is recorded twice: once with the level and a reason string, once as a build
        // speed-up.
        Track.SpendGems(Game.Instance.CurrentLevel.Data.LevelID, m_speedUpCost, "Build Speed Up");
        Track.SpendGems_SpeedUpBuild(m_speedUpCost);
    }

    #endregion

    #region Events

    public void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
    {
        // Each meter refresh reads the elapsed fraction of the build timer.
        uiProgressBar.value = m_timeLeft.PercentElapsed;
    }

    #endregion

    #region Private Interface

    void FinishBuilding()
    {
        // Set before the swap so that any later AddProgress on this component returns at once.
        Done = true;

        // Progress Meter
        if (m_progressMeter)
            m_progressMeter.DetachProgressBar();

        // Change Out Object
        DrawnObject obj = m_foundation.DestroyAndReplaceWith(m_targetDefinition, true);

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuildingFinished, 1.0f);

        // The camera shake marks only builds that were sped up.
        if (m_spedUp)
            Tween.ShakeCamera();
    }

    #endregion

    #region Save and Load

    public SaveData_Constructible GetSaveDataObject()
    {
        SaveData_Constructible data = new SaveData_Constructible();

        // The target is saved by prefab name and looked up again through
        // MatchObjectDefinition.Definitions on load, so that name must stay a key there.
        data.m_targetPrefabName = m_targetDefinition.PrefabName;
        data.m_timeLeft = m_timeLeft.GetSaveDataObject();

        // Speed up 
        data.m_speedUpCost = m_speedUpCost;

        return data;
    }

    /// <summary>
    /// Restores the three values GetSaveDataObject writes; m_spedUp is not saved, so a reloaded
    /// build has no meter until progress arrives and no finishing shake.
    /// </summary>
    public void InitFromSaveData(SaveData_Constructible data)
    {
        m_targetDefinition = MatchObjectDefinition.Definitions[data.m_targetPrefabName];
        m_timeLeft = new Timer(data.m_timeLeft);

        // Speed up 
        m_speedUpCost = data.m_speedUpCost;
    }

    #endregion
}
