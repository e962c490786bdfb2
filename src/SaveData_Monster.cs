/*
 * Holds a monster's saved fields and reads and writes them in a versioned binary layout. Write
 * always puts the current Format first and then the fields in a fixed order. Read takes the stored
 * version and reads only the fields that version contains, so an older save leaves the newer
 * fields at their defaults.
 */
using UnityEngine;

/// <summary>
/// This class encapsulates a monsters save data
/// </summary>
public class SaveData_Monster
{
    /// <summary>
    /// Version written first by Write; format 2 added m_name at the end.
    /// </summary>
    public const int Format = 2; // m_name

    public string m_homeLevelID = string.Empty;
    public string m_currentLevelID = string.Empty;

    public string m_name = string.Empty;

	// Carry Object
	public bool m_exists_carryObject = false;
	public SaveData_DrawnObject m_carryObject;

    // Tweakable gameplay vars
    public int m_workCapacityLeft = 0;

    #region Constructors

    public SaveData_Monster()
    {
    }

    public SaveData_Monster(GGBinaryReader r)
    {
        Read(r);
    }

    #endregion

    #region Public Interface

    public bool IsAtHome
    {
        // An empty home ID always counts as not at home.
        get { return m_homeLevelID != string.Empty && m_homeLevelID == m_currentLevelID; }
    }

    public void SetHomeAndCurrentIDsToBaseCamp()
    {
        m_homeLevelID = "Level_Home";
        m_currentLevelID = "Level_Home";
    }

    #endregion

    #region Read and Write

    public void Write(GGBinaryWriter w)
    {
        // Format (Always first)
        w.Write(Format);

        // IDs
        w.Write(m_homeLevelID);
        w.Write(m_currentLevelID);

        // Carry object
        w.Write(m_exists_carryObject);
        // The carry object is written only when the flag is true, and Read follows the same flag.
        if (m_exists_carryObject == true)
            m_carryObject.Write(w);

        //Generic
        w.Write(m_workCapacityLeft);

        //Format2
        w.Write(m_name);
    }

    /// <summary>
    /// Reads must follow Write's order exactly; a format-1 save stops before the name, which stays
    /// empty.
    /// </summary>
    public void Read(GGBinaryReader r)
    {
        // Format (Always first)
        int format = r.Read<int>();

		// Format 2012/07/03
		if (format >= 1)
		{
	        // IDs
	        m_homeLevelID = r.Read<string>();
	        m_currentLevelID = r.Read<string>();
	
	        // Carry object
	        m_exists_carryObject = r.Read<bool>();
	        if (m_exists_carryObject == true)
	            m_carryObject = new SaveData_DrawnObject(r);
		}

        if (format >= 1)
        {
            //Generic
            m_workCapacityLeft = r.Read<int>();
        }

        if (format >= 2)
        {
           // Only present from format 2, as the last field Write emits.
           m_name = r.Read<string>();
        }
    }

	#endregion
}
