/*
 * Keeps the game's live-event state. It asks the backend for the active live event and turns the
 * reply into either a standard event definition or a leaderboard competition definition. It keeps
 * one save record per event in static lists, which OnLoad and OnSave swap with the player save
 * object. Other game code queries and updates those records (started, teased and promo flags,
 * event currency, competition entry, and the end-of-event and double-offer popups), and each
 * change is followed by GGSaveLoad.SavePlayerData. Init must run first so the request is made, and
 * IsEventLoaded turns true once either callback has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using I2.Loc;
using UnityEngine;

namespace BrataRen.MergeDragons {
    /// <summary>
    /// Reached elsewhere in this class through Singleton&lt;GGEventManager&gt;.Instance. Instance
    /// fields hold the event loaded in this session, while the static fields hold data shared with
    /// the save object.
    /// </summary>
    public class GGEventManager : Singleton<GGEventManager>
    {
        public GGEventManager()
        {
           
        }

        /// <summary>
        /// Starts the asynchronous live-event request. The definitions and the current save records
        /// stay null until OnEventSuccess runs.
        /// </summary>
        public void Init()
        {
            LoadEvent();
        }

        private GGEventDefinition eventDefinition;
        private GGCompetitionDefinition competitionDefinition;
        private GGTimedEventOffer timedEventOffer;
        /// <summary>
        /// OnLoad replaces this list with the save object's list reference. Records added later
        /// therefore go into that same list instance, which OnSave hands back.
        /// </summary>
        private static List<SaveData_Event> userEventData = new List<SaveData_Event>();
        private static List<SaveData_Event_Challenge> userEventData_Challenge = new List<SaveData_Event_Challenge>();

        /// <summary>
        /// Set true by both the success and the error callback, so it means the request finished,
        /// not that an event exists.
        /// </summary>
        private bool _isEventLoaded = false;

        /// <summary>
        /// Records for the event loaded this session. They are also elements of the static lists,
        /// so changes made through these fields are saved along with those lists.
        /// </summary>
        private SaveData_Event currentEventSaveData;
        private SaveData_Event_Challenge currentEventSaveData_Challenge;

        /// <summary>
        /// numberOfSpins counts recorded spins and riggedSpinNumber is the target drawn by
        /// IsNextSpinRigged, where -1 means none has been drawn yet. Both go through OnLoad and
        /// OnSave.
        /// </summary>
        private static int numberOfSpins = 0;
        private static int riggedSpinNumber = -1;
        
        
        /// <summary>
        /// Must run before any lookup, since every lookup reads these static lists. It takes the
        /// list references from the save data rather than copying their items.
        /// </summary>
        public static void OnLoad(SaveData_PlayerData data)
        {
            userEventData = data.eventsData;
            userEventData_Challenge = data.eventsData_Challenge;
            numberOfSpins = data.m_numberOfSpins;
            riggedSpinNumber = data.m_riggedSpinNumber;
        }

        /// <summary>
        /// Writes the same list references back, so flags changed on any record since load are
        /// included when the save data is written.
        /// </summary>
        public static void OnSave(SaveData_PlayerData data)
        {
            data.eventsData = userEventData;
            data.eventsData_Challenge = userEventData_Challenge;
            data.m_numberOfSpins = numberOfSpins;
            data.m_riggedSpinNumber = riggedSpinNumber;
        }


        /// <summary>
        /// Success callback of LoadEvent. CustomData is parsed as JSON into GGEventCustomData. An
        /// event_type of challenge_level takes the competition path and every other value takes the
        /// standard event path.
        /// </summary>
        private void OnEventSuccess(LiveEventRO i_liveEventRO)
        {
            Debug.Log("--------------------->>> GetLiveEvent-->onSuccess id:" + i_liveEventRO.ID + " name:" + i_liveEventRO.Name + " desc:" + i_liveEventRO.Description);
            Debug.Log("--------------------->>> GetLiveEvent-->onSuccess status:" + i_liveEventRO.Status + " teaseTime: " + i_liveEventRO.TeaserStartDateTimestamp + " startTime:" + i_liveEventRO.StartDateTimestamp + " endTime: " + i_liveEventRO.EndDateTimestamp+" custom data: "+i_liveEventRO.CustomData);

            var eventData = JsonUtility.FromJson<GGEventCustomData>(i_liveEventRO.CustomData);
            
            Debug.Log("Event type: "+ eventData.event_type);
            if (eventData.event_type == "challenge_level")
            {
                InitEventType2(i_liveEventRO);
                return;
                
            }
            
            InitEventType1(i_liveEventRO);
        }
        
        /// <summary>
        /// Builds the competition definition, then finds or creates its save record keyed by the
        /// leaderboard key from the event data. A new record starts not entered and unrewarded,
        /// keeps the raw CustomData for the end popup, and is saved at once. An existing record is
        /// reused unchanged, including its stored end time.
        /// </summary>
        void InitEventType2(LiveEventRO i_liveEventRO)
        {
            competitionDefinition = new GGCompetitionDefinition(i_liveEventRO);
            _isEventLoaded = true;

            string leaderboardId = competitionDefinition.GetEventData().leaderboard_key;
                
            currentEventSaveData_Challenge = GetEventSaveDataById_Challenge(leaderboardId);
            if (currentEventSaveData_Challenge == null)
            {
                currentEventSaveData_Challenge = new SaveData_Event_Challenge();
                currentEventSaveData_Challenge.m_leaderboardKey = leaderboardId;
                currentEventSaveData_Challenge.m_hasPlayerEnteredEvent = false;
                currentEventSaveData_Challenge.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
                currentEventSaveData_Challenge.m_hasPlayerReceivedFinalReward = false;
                currentEventSaveData_Challenge.m_rawJson = i_liveEventRO.CustomData;
                
                userEventData_Challenge.Add(currentEventSaveData_Challenge);
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
           
        }
        
        public GGCompetitionDefinition GetCompetitionDefinition()
        {
            return competitionDefinition;
        }

        public SaveData_Event_Challenge GetCurrentCompetitionSaveData()
        {
            return currentEventSaveData_Challenge;
        }

        /// <summary>
        /// Counts one spin and saves right away, so the count survives a restart.
        /// </summary>
        public void RecordSpin()
        {
            numberOfSpins++;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// Draws the target once with the int form of UnityEngine.Random.Range (max exclusive) and
        /// saves it, so it stays fixed across sessions. It then reports whether the count equals
        /// the target: with a target of 4, it is true after four RecordSpin calls and false again
        /// after the fifth.
        /// </summary>
        public bool IsNextSpinRigged()
        {
            if (riggedSpinNumber < 0)
            {
                riggedSpinNumber = UnityEngine.Random.Range(MDConsts.RIGGED_VICTORY_MIN, MDConsts.RIGGED_VICTORY_MAX);
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }

            return numberOfSpins == riggedSpinNumber;
        }

        /// <summary>
        /// Standard event path: builds the event definition and the timed offer, then finds or
        /// creates the save record keyed by the event's level id. The offer's constructor arguments
        /// are fixed values, not read from the live event.
        /// </summary>
        void InitEventType1(LiveEventRO i_liveEventRO)
        {
            eventDefinition = new GGEventDefinition(i_liveEventRO);
            timedEventOffer = new GGTimedEventOffer(3000, 1100, 60);
            
            _isEventLoaded = true;

            currentEventSaveData = GetEventSaveDataById(eventDefinition.GetLevelId());
            if (currentEventSaveData == null)
            {
                currentEventSaveData = new SaveData_Event();
                currentEventSaveData.m_eventId = eventDefinition.GetLevelId();
                currentEventSaveData.m_eventProgress = 0;
                currentEventSaveData.m_hasUserStartedEvent = false;
                currentEventSaveData.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
                currentEventSaveData.m_timeOfLastFreeGacha = 0;
                currentEventSaveData.m_hasTeaserBeenShown = false;
                currentEventSaveData.m_hasEventStartedBeenShown = false;
                currentEventSaveData.m_eventName = eventDefinition.GetEventName();

                // Reward ids and tier values are copied tier by tier into parallel arrays, so
                // index i of one matches index i of the other. The end-of-event checks later read
                // them this way.
                string[] rewardsIds = new string[i_liveEventRO.RewardData.Tiers.Count];
                int[] progressThresholds = new int[i_liveEventRO.RewardData.Tiers.Count];
                for (int i = 0; i < i_liveEventRO.RewardData.Tiers.Count; i++)
                {
                    rewardsIds[i] = i_liveEventRO.RewardData.Tiers[i].RewardObjectID;
                    // Tier values serve as progress thresholds.
                    progressThresholds[i] = i_liveEventRO.RewardData.Tiers[i].Tier;
                }

                currentEventSaveData.m_rewardIds = rewardsIds;
                currentEventSaveData.m_rewardProgressThresholds = progressThresholds;
                currentEventSaveData.m_hasUserSeenEventOverPopup = false;
                currentEventSaveData.m_hasUserSeenDoubleOffer = false;

                userEventData.Add(currentEventSaveData);
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
            else
            {   
                // For a known event, only the end time is taken from the server, and it is saved
                // only when it differs. Reward arrays and flags keep their stored values.
                if (currentEventSaveData.m_timeOfEventEnd != i_liveEventRO.EndDateTimestamp)
                {
                    currentEventSaveData.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
                    GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                }
            }
        }

        /// <summary>
        /// Returns true when it has opened an end-of-event popup, at most one per call, checking
        /// standard events first and then challenges. The current time is UTC plus the timer
        /// manager's RemoteLocalTimeDelta, compared against stored end times read as Unix seconds.
        /// </summary>
        public bool CheckForEventOverPopup()
        {
            if (!GGServices.GetGameBackendService().IsAvailable)
                return false;
            
            DateTime currentTime = DateTime.UtcNow;
            currentTime = currentTime.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
            foreach (SaveData_Event e in  userEventData)
            {
                // Records without reward ids are skipped for both the count and the popup.
                if (e.m_rewardIds != null)
                {
                    DateTime startUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    DateTime eventEndDate = startUtc.AddSeconds((double)e.m_timeOfEventEnd);

                    bool hasEventEnded = currentTime > eventEndDate;
                    if (!e.m_hasUserSeenEventOverPopup && hasEventEnded)
                    {

                        // Counts the thresholds reached before the first one not met. With
                        // thresholds 10, 20, 30 and progress 25, the loop breaks at i = 2 and the
                        // count is 2.
                        int numRewardsToUnlock = 0;
                        //figure out how many rewards unlocked
                        for (int i = 0; i < e.m_rewardProgressThresholds.Length; i++)
                        {
                            if (e.m_eventProgress < e.m_rewardProgressThresholds[i])
                            {
                                numRewardsToUnlock = i;
                                break;
                            }
                        }

                        Debug.LogFormat("Num rewards Unlocked: {0}, total rewards: {1}",numRewardsToUnlock,e.m_rewardProgressThresholds.Length);
                        // The popup needs strictly more unlocked rewards than the constant, so an
                        // equal count is not enough. Otherwise the record is marked seen and
                        // saved, so it is not weighed again.
                        if (numRewardsToUnlock > MDConsts.NUMBER_OF_REWARDS_TO_UNLOCK_EVENT_OVER_OFFER)
                        {
                            ShowEventOverPopupForEventID(e.m_eventId);
                            return true;
                        }
                        else
                        {
                            e.m_hasUserSeenEventOverPopup = true;
                            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                        }
                    }
                }
            }
            
            
            // Challenge popups are offered only from a home area or the world map, the two places
            // ShowChallengeEventOverPopupById has handlers for.
            if (!Game.InAHomeArea && !Game.InWorld)
                return false;
            
            foreach (var saveDataEvent in userEventData_Challenge)
            {
                DateTime startUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime eventEndDate = startUtc.AddSeconds((double)saveDataEvent.m_timeOfEventEnd);
                bool hasEventEnded = currentTime > eventEndDate;
                
                // A challenge qualifies only if it has ended, the player entered it, and its final
                // reward is not yet marked received. That flag is set only in the callback handed
                // to the popup, so if the callback never runs, the same challenge qualifies again
                // on the next check.
                if (!saveDataEvent.m_hasPlayerReceivedFinalReward && hasEventEnded && saveDataEvent.m_hasPlayerEnteredEvent)
                {
                    ShowChallengeEventOverPopupById(saveDataEvent.m_leaderboardKey,saveDataEvent.m_rawJson, () =>
                    {
                        saveDataEvent.m_hasPlayerReceivedFinalReward = true;
                        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                    });
                    return true;
                }
                
            }
            
            return false;
        }

        /// <summary>
        /// Runs the same scan as the standard part of CheckForEventOverPopup, but for the double
        /// offer, with its own seen flag and no result returned.
        /// </summary>
        public void CheckToShowEventDoublePopup()
        {
            if (!GGServices.GetGameBackendService().IsAvailable)
                return;
            
            DateTime currentTime = DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
            foreach (SaveData_Event e in  userEventData)
            {
                if (e.m_rewardIds != null)
                {
                    DateTime startUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    DateTime eventEndDate = startUtc.AddSeconds((double)e.m_timeOfEventEnd);

                    bool hasEventEnded = currentTime > eventEndDate;
                    if (!e.m_hasUserSeenDoubleOffer && hasEventEnded)
                    {

                        // The count starts at the array length, so progress that meets every
                        // threshold counts all of them. With thresholds 10, 20, 30 and progress 40
                        // it stays 3.
                        int numRewardsToUnlock = e.m_rewardProgressThresholds.Length;
                        //figure out how many rewards unlocked
                        for (int i = 0; i < e.m_rewardProgressThresholds.Length; i++)
                        {
                            if (e.m_eventProgress < e.m_rewardProgressThresholds[i])
                            {
                                numRewardsToUnlock = i;
                                break;
                            }
                        }

                        Debug.LogFormat("Num rewards Unlocked: {0}, total rewards: {1}",numRewardsToUnlock,e.m_rewardProgressThresholds.Length);
                        if (numRewardsToUnlock > MDConsts.NUMBER_OF_REWARDS_TO_UNLOCK_EVENT_OVER_OFFER)
                        {
                            // ShowEventDoublePopupForEventID acts only in a home area. Elsewhere
                            // the seen flag stays false and this method still returns, so the
                            // record is tried again on a later call.
                            ShowEventDoublePopupForEventID(e.m_eventId);
                            return;
                        }
                        else
                        {
                            e.m_hasUserSeenDoubleOffer = true;
                            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Routes to the in-level handler in a home area, else to the world-map handler. In any
        /// other place nothing is shown and onSuccess is never called.
        /// </summary>
        private void ShowChallengeEventOverPopupById(string leaderboardId,string eventJson,Action onSuccess)
        {
            if (Game.InAHomeArea)
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowChallengeEventOverPopup(leaderboardId,eventJson,onSuccess);
            }
            else if (Game.InWorld)
            {
                Singleton<WorldMap_UIEventHandler>.Instance.ShowChallengeEventOverPopup(leaderboardId,eventJson,onSuccess);
            }
        }
        
        /// <summary>
        /// Marks the popup seen and saves before showing it, so it is not offered again however the
        /// popup is closed. Expects a record with this id to exist.
        /// </summary>
        public void ShowEventOverPopupForEventID(string eventId)
        {
            SaveData_Event eventData = GetEventSaveDataById(eventId);
            eventData.m_hasUserSeenEventOverPopup = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            
            // Anywhere other than the world map, including inside a level, uses the in-level
            // handler.
            if (Game.InWorld)
            {
                Singleton<WorldMap_UIEventHandler>.Instance.ShowEventOverPopup(eventData);
            }
            else
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowEventOverPopup(eventData);
            }
        }

        public void ShowEventDoublePopupForEventID(string eventId)
        {
            if (Game.InAHomeArea)
            {
                SaveData_Event eventData = GetEventSaveDataById(eventId);
                eventData.m_hasUserSeenDoubleOffer = true;
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
                Singleton<InLevel_UIEventHandler>.Instance.ShowEventDoublePopup(eventData.m_eventName,eventData.m_rewardIds,eventData.m_rewardProgressThresholds,eventData.m_eventProgress);
            }
        }
        
        /// <summary>
        /// An error still marks loading as finished without setting any definition, so code waiting
        /// on IsEventLoaded carries on without an event.
        /// </summary>
        private void OnEventError(global::BrataRen.Framework.Services.GameBackend.GameBackendServiceException i_ex)
        {
            Debug.Log("--------------------->>> GetLiveEvent-->onError " + i_ex);
            _isEventLoaded = true;
        }

        /// <summary>
        /// Results arrive only through OnEventSuccess or OnEventError.
        /// </summary>
        private void LoadEvent()
        {
           GGServices.GetGameBackendService().GetLiveEventBackendService().GetActiveLiveEvent(OnEventSuccess, OnEventError);
        }

        public GGEventDefinition GetCurrentEvent()
        {
            return eventDefinition;
        }


        public GGTimedEventOffer GetCurrentOffer()
        {
            return timedEventOffer;
        }
        
        public bool IsEventLoaded()
        {
            return _isEventLoaded;
        }

        /// <summary>
        /// Null until a standard event has been loaded in this session.
        /// </summary>
        public SaveData_Event GetEventSaveDataForCurrentEvent()
        {
            return currentEventSaveData;
        }

        /// <summary>
        /// Standard-event records are keyed by level id, so the level id serves as the event id
        /// here. An unknown id counts as not started.
        /// </summary>
        public bool HasEventBeenStarted(string levelId)
        {
            SaveData_Event saveData = GetEventSaveDataById(levelId);
            if (saveData != null)
                return saveData.m_hasUserStartedEvent;

            return false;
        }

        /// <summary>
        /// Saves even when no record matches, in which case nothing has changed.
        /// </summary>
        public void AddLevelToStartedList(string levelId)
        {
            SaveData_Event saveData = GetEventSaveDataById(levelId);
            if (saveData != null)
                saveData.m_hasUserStartedEvent = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public bool HasEventBeenTeased(string levelId)
        {
            SaveData_Event saveData = GetEventSaveDataById(levelId);
            if (saveData != null)
                return saveData.m_hasTeaserBeenShown;

            return false;
        }

        /// <summary>
        /// Expects a record for this id to exist.
        /// </summary>
        public void SetLevelToTeaserShown(string levelId)
        {
            SaveData_Event saveData = GetEventSaveDataById(levelId);
            saveData.m_hasTeaserBeenShown = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// Starting the event also counts as the promo having been shown, so a started event never
        /// gets the promo.
        /// </summary>
        public bool HasEventStartPromoBeenShown(string levelId)
        {
            SaveData_Event saveData = GetEventSaveDataById(levelId);
            if (saveData != null)
                return saveData.m_hasUserStartedEvent || saveData.m_hasEventStartedBeenShown;

            return false;
        }

        /// <summary>
        /// Expects a record for this id to exist.
        /// </summary>
        public void SetEventStartPromoShown(string levelId)
        {
            SaveData_Event saveData = GetEventSaveDataById(levelId);
            saveData.m_hasEventStartedBeenShown = true;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// Events unlock once the level keyed Level_Grove_1 has been won at least once.
        /// </summary>
        public bool AreEventsUnlockedForPlayer()
        {
            return LevelDataManager.LevelData["Level_Grove_1"].TimesWon > 0;
        }

        public bool AreAnyEventsUnderway()
        {
            //check to see if level has been started and not ended
            foreach (SaveData_Event e in userEventData)
            {
                // Reads only saved records, so it works without the backend. An event counts if
                // the player started it and its stored end is still later than UTC now plus
                // RemoteLocalTimeDelta.
                if (e.m_hasUserStartedEvent)
                {
                    DateTime currentDate = DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
                    DateTime eventEnd = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    if (currentDate < eventEnd.AddSeconds((double)e.m_timeOfEventEnd))
                        return true;
                }
            }

            return false;
        }

        public bool AreAnyCompetitionEventsUnderway()
        {
            //check to see if level has been started and not ended
            foreach (SaveData_Event_Challenge e in userEventData_Challenge)
            {
                // Same test for challenges, with the entered flag in place of the started flag.
                if (e.m_hasPlayerEnteredEvent)
                {
                    DateTime currentDate = DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
                    DateTime eventEnd = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    if (currentDate < eventEnd.AddSeconds((double)e.m_timeOfEventEnd))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Offline fallback: true only when events are unlocked, the backend is unavailable, and a
        /// saved event is underway.
        /// </summary>
        public bool ShouldShowEventButtonOffline()
        {
            if (AreEventsUnlockedForPlayer() && !GGServices.GetGameBackendService().IsAvailable)
            {
                return AreAnyEventsUnderway();
            }

            return false;
        }

        /// <summary>
        /// Online counterpart: needs the backend available and a loaded event definition whose
        /// state is not Finished.
        /// </summary>
        public bool DoesCurrentAndActiveEventExist()
        {
            if (AreEventsUnlockedForPlayer()
                && GGServices.GetGameBackendService().IsAvailable
                && eventDefinition != null)
            {
                return eventDefinition.GetEventState() != GGEventDefinition.EventState.Finished;
            }

            return false;
        }

        public bool DoesCurrentAndActiveCompetitionExists()
        {
            if (AreEventsUnlockedForPlayer()
                && GGServices.GetGameBackendService().IsAvailable
                && competitionDefinition != null)
            {
                return competitionDefinition.GetCompetitionState() != GGCompetitionDefinition.CompetitionState.Finished;
            }

            return false;
        }

        public bool ShouldShowCompetitionEventButtonOffline()
        {
            if (AreEventsUnlockedForPlayer() && !GGServices.GetGameBackendService().IsAvailable)
            {
                return AreAnyCompetitionEventsUnderway();
            }

            return false;
        }
        
        /// <summary>
        /// Requires a loaded standard event. It sends the funnel analytics step before trying to
        /// enter the event level with energy charged.
        /// </summary>
        public void EnterEvent()
        {
            GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(),"confirm_okay");
            WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetLevelId(),true);
        }

        /// <summary>
        /// Requires a loaded competition. The entered flag is set and saved once, before the level
        /// entry is attempted, so it stays set whatever that attempt does.
        /// </summary>
        public void EnterCompetitionEvent()
        {
            if (!currentEventSaveData_Challenge.m_hasPlayerEnteredEvent)
            {
                currentEventSaveData_Challenge.m_hasPlayerEnteredEvent = true;
                GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            }
            WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().levelId,true);
        }

        public bool HasPlayerEnteredCurrentCompetitionEvent()
        {
            if (currentEventSaveData_Challenge != null)
            {
                return currentEventSaveData_Challenge.m_hasPlayerEnteredEvent;
            }
            return false;
        }
        
        /// <summary>
        /// Linear scan that returns the first record whose id matches, or null. If ids repeat, the
        /// later duplicates are never returned.
        /// </summary>
        public static SaveData_Event GetEventSaveDataById(string eventId)
        {
            SaveData_Event eventSaveData = null;
            foreach (SaveData_Event saveDataEvent in userEventData)
            {
                if (saveDataEvent.m_eventId == eventId)
                {
                    eventSaveData = saveDataEvent;
                    break;
                }
            }

            return eventSaveData;
        }
        
        public static SaveData_Event_Challenge GetEventSaveDataById_Challenge(string leaderboardKey)
        {
            SaveData_Event_Challenge eventSaveData = null;
            foreach (SaveData_Event_Challenge saveDataEvent in userEventData_Challenge)
            {
                if (saveDataEvent.m_leaderboardKey== leaderboardKey)
                {
                    eventSaveData = saveDataEvent;
                    break;
                }
            }

            return eventSaveData;
        }

        public int GetCurrentEventCurrency()
        {
            return currentEventSaveData.m_eventProgress;
        }

        //return list of rewards created from receiving currency. Mainly used for timed offers
        public List<MatchObjectDefinition> RecieveEventCurrency(int value)
        {
            // Returns the reward definitions for tiers newly reached by adding value. At max level
            // nothing is added and an empty list comes back, so currency past the last tier is not
            // stored.
            GGEventProgress previousProgress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
            if (previousProgress.level == eventDefinition.GetMaxLevel())//already at max, return empty list
            {
                return new List<MatchObjectDefinition>();
            }
            
            // Saved before any UI or reward work runs.
            currentEventSaveData.m_eventProgress += value;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            Debug.Log("Total Event Currency Collected: " + GetCurrentEventCurrency());
            
            GGEventProgress newProgress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
            // The tiers crossed by this gain, passed to the event bar animation.
            List<GGEventRewardTier> rewardTiers = eventDefinition.GetRewardTiersBetween(previousProgress.level, newProgress.level);
            
            // The bar and modal update only when the current level or home is an event level.
            if (Game.InLevelOrHome && Game.Instance.CurrentLevel.Data.IsEventLevel)
            {
                Singleton<Component_NGUI_EventBar>.Instance.AnimateIncrease(previousProgress.progressInCurrentTier, newProgress.progressInCurrentTier, rewardTiers);
                Singleton<InLevel_UIEventHandler>.Instance.LiveEventModal.SetProgress(newProgress.level,newProgress.progressInCurrentTier,newProgress.pointsInCurrentTier);
            }

            //temp list to return. only used by timed offers
            List<MatchObjectDefinition> objsToReturn = new List<MatchObjectDefinition>();
            
            //in levels, when user receives event currency, levels up and add rewards to bring home
            if (newProgress.level > previousProgress.level) 
            {
                // Grants each tier from the old level up to, but not including, the new one:
                // moving from level 1 to 3 grants tiers 1 and 2. Analytics reports the tier as
                // level + 1. An id with no definition is left out of the returned list but is
                // still queued as a bring-home reward outside a home area.
                for (int i = previousProgress.level; i < newProgress.level; i++)
                {
                    var rewardTier = eventDefinition.GetRewardTierAtIndex(i);                        
                    var rewardId = rewardTier.rewardId;
                    if (MatchObjectDefinition.Definitions.ContainsKey(rewardId))
                    {
                        var rewardDefinition = MatchObjectDefinition.Definitions[rewardId];
                        objsToReturn.Add(rewardDefinition);
                        
                        if (rewardTier != null)
                        {
                            GGAnalyticsHelper.SendEventRewardEvent(eventDefinition.GetEventName(), (rewardTier.level + 1).ToString(), rewardDefinition);
                        }
                    }
                    
                    if (!Game.InAHomeArea)//if in level, add rewards to bring them home
                        SaveLoad.AddItemToSavedBringHomeRewards(rewardId);
                }
                    
                // The reward sound plays once however many tiers were crossed. Without a level-up,
                // the gauge sound plays instead.
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_RewardObtained,1);
            }
            else
            {
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_GaugeUp,1);
            }

            return objsToReturn;
        }

        /// <summary>
        /// Without an argument, progress is recomputed from the saved currency. The modal's level
        /// is capped at GetMaxLevel() - 1, so with a max of 5 a level of 5 shows as 4, while the
        /// bar gets the uncapped level.
        /// </summary>
        public void RefreshEventUI(GGEventProgress progress = null)
        {
            if (progress == null)
                progress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
            
            Singleton<Component_NGUI_EventBar>.Instance.SetReward(progress.rewardId);
            Singleton<Component_NGUI_EventBar>.Instance.SetCurrentRewardProgress(progress.progressInCurrentTier,progress.pointsInCurrentTier);
            Singleton<Component_NGUI_EventBar>.Instance.SetOverallRewardProgress(progress.level);
            Singleton<InLevel_UIEventHandler>.Instance.LiveEventModal.SetProgress(Mathf.Min(progress.level, eventDefinition.GetMaxLevel() -1),progress.progressInCurrentTier,progress.pointsInCurrentTier);
        }

        public void OnPurchaseEventOffer()
        {
            //save off timed offer purchase time -- used for analytics too
            ShopSaveManager.EventTimedOfferPurchased(GetUniqueEventIdForTimedOffer());

            //if in a level, update event button
            if (Game.InLevelOrHome)
                Singleton<InLevel_UIEventHandler>.Instance.UpdateTimedEventOfferButton(Game.Instance.CurrentLevel.Data.IsAHomeArea, Game.Instance.CurrentLevel.Data.IsEventLevel);
            
            // Place is read once here. The gems are credited in every case, while the extra
            // rewards depend on place.
            bool _isEventLevel = Game.InLevelOrHome && Game.Instance.CurrentLevel.Data.IsEventLevel;
            bool _isHome = Game.InAHomeArea;
            GGTimedEventOffer offer = GetCurrentOffer();
            Currencies.Credit(CurrencyID.Premium,offer.gemAmount, EnumEconEarnType.IAP);
                
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop,1f);

            // In an event level, two Treasure_Gem_1 items join the bring-home rewards and the
            // currency is applied. The returned list goes unused there, because
            // RecieveEventCurrency queues tier rewards itself outside a home area. At home, tier
            // rewards and two gems drop together in one orb. On the world map only the credit
            // happens.
            if (_isEventLevel)
            {
                
                MatchObjectDefinition gem = MatchObjectDefinition.Definitions["Treasure_Gem_1"];
                    
                SaveLoad.AddItemToSavedBringHomeRewards(gem.PrefabName);
                SaveLoad.AddItemToSavedBringHomeRewards(gem.PrefabName);
                
                RecieveEventCurrency(offer.resourceAmount);
            }
            else if (_isHome)
            {
                //in case of home, just recieve the event currency and show rewards
                List<MatchObjectDefinition> transformRewards = RecieveEventCurrency(offer.resourceAmount);

                MatchObjectDefinition gem = MatchObjectDefinition.Definitions["Treasure_Gem_1"];
                transformRewards.Add(gem);
                transformRewards.Add(gem);
                
                DropRewardsInsideOrb(transformRewards.ToArray());
            }
        }
        
        
        //
        // EVENT TIMED OFFER
        //
        public string GetUniqueEventIdForTimedOffer()
        {
            // Built from the level id, so a level id of E1 gives event_timed_offer_E1. Needs a
            // loaded standard event.
            return "event_timed_offer_" + eventDefinition.GetLevelId();
        }
        /// <summary>
        /// The first definition creates the orb and the rest are added into it, so an empty array
        /// creates nothing.
        /// </summary>
        private void DropRewardsInsideOrb(MatchObjectDefinition[] objs)
        {
            if (objs.Length == 0)
                return;
            
            var orbObject = LootOrb.Create(objs[0].Prefab);
            var orb = orbObject.GetComponent<LootOrb>();
            foreach (var obj in objs.Skip(1))
            {
                orb.AddTreasure(obj.Prefab);
            }
            
            // The orb is scaled up, kept from being destroyed on creation, and labelled before it
            // is placed.
            orbObject.ScaleRestingScale(1.5f);
            orbObject.RestoreLocalScale();
            orbObject.MakeImmuneToDeathOnCreation = true;
            orbObject.SetLabel(ScriptLocalization.Script.Level_OrbRewardsLable);

            // Add sparkles particle.
            var sparklesRoot = Globals.CreateFromPrefab("ParticleRoot_LevelLootOrb");
            sparklesRoot.transform.parent = orbObject.transform;
            sparklesRoot.transform.localPosition = new Vector3(0.0f, 0.3f, 0.2f);

            // default to any empty cells
            MetaCell cell = Board.Instance.GetClosestMetaCellToScreenCenter();
            // When a cell is found, the orb swoops from its own position to that cell.
            if (cell != null) // Place this orb into a meta cell
            {
                Globals.SwoopDropToMetaCell(orbObject, cell, orbObject.Position2D);
            }
            else // No empty cell, try to create one.
            {
                Globals.SwoopDropToFreeMetaCell(orbObject);
            }
        }
    }
}
