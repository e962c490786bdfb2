/*
 * Stores player settings: sound, music, tutorial, child mode, performance ratio, tap confirm, camp
 * autonomy and player name. GetSaveDataObject copies them from the live systems, and
 * InitSettingsFromSaveData applies them back. Read checks the format before each field group and
 * gives explicit defaults for the groups older files lack, except the player name, which keeps its
 * initial value.
 */
using UnityEngine;

public class SaveData_Settings : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 5;

	const string k_saveFileName = "_Settings";

	// -- data members --
	public bool m_soundOn; 
	public bool m_musicOn;
	public bool m_tutorialOn;
	public bool m_childModeOn;
	public float m_performanceVsBatteryRatio;
	public bool m_tapConfirmOn;
	public string m_playerName = string.Empty;

	public bool m_campAutonomyOn;

	public static string SaveFileName { get { return k_saveFileName + ".txt"; } }
	public static string TempSaveFileName { get { return k_saveFileName + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP" + ".txt"; } }

	public SaveData_Settings()
	{
	}

	public SaveData_Settings( GGBinaryReader r ) { Read(r); }

	public void Write(GGBinaryWriter w)
	{
		w.Write(Format);
		
		w.Write(m_soundOn);
		w.Write(m_musicOn);

		w.Write(m_tutorialOn);
		w.Write(m_childModeOn);
		w.Write(m_performanceVsBatteryRatio);
		w.Write(m_tapConfirmOn);

		// This is not the declaration order: camp autonomy (format 4) comes before the player name
		// (format 5), matching the order of the checks in Read.
		w.Write(m_campAutonomyOn);

		w.Write(m_playerName);
	}

	public void Read(GGBinaryReader r)
	{
		int formatVersion = r.Read<int>();
		
		// MAKE SURE TO CHECK FORMAT BEFORE LOADING
		if(formatVersion >= 1)
		{
			m_soundOn = r.Read<bool>();
			m_musicOn = r.Read<bool>();

			m_tutorialOn = r.Read<bool>();
			m_childModeOn = r.Read<bool>();
		}

		if(formatVersion >= 2)
		{
			// The ratio travels as a float; Modal_Battery turns it to and from its own setting on
			// save and load.
			m_performanceVsBatteryRatio = r.Read<float>();
		}
		else
		{
			// 1 is the default value for no value loaded
			m_performanceVsBatteryRatio = 1.0f;
		}

		if(formatVersion >= 3)
			m_tapConfirmOn = r.Read<bool>();
		else
			m_tapConfirmOn = false;

		// Files older than format 4 turn camp autonomy on, while tap confirm defaults to off.
		if(formatVersion >= 4)
			m_campAutonomyOn = r.Read<bool>();
		else
			m_campAutonomyOn = true;

		// This has no else branch, so older files leave m_playerName at its field initializer.
		if(formatVersion >= 5)
			m_playerName = r.Read<string>();
	}

	#region Static Functions for Working With Save Data
	
	public static SaveData_Settings GetSaveDataObject()
	{
		SaveData_Settings dataObject = new SaveData_Settings();

		dataObject.m_soundOn = Singleton<AudioManager>.Instance.IsSoundOn;
		dataObject.m_musicOn = Singleton<MusicManager>.Instance.IsMusicOn;

		dataObject.m_tutorialOn = Game.TutorialOn;
		dataObject.m_childModeOn = Game.ChildModeOn;
		dataObject.m_performanceVsBatteryRatio = Modal_Battery.GetPerformanceAsFloat();
		dataObject.m_tapConfirmOn = Game.TapConfirmSettingOn;
		dataObject.m_campAutonomyOn = Game.CampAutonomyOn;
		dataObject.m_playerName = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName;

		return dataObject;
	}
	
	public void InitSettingsFromSaveData()
	{
		// -- LOAD ALL KEY DATA TO GAME OBJECTS HERE -- //
		Singleton<AudioManager>.Instance.IsSoundOn = m_soundOn;
		Singleton<MusicManager>.Instance.IsMusicOn = m_musicOn;

		Game.TutorialOn = m_tutorialOn;
		Game.ChildModeOn = m_childModeOn;

		Modal_Battery.InitPerformanceWithFloat(m_performanceVsBatteryRatio);

		Game.TapConfirmSettingOn = m_tapConfirmOn;

		Game.CampAutonomyOn = m_campAutonomyOn;
		BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName = m_playerName;
	}
	#endregion
}
