/*
 * Saves and restores the world map state, which is the camera data plus the ID of the most
 * recently played level. Write puts the format number first, then the camera, then the level ID.
 * Read must consume these in that same order.
 */
using BrataRen.MergeDragons;

// ====================================================================================================================
public class SaveData_Map_World : IBinarySerialization
{
    public const int Format = 1;

    public SaveData_Camera m_cameraData;
    public string m_mostRecentLevelID;

    // ----------------------------------------------------------------------------------------------------------------
    public SaveData_Map_World() {}
    /// <summary>
    /// Builds the object straight from a save stream by delegating to Read.
    /// </summary>
    public SaveData_Map_World(GGBinaryReader r)
    {
        Read(r);
    }

    // ----------------------------------------------------------------------------------------------------------------
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        m_cameraData.Write(w);
        w.Write(m_mostRecentLevelID);
    }

    // ----------------------------------------------------------------------------------------------------------------
    public void Read(GGBinaryReader r)
    {
        int format = r.Read<int>();
        // A format number below 1 reads nothing more, which leaves the camera data and level ID
        // null.
        if (format >= 1)
        {
            m_cameraData = new SaveData_Camera(r);
            m_mostRecentLevelID = r.Read<string>();
        }
    }
}
