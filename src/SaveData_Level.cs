/*
 * Serializes one level's saved state: score, board, drawn objects, camera, goals, play timer,
 * optional enemy director, reward and completion flags, remaining time and time purchases. Write
 * emits the current Format, then every field in a fixed order. Read takes the stored format
 * number, reads only the fields that format contained and fills defaults for the rest, so the two
 * methods must keep the same order. ReadOnlyToMapVersion stops right after the map version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BrataRen.MergeDragons;

public class SaveData_Level : IBinarySerialization
{
	/// <summary>
	/// Any new field written must be read under a matching oldFormat check, with this number raised
	/// to match.
	/// </summary>
	public const int Format = 7;
	// Version 7: 2016.7|0.61.07 added time_remaining and num_time_purchases to level save data
	// Version 6: 2016.2|0.55.01 added m_levelComplete, so we don't double down on subscription rewards after we find our prize.
	// Version 5: 2015.44|0.50.05 Deprecated m_sceneToLoad. Added m_mapVersion.
	// Version 4: 2015.32|0.40.01.j2 Added default objects in: m_playTimeData, m_enemyDirector, m_rewardsSavedToFile
	// Version 3: 2015.9|0.26.08.v1 Added goals to save format. Can be null.
	// Version 2: 2015.6|0.26.02.v2 Added camera data to save format
	// Version 1: 2014.38|0.23.15.v4 Option to replay last level added.
	//   Fixed replay levels added.
	// Version 0: First released to Testflight.
	
	public int					m_mapVersion = -1;

	public int					m_currentPoints;
	public SaveData_Board		m_boardData;
	public List< SaveData_DrawnObject > m_drawnObjectsData;
	public SaveData_Camera		m_cameraData;
	public List< SaveData_Goal > m_goals;
	public SaveData_Timer		m_playTimeData;
	/// <summary>
	/// Written just before the director, so Read knows whether director data follows.
	/// </summary>
	public bool					m_enemyDirector_exists = false;
	public SaveData_EnemyDirector	m_enemyDirector;
	public bool					m_rewardsSavedToFile = false;

	public bool					m_levelComplete;

	// Time before level fails.
	public float m_timeRemaining;

	// Number of time add ons.
	public int m_numTimePurchases;

	public static SaveData_Level CurrentLoadedData;
	public static void DisposeLoadedData()
	{
		// Clearing the static reference lets the collection that follows reclaim the loaded data.
		CurrentLoadedData = null;
		Globals.GarbageCollect();
	}

	public SaveData_Level() {}
	public SaveData_Level( GGBinaryReader r )
	{
		Read( r );
	}

	//=================================================================================
	// Instance Functions
	//=================================================================================

	public void Write( GGBinaryWriter w )
	{
		w.Write( Format );

		w.Write( m_mapVersion );

		w.Write( m_currentPoints );
		// Every sub-object and list here is dereferenced, so all must be set before writing. Only
		// m_enemyDirector may be null, when the flag is false.
		m_boardData.Write( w );
		w.Write( m_drawnObjectsData.Count );
		foreach ( var drawnObject in m_drawnObjectsData )
			drawnObject.Write( w );
		m_cameraData.Write( w );

		w.Write( m_goals.Count );
		foreach ( var goal in m_goals )
			goal.Write( w );

		m_playTimeData.Write( w );
		w.Write( m_enemyDirector_exists );
		if ( m_enemyDirector_exists )
			m_enemyDirector.Write( w );

		w.Write( m_rewardsSavedToFile );
		w.Write( m_levelComplete );

		w.Write( m_timeRemaining );
		w.Write( m_numTimePurchases );
	}

	public int ReadOnlyToMapVersion( GGBinaryReader r )
	{
		// Reads only the format number and, from format 5 on, the map version.
		Read( r, true );
		return m_mapVersion;
	}
	public void Read( GGBinaryReader r )
	{
		Read( r, false );
	}
	private void Read( GGBinaryReader r, bool stopAfterMapVersionObtained )
	{
		int oldFormat = r.Read<int>();
		// Saves older than format 5 hold no map version, so m_mapVersion keeps its initial -1.
		if ( oldFormat >= 5 )
		{
			m_mapVersion = r.Read<int>();
		}

		if ( stopAfterMapVersionObtained )
			return;

		// A format 0 save holds only the format number, so points, board, drawn objects and camera
		// stay unset.
		if ( oldFormat >= 1 )
		{
			m_currentPoints = r.Read<int>();
			m_boardData = new SaveData_Board( r );
			int numDrawnObjects = r.Read<int>();
			m_drawnObjectsData = new List< SaveData_DrawnObject >();
			for ( int i = 0; i < numDrawnObjects; ++i )
			{
				m_drawnObjectsData.Add( new SaveData_DrawnObject( r ) );
			}
		}
		if ( oldFormat >= 2 )
			m_cameraData = new SaveData_Camera( r );
		// Goals always get a list, empty before format 3, so Write can count it.
		m_goals = new List< SaveData_Goal >();
		if ( oldFormat >= 3 )
		{
			int numGoals = r.Read<int>();
			for ( int i = 0; i < numGoals; ++i )
			{
				try
				{
					m_goals.Add( new SaveData_Goal( r ) );
				}
				catch ( Exception )
				{
					// Goals read before the failure are kept, and the loop stops there.
					GuiManager.ErrorMessage( "Error loading goals for this level. Expected " + numGoals + " goals, but only found " + i +
						".\nWill let the rest of the goals reset to default data." );
					break;
				}
			}
		}
		if ( oldFormat >= 4 )
			TryLoadFormat_4_Data( r );
		else
			FailedToLoadFormat_4_Data_UseDefaults();

		// Before format 6, m_levelComplete is false.
		if ( oldFormat >= 6 )
			TryLoadFormat_6_Data( r );
		else
			FailedToLoadFormat_6_Data_UseDefaults();

        // do not lose time when forced to reload.
        if (oldFormat >= 7)
        {
            m_timeRemaining = r.Read<float>();
            m_numTimePurchases = r.Read<int>();
        }
        else
        {
            // Saves before format 7 carried no time data, so the remaining time is marked -1 and
            // purchases are zero.
            m_timeRemaining = -1;
            m_numTimePurchases = 0;
        }
	}

	private void TryLoadFormat_4_Data( GGBinaryReader r )
	{
		try
		{
			m_playTimeData = new SaveData_Timer( r );
			m_enemyDirector_exists = r.Read<bool>();
			if ( m_enemyDirector_exists )
				m_enemyDirector = new SaveData_EnemyDirector( r );
			m_rewardsSavedToFile = r.Read<bool>();
		}
		catch ( Exception )
		{
			GuiManager.ErrorMessage( "Failed to load Format 4 data for current level. Using default values." );
			// Only the play timer is reset. The director and reward flags keep whatever was read
			// before the failure.
			FailedToLoadFormat_4_Data_UseDefaults();
		}
	}

	private void FailedToLoadFormat_4_Data_UseDefaults()
	{
		Timer playTimer = new Timer();
		// Default timer data comes from a newly built Timer.
		m_playTimeData = playTimer.GetSaveDataObject();
	}

	private void TryLoadFormat_6_Data( GGBinaryReader r )
	{
		try
		{
			m_levelComplete = r.Read<bool>();
		}
		catch ( Exception )
		{
			GuiManager.ErrorMessage( "Failed to load Format 6 data for current level. Using default values." );
			FailedToLoadFormat_6_Data_UseDefaults();
		}
	}

	private void FailedToLoadFormat_6_Data_UseDefaults()
	{
		m_levelComplete = false;
	}
}
