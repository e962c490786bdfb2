using System;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    /// <summary>
    /// This will hold the time and level data publicized by the release schedule performed by the offline writer Sheet.
    /// </summary>
    public class GGCompetitionDefinition
    {
        public enum CompetitionState
        {
            Countdown, // the event has not started yet
            Live, // the event has started and not yet ended
            Finished, // the event has ended
            
        }

        DateTime dateStart;
        DateTime dateEnd;

        String competitionName;
        string rewards;
        public string levelId;// the reference to a dragon loot defined dragon level such as BossFire_Batte1_1,BossFire_Battle_1
        private LiveEventRO liveEventRO;
        private GGEventCustomData2 eventData;

        public const int NUMBER_OF_SPINNER_ITEMS = 10;

        /// <summary>
        /// Timestamps are Unix seconds; for example 86400 becomes 1970-01-02 00:00 UTC.
        /// </summary>
        public GGCompetitionDefinition(LiveEventRO liveEventRo)
        {
           // This is assuming that the string formatting is in UTC format in the time source.
           dateStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(liveEventRo.StartDateTimestamp);
           dateEnd = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(liveEventRo.EndDateTimestamp);
           
           // Throws or yields null fields if CustomData is not valid JSON for GGEventCustomData2.
           eventData = UnityEngine.JsonUtility.FromJson<GGEventCustomData2>(liveEventRo.CustomData);
           levelId = eventData.level_name;
           // The display name is the level name, so the two are always equal.
           competitionName = eventData.level_name;
           liveEventRO = liveEventRo;
        }
        
        /// <summary>
        /// This is assuming most users will retrieve the custom data as those contains the time stamp. This is used to when the event handling state.
        /// This also indicates that not all user might be in an event but they might still be part of an event because the value is a default and not parsed.
        /// </summary>
        /// <returns></returns>
        public GGEventCustomData2 GetEventData()
        {
            return this.eventData;
        }

        public string GetEventName()
        {
            return this.competitionName;
        }

        public System.DateTime GetEventEndTime()
        {
            return dateEnd;
        }

        public long GetEventEndTimeEpoch()
        {
            // Returns the raw server seconds, not the converted DateTime.
            return liveEventRO.EndDateTimestamp;
        }
        
        /// <summary>
        /// Progress is not tracked for this competition.
        /// </summary>
        /// <returns>Always null.</returns>
        public GGCompetitionProgress GetCompetitionProgress(int eventCurrency)
        {
            return null;
        }
        
        public TimeSpan GetTimeUntilEventStarts()
        {
            DateTime time = DateTime.UtcNow;
            // The server-local time delta is applied so all state checks use server time, not the
            // device clock.
            time = time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
            return dateStart-time;
        }

        public TimeSpan GetTimeUntilEventEnds()
        {
            DateTime time = DateTime.UtcNow;
            time = time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
            return dateEnd-time;
        }

        public CompetitionState GetCompetitionState()
        {
            // Start is checked before end, so an event whose window has not opened is Countdown
            // even if end is past too.
            if (GetTimeUntilEventStarts() > TimeSpan.Zero) return CompetitionState.Countdown;
            // At the exact end instant the remaining time is zero, so the event counts as
            // Finished.
            if (GetTimeUntilEventEnds() > TimeSpan.Zero) return CompetitionState.Live;
            return CompetitionState.Finished;
        }
        
    }
}
