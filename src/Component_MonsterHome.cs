/*
 * Runs a placed home that monsters enter to sleep or to relax, and then lets them out again.
 * Sleepers wait in order. The sleeper at the head of the list is timed by one shared TimeStamp of
 * SleepSeconds. When that time is up, the sleeper leaves with its work capacity refreshed, and the
 * next Update starts the full timer for the new head. Relaxers leave one at a time: by random
 * chance when the board has room, or when the home is tapped. A premium purchase sets a flag that
 * the next sleeper update turns into waking every sleeper with a capped bonus. Saving stores
 * monster GUIDs and the running appointment. After a load or an unsuspend, the elapsed cycles are
 * credited by waking that many sleepers.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_MonsterHome : MonoBehaviour
{
    public GameObject m_doorLocator;
    public GameObject m_chimneyLocator;

    /// <summary>
    /// Total bonus for a paid wake-all, split across every monster on the board in
    /// CalculateBonusWorkCapacityPerDragonForPurchaseWakeAll.
    /// </summary>
    private const int k_BONUS_WORK_CAPACITY_WHEN_PAYING_TO_WAKE = 100;
    /// <summary>
    /// Work capacity given to new players, shared among all monsters. It shrinks linearly to
    /// nothing as TotalDragonPower rises toward k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER.
    /// </summary>
    private const int k_NEW_PLAYER_BONUS_OVERALL_WORK_CAPACITY = 35;
    private const int k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER = 10;
    /// <summary>
    /// Ceiling on each per-dragon bonus, applied separately and again to the sum in
    /// SpedUp_WakeAllDragons.
    /// </summary>
    private const int k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON = 15;

    [HideInInspector]
    public DrawnObject m_drawnObject;

    public List<Monster> Sleepers = new List<Monster>();
    public List<Monster> Relaxers = new List<Monster>();

    /// <summary>
    /// Only this monster's time is counted. It is set to the head of Sleepers, and null means the
    /// next Update_Sleepers picks a head and restarts the timer.
    /// </summary>
    private Monster m_currentSleeper;
    /// <summary>
    /// Strength is truncated, so 3.7 gives room for 3 sleepers. Sleepers can still exceed this,
    /// because EnterHome does not check it.
    /// </summary>
    public int SoftCapacity { get { return (int)m_drawnObject.Strength; } }
    public bool HasSleepSpace { get { return Sleepers.Count < SoftCapacity; } }

    /// <summary>
    /// Every 1.4 seconds m_ellispisCount steps through 0..3, which animates the "Sleeping..." dots
    /// in the progress label.
    /// </summary>
    public Timer m_ellipsisTimer = new Timer(1.4f); 
    private int m_ellispisCount;

    /// <summary>
    /// One appointment is reused for each sleeper in turn. It is null until the first sleeper
    /// starts or a saved appointment is loaded.
    /// </summary>
    TimeStamp m_sleepAppointmentFinishTime;

    Component_ProgressMeter m_progressMeter;
    Component_ProgressMeterRider m_progressMeterRider;
    /// <summary>
    /// Gems charged per remaining minute of the current sleeper only; see GetSpeedUpCost.
    /// </summary>
    float m_speedUpCostPerMinute = 0.5f;
    /// <summary>
    /// Price shown in the confirmation dialog, kept so that the confirm charges exactly what was
    /// shown.
    /// </summary>
    int m_agreedUponSpeedUpCost = 1;
    bool m_spedUp;

    ParticleSystem m_zzzParticles;
    ParticleSystem m_chimneySmoke;

    /// <summary>
    /// Limits the enter and exit sounds to one, when several monsters move in the same frame.
    /// </summary>
    bool m_playedEnterExitSoundThisFrame;

    private float SleepSeconds
    {
        get
        {
            // FloatRegister2 is read as minutes. For example, 30 minutes gives 1800 seconds, and a
            // 20 percent alarm clock reduction turns that into 1800 * 0.8 = 1440 seconds.
            float baseSleep = m_drawnObject.Definition.FloatRegister2 * 60f;
            
            float reductionFromAlarmClocks = GGAlarmClockManager.GetSleepReduction();
            return baseSleep * (1f - (reductionFromAlarmClocks / 100f));
        }
    }

    // ----------------
    #region AppConfig - Removable

    UILabel ProgressBar_Header
    {
        get
        {
            if (m_progressMeterRider == null)
                return null;
            return m_progressMeterRider.OptionalLabel_1;
        }
    }

    UILabel ProgressBar_Time
    {
        get
        {
            if (m_progressMeterRider == null)
                return null;
            return m_progressMeterRider.OptionalLabel_2;
        }
    }

    #endregion
    // ----------------

    void Awake()
    {
        m_drawnObject = GetComponent<DrawnObject>();
    }

    void Start()
    {
        // Credits sleep time that passed while the game was closed. It needs the appointment that
        // InitFromSaveData restored before Start.
        if (m_drawnObject.LoadedFromSave)
            CheckForAppointmentProgress();
    }

    public int GetSleepDiscount() {
        return (int)m_drawnObject.Definition.FloatRegister3;
    }

    // ----------------------------
    void TryStartSleepParticles()
    {
        if(m_zzzParticles == null)
        {
            // The particle system is created lazily from a prefab and parented to the door. Later
            // calls only restart it if it has stopped, clearing old particles first.
            m_zzzParticles = Globals.CreateFromPrefabAt("ParticleRoot_Zzz", m_doorLocator.transform.position).GetComponentInChildren<ParticleSystem>();
            m_zzzParticles.transform.parent = m_doorLocator.transform;
        }
        else if(m_zzzParticles.isStopped)
        {
            m_zzzParticles.Clear();
            m_zzzParticles.Play();
        }
    }

    void TryStopSleepParticles()
    {
        if(m_zzzParticles && m_zzzParticles.isPlaying)
            m_zzzParticles.Stop();
    }
    // ----------------------
    void TryStartSmokeParticles()
    {
        if(m_chimneySmoke == null)
        {
            // Same lazy create-or-restart pattern as the sleep particles, placed at the chimney
            // and shown while anyone is relaxing.
            m_chimneySmoke = Globals.CreateFromPrefabAt("ParticleRoot_ChimneySmoke", m_chimneyLocator.transform.position).GetComponentInChildren<ParticleSystem>();
            m_chimneySmoke.transform.parent = m_chimneyLocator.transform;
        }
        else if(m_chimneySmoke.isStopped)
        {
            m_chimneySmoke.Clear();
            m_chimneySmoke.Play();
        }
    }

    void TryStopSmokeParticles()
    {
        if(m_chimneySmoke && m_chimneySmoke.isPlaying)
            m_chimneySmoke.Stop();
    }
    
    // ----------------------

    void CheckForAppointmentProgress()
    {
        if (m_sleepAppointmentFinishTime == null)
			return;
        // The returned count is used as the number of sleepers to wake. Zero means no full cycle
        // has passed, and a negative count is reported as an error and ignored.
        int secs = m_sleepAppointmentFinishTime.Appointment_GetElapsedCycles((int)SleepSeconds, true);
        if (secs <= 0)
        {
            if (secs < 0)
                GuiManager.ErrorMessage("Energy Appointment wants to credit the player with negative energy. Something is wrong!");
            return;
        }

        Wake_N_Sleepers(secs);
    }

    void Update()
    {
        // With another sleeping version configured, the home only drives its particles, and
        // sleepers and relaxers are never timed or ejected here.
        if (MergeDragonsAppConfig.DRAGON_SLEEPING_VERSION != 0)
        {
            Update_Particles();
            return;
        }

        m_playedEnterExitSoundThisFrame = false;

        if (Sleepers.Count > 0)
            Update_Sleepers();

        if (Relaxers.Count > 0)
            Update_Relaxers();

        Update_Particles();
    }

    void Update_Particles()
    {
        if (Sleepers.Count > 0)
            TryStartSleepParticles();
        else TryStopSleepParticles();

        if (Relaxers.Count > 0)
            TryStartSmokeParticles();
        else TryStopSmokeParticles();
    }

    void Update_Relaxers()
    {
        // A relaxer only leaves if one more active monster still fits on the board. Then it has a
        // 5 percent chance per frame, so at 60 fps it leaves after about a third of a second on
        // average.
        if (Monster.WouldBoardBeTooFullOfActiveMonstersWithNMore(1))
            return;

        if (!Globals.Chance(0.05f))
            return;

        EjectARelaxer(false);
    }

    public void EjectARelaxer(bool tryShout)
    {
        if (Relaxers.Count == 0)
            return;

        // Relaxers leave in the order they entered.
        Monster m = Relaxers[0];
        Relaxers.RemoveAt(0);
        // Callers of ExitHome must remove the monster from its list first, as done here.
        ExitHome(m, true, true);

        if (Globals.Chance(0.5f))
            Shouts.Shout(ShoutCategoryID.Hi, ShoutPrefabID.FloatingTextPro_ShoutYelloPurple, m);
    }

    public void Tapped()
    {
        EjectARelaxer(true);
    }

    void Update_Sleepers()
    {
        if (m_spedUp)
        {
            // The purchase from Event_SpeedUpConfirmed is applied here on the next frame that has
            // sleepers. The meter update then detaches the bar, because the current sleeper is now
            // null.
            SpedUp_WakeAllDragons();
            UpdateProgressMeterPresence();
            return;
        }
        else
        {
            // A null current sleeper means either a fresh queue or the previous one just finished.
            // TrySetNextSleeper restarts the timer for the new head.
            if (m_currentSleeper == null)
                TrySetNextSleeper();
            else Update_Sleeper();
        }

        m_ellipsisTimer.Update(Time.deltaTime);
        if(m_ellipsisTimer.Done)
        {
            m_ellispisCount++;
            m_ellispisCount %= 4;
            m_ellipsisTimer.Reset();
        }
    }

    /// <summary>
    /// Monsters leave without RefreshWorkCapacity, so they get no rested energy. Sleepers do not
    /// wander; relaxers do.
    /// </summary>
    public void EjectAllMonstersWithoutRest()
    {
        foreach (Monster m in Sleepers)
            ExitHome(m, true, false);
        Sleepers.Clear();
        m_currentSleeper = null;

        foreach (Monster m in Relaxers)
            ExitHome(m, true, true);
        Relaxers.Clear();
    }

    public void ForceDragonOutOfHome(Monster dragon, bool spreadOut, bool setToWander)
    {
        if (Relaxers.Contains(dragon))
        {
            if (dragon.HomeCurrentlyInside != this)
                GuiManager.ErrorMessage("Trying to force a dragon out of a home that the Monster.HomeCurrentlyInside doesn't think it's in.");

            Relaxers.Remove(dragon);
            ExitHome(dragon, spreadOut, setToWander);
        }
        else if (Sleepers.Contains(dragon))
        {
            if (dragon.HomeCurrentlyInside != this)
                GuiManager.ErrorMessage("Trying to force a dragon out of a home that the Monster.HomeCurrentlyInside doesn't think it's in.");

            // Clearing the current sleeper makes the next Update start a fresh full timer for
            // whoever is at the head.
            if (m_currentSleeper == dragon)
                m_currentSleeper = null;

            Sleepers.Remove(dragon);
            ExitHome(dragon, spreadOut, setToWander);
        }
        else GuiManager.ErrorMessage("Trying to force a dragon out of a home that it's not in.");
    }

    public void SpedUp_WakeAllDragons()
    {
        int totalDrags = Sleepers.Count;
        // The dragon count is only checked for zero. The amount itself comes from the total number
        // of monsters on the board.
        int bonusGainPerMonsterFromSpeedUp = CalculateBonusWorkCapacityPerDragonForPurchaseWakeAll(totalDrags);
        int bonusForNewPlayers = GetNewPlayerBonusEnergyForSingleDragon();
        int total = bonusGainPerMonsterFromSpeedUp + bonusForNewPlayers;
        // Each part is capped at 15 on its own, and then the sum is capped again. For example, 12
        // plus 8 becomes 15.
        if (total > k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON)
            total = k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON;

        foreach (Monster m in Sleepers)
        {
            m.RefreshWorkCapacity(total);
            ExitHome(m, true, false);
        }
        Sleepers.Clear();
        m_currentSleeper = null;
        // The flag is cleared here so that the purchase wakes sleepers only once.
        m_spedUp = false;

        FloatingText.CreateInfoText(I2.Loc.ScriptLocalization.Script.Info_BonusEnergy, InfoTextColorID.Green, m_drawnObject);
    }

    private int CalculateBonusWorkCapacityPerDragonForPurchaseWakeAll(int forNumDragons)
    {
        // prevent a /0
        if (Monster.NumMonsters == 0 || forNumDragons == 0)
            return 0;

        // Integer split of 100 over all monsters. For example, 8 monsters give 12; 4 monsters give
        // 25, capped to 15; 200 monsters give 0, raised to 1.
        int bonusRatio = (int)((float)k_BONUS_WORK_CAPACITY_WHEN_PAYING_TO_WAKE / Monster.NumMonsters);
        if (bonusRatio < 1)
            bonusRatio = 1;
        if (bonusRatio > k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON)
            bonusRatio = k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON;

        return bonusRatio;
    }

    private int GetNewPlayerBonusEnergyForSingleDragon()
    {
        if (Monster.NumMonsters == 0 || Monster.TotalDragonPower >= k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER)
            return 0;

        // Example: with power 4 and 3 monsters, the remaining power is 6 and the ratio is 0.6.
        // That gives a bonus of 21, then 21/3 = 7, plus 1 = 8 per dragon. With power 0 and one
        // monster it would be 36, which is capped to 15.
        float remainingToGetToNewPlayerBonuses = k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER - Monster.TotalDragonPower;
        float ratioOfTotalBonusStillAvail = remainingToGetToNewPlayerBonuses / (float)k_NEW_PLAYER_BONUS_ENDS_AT_DRAGON_POWER;

        float currentBonusForNewPlayers = k_NEW_PLAYER_BONUS_OVERALL_WORK_CAPACITY;
        currentBonusForNewPlayers = ratioOfTotalBonusStillAvail * (float)k_NEW_PLAYER_BONUS_OVERALL_WORK_CAPACITY;

        int bonusPerDragon = (int)(currentBonusForNewPlayers / Monster.NumMonsters) + 1;

        if (bonusPerDragon > k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON)
            bonusPerDragon = k_BONUS_WORK_CAPACITY_CAP_PER_DRAGON;
        return bonusPerDragon;
    }

    private int Wake_N_Sleepers(int numToWake, int bonusEnergy = 0)
    {
        if (numToWake == 0)
            return 0;
        int currentWakeCount = 0;
        // Wakes from the front of the queue. For example, with 3 sleepers and numToWake 5, all 3
        // leave, RemoveRange(0, 3) empties the list, and 3 is returned.
        foreach (Monster m in Sleepers)
        {
            m.RefreshWorkCapacity(bonusEnergy);
            ExitHome(m, true, false);
            currentWakeCount += 1;
            if (currentWakeCount >= numToWake)
            {
                break;
            }
        }

        // Removal happens after the loop, because changing Sleepers inside foreach would throw.
        Sleepers.RemoveRange(0, currentWakeCount);

        // The new head becomes current without resetting the appointment, so it continues the
        // existing timer instead of starting a fresh one.
        m_currentSleeper = Sleepers.Count <= 0 ? null : Sleepers[0];
        return currentWakeCount;
    }

    void Update_Sleeper()
    {
        if (m_sleepAppointmentFinishTime.Done)
            SleeperDone();

        UpdateProgressMeterPresence();
    }

    void UpdateProgressMeterPresence()
    {
        if (m_progressMeter == null)
        {
            if (m_currentSleeper != null)
            {
                // The bar is attached only when a current sleeper exists, and detached once none
                // remains. The rider's labels and the speed-up button are wired here once.
                m_progressMeter = m_drawnObject.AttachProgressBar("NGUI_InWorld_ProgressMeter_Sleep", Callback_UpdateProgressMeter, false, 0f, null);
                m_progressMeterRider = m_progressMeter.m_progressBar.GetComponent<Component_ProgressMeterRider>();
                m_progressMeter.TryInitSpeedUpButton(Event_SpeedUpClicked);

                UpdateMonsterHomeRewardedVideoOverlay();
            }
        }
        else if (m_currentSleeper == null && m_progressMeter != null)
        {
            m_progressMeter.DetachProgressBar();
            m_progressMeter = null;
            m_progressMeterRider = null;
        }
    }

    public void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
    {
        float currentCount = m_sleepAppointmentFinishTime.SecondsLeft;
        // Fraction of the current sleep already done. For example, with SleepSeconds 1440 and 360
        // left, the value is (1440 - 360) / 1440 = 0.75.
        uiProgressBar.value = (SleepSeconds - currentCount) / SleepSeconds;

        string timeText = Timer.GetDisplayString(currentCount, false);

        string ellipsis = I2.Loc.ScriptLocalization.Script.Sleeping + k_ellipses[m_ellispisCount];
        // With more than one sleeper the count is shown in front, as in "(3) Sleeping..".
        if (Sleepers.Count > 1)
            ellipsis = "(" + Sleepers.Count + ") " + ellipsis;

        if (ProgressBar_Time != null)
        {
            ProgressBar_Time.text = timeText;

            ProgressBar_Header.text = ellipsis;
        }
    }

    private static string[] k_ellipses = new string[] { "", ".", "..", "..." };

    void SleeperDone()
    {
        int bonusForNewPlayers = GetNewPlayerBonusEnergyForSingleDragon();
        m_currentSleeper.RefreshWorkCapacity(bonusForNewPlayers);

        // The monster wanders only when the board is already too full of active monsters. It is
        // not spread out, so it stays at the door.
        Sleepers.Remove(m_currentSleeper);
        bool toWander = Monster.IsBoardTooFullOfActiveMonsters();
        ExitHome(m_currentSleeper, false, toWander);
        m_currentSleeper = null;
    }

    void TrySetNextSleeper()
    {
        if (Sleepers.Count == 0) return;
        m_currentSleeper = Sleepers[0];
        // The TimeStamp is created once and then reset to a full SleepSeconds for each new
        // sleeper.
        if (m_sleepAppointmentFinishTime == null)
            m_sleepAppointmentFinishTime = new TimeStamp((int)SleepSeconds);
        else
            m_sleepAppointmentFinishTime.ResetTo((int)SleepSeconds);
    }

    public void EnterHome(Monster monster, HomeEnterReasonID reason, bool loadedFromSave)
    {
        if (reason == HomeEnterReasonID.Sleep)
        {
            Sleepers.Add(monster);

            // Setting this after a load keeps TrySetNextSleeper from calling ResetTo, which would
            // throw away the saved remaining time.
            if (loadedFromSave && Sleepers.Count == 1 && m_sleepAppointmentFinishTime != null)
                m_currentSleeper = monster; // the first monster is always the current one. this is an optional backup.
        }
        else if (reason == HomeEnterReasonID.Relax)
        {
            Relaxers.Add(monster);
            TomeTip.ShowGameTip(GameTipTypeID.Tip_DragonsChill);
        }
        else GuiManager.ErrorMessage("Unhandled HomeEnterReasonID in EnterHome: " + reason);

        monster.HomeCurrentlyInside = this;
        // The monster is deactivated while inside and reactivated in ExitHome.
        monster.SetActiveState(false);

        if (!m_playedEnterExitSoundThisFrame && Game.Instance.CurrentLevel.LoadComplete)
        {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_MonsterEnterHome, m_drawnObject.Root);
            m_playedEnterExitSoundThisFrame = true;
        }

        // Tweens, tips and the rewarded-video overlay apply only to entries made during play, not
        // to monsters restored while the level loads.
        if (!loadedFromSave && Game.Instance.CurrentLevel.LoadComplete)
        {
            Tween.StopTweensOn(monster);
            ShowSleepGameTips();
            UpdateMonsterHomeRewardedVideoOverlay();
        }
    }

    void ShowSleepGameTips()
    {
        if (Monster.ActiveMonsters.Count == 0) // don't show sleep transitioner if there are monsters outside
        {
            bool shownAnything = false;
            // Only one tip is tried at a time: all asleep for more than one sleeper, then many
            // asleep for 5 or more. If neither shows, the dragons-asleep headline, a music
            // fade-out and the wind loot notice run instead.
            if (Sleepers.Count > 1)
                shownAnything = TomeTip.ShowGameTip(GameTipTypeID.Tip_AllAsleep);

            if (!shownAnything && Sleepers.Count >= 5)
                shownAnything = TomeTip.ShowGameTip(GameTipTypeID.Tip_ManySleep);

            if (!shownAnything)
            {
                Singleton<InLevel_UIEventHandler>.Instance.Headline_DragonsAsleep_Transitioner.Show(false);
                Singleton<InLevel_UIEventHandler>.Instance.Headline_DragonsAsleep_WorldMapArrowReminder.Show();

                MusicManager.AudioPlayer.FadeOut(5f, 0f, true);

                if(Game.Instance.CurrentLevel.Data.WindLootData != null)
                    Game.Instance.CurrentLevel.Data.WindLootData.AllCampMonstersAsleep();
            }
        }
    }

    public void ForceWakeUpDragons(int count)
    {
        int clickRewardBonus = 5;
        // A fixed bonus of 5 per woken dragon. The returned count can be below the count asked for
        // when fewer are asleep.
        int actual = Wake_N_Sleepers(count, clickRewardBonus);
        UpdateProgressMeterPresence();

        FloatingText.CreateInfoText(string.Format(I2.Loc.ScriptLocalization.Script.Rewarded_Woke_Up_N_Dragons, actual), InfoTextColorID.Blue, m_drawnObject);
    }

    public void ForceWakeAllDragons()
    {
        foreach (Monster m in Sleepers)
        {
            // The new-player bonus is recomputed for each sleeper, while relaxers below get a
            // refresh with no bonus.
            m.RefreshWorkCapacity(GetNewPlayerBonusEnergyForSingleDragon());
            ExitHome(m, true, false);
        }

        Sleepers.Clear();
        m_currentSleeper = null;
        UpdateProgressMeterPresence();

        foreach (Monster m in Relaxers)
        {
            m.RefreshWorkCapacity(0);
            ExitHome(m, true, false);
        }

        Relaxers.Clear();
    }

    public static void AwakeAllDragons()
    {
        List<Component_MonsterHome> homes = Component_MonsterHome.GetAllMonsterHomes();
        if (homes == null)
            return;

        foreach (Component_MonsterHome h in homes)
            h.ForceWakeAllDragons();
    }

    static void UpdateMonsterHomeRewardedVideoOverlay()
    {
        if (!MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED)
            return;

        // The overlay is only offered when no monster is active on the board.
        if (Monster.ActiveMonsters.Count != 0)
            return;

        bool canShowVideo = GGAds.CanShowRewardedVideo();
        bool overlayIsShowing = Component_SleepingBar.activeRewardedVideoButton != null;

        if (canShowVideo && !overlayIsShowing)
        {
            List<Component_MonsterHome> allHomes = Component_MonsterHome.GetAllMonsterHomes();
            // The first home with more than one sleeper is picked. It needs an attached progress
            // meter rider for the button to appear.
            Component_MonsterHome videoCanditateHome = GetRewardedVideoCandidateHome(allHomes);

            if (videoCanditateHome != null)
                ShowRewardedVideoOverlay(videoCanditateHome);
        }
    }

    static void ShowRewardedVideoOverlay(Component_MonsterHome videoCanditateHome)
    {
        Component_ProgressMeterRider prog = videoCanditateHome.m_progressMeterRider;
        if (prog == null)
            return;

        Component_SleepingBar sleepBar = prog.GetComponent<Component_SleepingBar>();
        if (sleepBar != null)
            sleepBar.ShowRewardedVideoButton(videoCanditateHome);
    }

    static Component_MonsterHome GetRewardedVideoCandidateHome(List<Component_MonsterHome> allHomes)
    {
        if (allHomes == null)
            return null;
        foreach (Component_MonsterHome h in allHomes)
        {
            if (h.Sleepers.Count > 1)
                return h;
        }

        return null;
    }

    public static List<Component_MonsterHome> GetAllMonsterHomes()
    {
        // Returns null rather than an empty list when there are no houses, so callers check for
        // null. Houses without this component are skipped.
        if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
            return null;

        List<DrawnObject> homes = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
        if (homes == null)
            return null;
        List<Component_MonsterHome> output = new List<Component_MonsterHome>();
        foreach (DrawnObject d in homes)
        {
            Component_MonsterHome m = d.GetComponent<Component_MonsterHome>();
            if (m != null)
                output.Add(m);
        }

        return output;
    }

    public void ExitHome(Monster monster, bool spreadOut, bool setToWander)
    {
        // The exit is animated on the home, and the monster appears at the door before ExitedHome
        // runs. HomeCurrentlyInside is cleared last.
        ObjectAnim.PlaySpawnedSomething(m_drawnObject);

        if (!m_playedEnterExitSoundThisFrame)
        {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_MonsterExitHome, m_drawnObject.Root);
            m_playedEnterExitSoundThisFrame = true;
        }

        monster.SetActiveState(true);
        monster.SetDrawnPosition(m_doorLocator.transform.position);
        ObjectAnim.PlayNewObjectAppear(monster, true);
        monster.ExitedHome(setToWander, m_drawnObject);
        monster.HomeCurrentlyInside = null;

        if (spreadOut)
            Globals.SwoopDropToFreeMetaCell(monster);

        Singleton<MusicManager>.Instance.TryStartOrContinueTrack();
    }

    private int GetSpeedUpCost()
    {
        if (Sleepers.Count == 0) return 0;
        // The current sleeper costs 0.5 gem per minute left. Each waiting sleeper adds its full
        // sleep time in minutes without that factor. For example, 600 seconds left with 2 waiting
        // sleepers of 1800 seconds gives 5 + 2 * 30 = 65 gems.
        float costRaw = (m_speedUpCostPerMinute * (m_sleepAppointmentFinishTime.SecondsLeft / 60)) +
                        ((Sleepers.Count - 1) * (SleepSeconds / 60));

        int cost = (int)costRaw;
        if (cost <= 0) cost = 1; // minimum one gem to speed up

        return cost;
    }

    public void Event_SpeedUpClicked()
    {
        // The cost is fixed at click time so that the dialog and the charge agree.
        m_agreedUponSpeedUpCost = GetSpeedUpCost();
        GuiManager.ShowModal_PurchaseConfirmation(I2.Loc.ScriptLocalization.Script.Dialog_WakeAll_Title,
            I2.Loc.ScriptLocalization.Script.Dialog_WakeAll_Body, CurrencyID.Premium,
            m_agreedUponSpeedUpCost, false, Event_SpeedUpConfirmed);
    }

    public void Event_SpeedUpConfirmed()
    {
        // Affordability is checked again, because the dialog could stay open while the balance
        // changes.
        if (!Currencies.CanAfford(CurrencyID.Premium, m_agreedUponSpeedUpCost))
        {
            GuiManager.ErrorMessage("Somehow confirmed a speed up when the player can't afford it. Cost: " + (m_agreedUponSpeedUpCost) + " " + CurrencyID.Premium);
            return;
        }

        // Waking is deferred to Update_Sleepers, while the effects, the charge and the tracking
        // happen now.
        m_spedUp = true;
        if (m_progressMeter != null)
            m_progressMeter.ActivateSpeedUp();

        Globals.CreateFromPrefabAt("ParticleRoot_SpeedUp", m_drawnObject.DrawnObjectPosition);

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WakeDragons, 1f);

        Currencies.Charge(CurrencyID.Premium, m_agreedUponSpeedUpCost, EnumEconSpendType.WAKE_UP, m_drawnObject.Definition, (long)m_drawnObject.GUID);
        Track.SpendGems(Game.Instance.CurrentLevel.Data.LevelID, m_agreedUponSpeedUpCost, "Sleep Speed Up");
        Track.SpendGems_SpeedUpSleep(m_agreedUponSpeedUpCost);
    }

    #region AppLifecycleRoutines

    public static void Application_UnSuspended()
    {
        if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.MonsterHouse))
            return;
        List<DrawnObject> houses = DrawnObject.CategoryObjects[CategoryID.MonsterHouse];
        Component_MonsterHome home = null;
        foreach (DrawnObject d in houses)
        {
            // Each house credits the sleep cycles that elapsed while the app was suspended.
            home = d.GetComponent<Component_MonsterHome>();
            if (home == null)
                GuiManager.ErrorMessage("Monster Home Component is NULL when it should not be.");
            else home.UnSuspended();
        }
    }

    public void UnSuspended()
    {
        CheckForAppointmentProgress();
    }

    #endregion

    #region Save / Load

    public float GetSleepSecondsLeftForAllOccupants()
    {
        float total = 0;
        // Example: 300 seconds left for the current sleeper and 3 sleepers with SleepSeconds 1440
        // give 300 + 2 * 1440 = 3180.
        if (m_currentSleeper != null && m_sleepAppointmentFinishTime != null && m_sleepAppointmentFinishTime.Going)
            total += m_sleepAppointmentFinishTime.SecondsLeft;

        if (Sleepers.Count > 1)
        { //the first sleeper is dealt with above
            int additionalSleepers = Sleepers.Count - 1;
            total += additionalSleepers * SleepSeconds;
        }

        return total;
    }

    public SaveData_MonsterHome GetSaveDataObject()
    {
        SaveData_MonsterHome data = new SaveData_MonsterHome();

        // Empty lists are saved as null, and InitFromSaveData skips null lists.
        if (Sleepers != null && Sleepers.Count > 0)
        {
            data.m_sleeperGuids = new List<ulong>();
            foreach (Monster m in Sleepers)
                data.m_sleeperGuids.Add(m.GUID);
        }

        if (Relaxers != null && Relaxers.Count > 0)
        {
            data.m_relaxerGuids = new List<ulong>();
            foreach (Monster m in Relaxers)
                data.m_relaxerGuids.Add(m.GUID);
        }

        // The appointment is saved only while someone is asleep.
        if (m_sleepAppointmentFinishTime != null && Sleepers != null && Sleepers.Count > 0)
        {
            data.m_existsSleepAppt = true;
            data.m_sleepTimeAppointment = m_sleepAppointmentFinishTime.GetSaveDataObject();
        }
        else
            data.m_existsSleepAppt = false;

        return data;
    }

    public void InitFromSaveData(SaveData_MonsterHome data)
    {
        if (data.m_sleeperGuids != null)
        {
            // Only records which home each saved monster belongs to, keyed by monster GUID. The
            // lists here are not filled by this method.
            foreach (ulong id in data.m_sleeperGuids)
                Monster.LoadingSleeperToHomeGuidMap.Add(id, m_drawnObject.GUID);
        }
        if (data.m_relaxerGuids != null)
        {
            foreach (ulong id in data.m_relaxerGuids)
                Monster.LoadingRelaxerToHomeGuidMap.Add(id, m_drawnObject.GUID);
        }
        if (data.m_existsSleepAppt)
            m_sleepAppointmentFinishTime = new TimeStamp(data.m_sleepTimeAppointment);
    }

    #endregion
}
