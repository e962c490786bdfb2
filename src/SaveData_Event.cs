/*
 * Persists one event's progress, gacha timer, reward list and popup flags in a versioned binary
 * layout. Write always emits the current Format followed by every field in a fixed order. Read
 * must consume fields in that same order, and it applies the second block only for format 2 or
 * later, so older saves keep their defaults.
 */
using System;

[Serializable]
public class SaveData_Event
{
    /// <summary>
    /// When appending fields to Write, bump this value and add a new format-guarded block at the
    /// end of Read so that existing saves still load.
    /// </summary>
    public const int Format = 2;

    public string m_eventId;
    public string m_eventName = string.Empty;
    public int m_eventProgress;

    public bool m_hasUserStartedEvent;

    /// <summary>
    /// Holds a UTC Windows file time, written with ToFileTimeUtc by the gacha timer reset.
    /// </summary>
    public long m_timeOfLastFreeGacha;
    public long m_timeOfEventEnd;

    public bool m_hasTeaserBeenShown;
    public bool m_hasEventStartedBeenShown;

    public string[] m_rewardIds;
    public int[] m_rewardProgressThresholds;

    public bool m_hasUserSeenEventOverPopup;
    public bool m_hasUserSeenDoubleOffer;

    public SaveData_Event(){}
    public SaveData_Event(GGBinaryReader r) { Read(r); }

    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        w.Write(m_eventId);
        w.Write(m_eventProgress);
        w.Write(m_hasUserStartedEvent);
        w.Write(m_timeOfLastFreeGacha);
        w.Write(m_timeOfEventEnd);
        w.Write(m_hasTeaserBeenShown);
        w.Write(m_hasEventStartedBeenShown);
        w.Write(m_eventName);

        // A null array is written as a count of 0, so it reads back as an empty array rather than
        // null.
        if (m_rewardIds == null)
            w.Write(0);
        else
        {
            w.Write(m_rewardIds.Length);
            foreach (var i in m_rewardIds) w.Write(i);
        }
        
        if (m_rewardProgressThresholds == null)
            w.Write(0);
        else
        {
            w.Write(m_rewardProgressThresholds.Length);
            foreach (var i in m_rewardProgressThresholds) w.Write(i);
        }

        w.Write(m_hasUserSeenEventOverPopup);
        w.Write(m_hasUserSeenDoubleOffer);
    }

    public void Read(GGBinaryReader r)
    {
        int format = r.Read<int>();
        // A format below 1 reads nothing beyond the version, leaving every field at its default.
        if (format >= 1)
        {
            m_eventId = r.Read<string>();
            m_eventProgress = r.Read<int>();
            m_hasUserStartedEvent = r.Read<bool>();
            m_timeOfLastFreeGacha = r.Read<long>();
            m_timeOfEventEnd = r.Read<long>();
            m_hasTeaserBeenShown = r.Read<bool>();
            m_hasEventStartedBeenShown = r.Read<bool>();
        }
        // Format 1 saves stop here, leaving m_eventName empty and both reward arrays null.
        if (format >= 2)
        {
            m_eventName = r.Read<string>();

            int nRewards = r.Read<int>();
            m_rewardIds = new string[nRewards];
            for (int i = 0; i < nRewards; i++)
                m_rewardIds[i] = r.Read<string>();

            int nRewardProgressThresholds = r.Read<int>();
            m_rewardProgressThresholds = new int[nRewardProgressThresholds];
            for (int i = 0; i < nRewardProgressThresholds; i++)
                m_rewardProgressThresholds[i] = r.Read<int>();

            m_hasUserSeenEventOverPopup = r.Read<bool>();
            m_hasUserSeenDoubleOffer = r.Read<bool>();
        }
    }
}
