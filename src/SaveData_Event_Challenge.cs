/// <summary>
/// Save record for a player's state in a challenge event, written and read through the game's
/// binary writer and reader. The stream starts with a format number so that older saves still load.
/// Format 1 holds every field except the cumulative score, which format 2 appends at the end.
/// </summary>
public class SaveData_Event_Challenge
    {
    public const int    Format                              = 2;
    public string       m_leaderboardKey;
    public int          m_cumulativeScore                   = -1;        // This is -1 if the user hasn't entered the event yet (i.e. it was just loaded from null
    public bool         m_hasPlayerEnteredEvent;
    public long         m_timeOfEventEnd;
    public bool         m_hasPlayerReceivedFinalReward;

    public string       m_rawJson;

    public SaveData_Event_Challenge()
        {
        }

    public SaveData_Event_Challenge(GGBinaryReader r)
        {
        Read(r);
        }

    public void Write(GGBinaryWriter w)
        {
        w.Write(Format);
        w.Write(m_leaderboardKey);
        w.Write(m_hasPlayerEnteredEvent);
        w.Write(m_timeOfEventEnd);
        w.Write(m_hasPlayerReceivedFinalReward);
        w.Write(m_rawJson);
        // Written last, after the raw JSON, because format 2 added it; Read expects this same
        // order.
        w.Write(m_cumulativeScore);
        }

    public void Read(GGBinaryReader r)
        {
        int format  = r.Read<int>();

        if (format >= 1)
            {
            m_leaderboardKey                = r.Read<string>();
            m_hasPlayerEnteredEvent         = r.Read<bool>();
            m_timeOfEventEnd                = r.Read<long>();
            m_hasPlayerReceivedFinalReward  = r.Read<bool>();
            m_rawJson                       = r.Read<string>();
            }
        if (format >= 2)
            {
            // A format 1 save skips this, so the score stays at -1, the value for not yet entered.
            m_cumulativeScore = r.Read<int>();
            }
        }
    }
