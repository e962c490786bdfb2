/*
 * Saves per-level results behind a format number, with fields appended as the format grew. Read
 * branches on the stored format so that older saves still load.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class SaveData_LevelStats : IBinarySerialization {
	public const int Format = 4;

	public int m_timesWon;
	public int m_timesLost;
	public int m_maxStarsAchieved;
	public int m_highScore;
	public float m_bestTime;
	public int m_timesWonSinceLastReward;
	public int m_numProgressRewardsCollected;
	public int m_timesExitedWithoutEnd;

	public SaveData_LevelStats() { }

	public SaveData_LevelStats(GGBinaryReader r) {
		Read(r);
	}

	public void Write(GGBinaryWriter w) {
		w.Write(Format);
		w.Write(m_timesWon);
		w.Write(m_timesLost);
		w.Write(m_maxStarsAchieved);
		w.Write(m_highScore);
		w.Write(m_bestTime);
		w.Write(m_timesWonSinceLastReward);
		w.Write(m_numProgressRewardsCollected);
		w.Write(m_timesExitedWithoutEnd);
	}

	public void Read(GGBinaryReader r) {
		int formatThisDataWasSavedUnder = r.Read<int>();

		if (formatThisDataWasSavedUnder >= 1) {
			m_timesWon = r.Read<int>();
			m_timesLost = r.Read<int>();
			m_maxStarsAchieved = r.Read<int>();
			m_highScore = r.Read<int>();
			m_bestTime = r.Read<float>();
			// Formats below 3 carry a key list and a count after the best time; they are read and
			// discarded only to keep the stream aligned.
			if (formatThisDataWasSavedUnder < 3) {
				var keyTypesEarned = r.ReadList<string>();
				var keyStartingAvailable = r.Read<int>();
			}
		}

		// Format 1 saves leave both reward counters at 0.
		if (formatThisDataWasSavedUnder >= 2) {
			m_timesWonSinceLastReward = r.Read<int>();
			m_numProgressRewardsCollected = r.Read<int>();
		}

		if(formatThisDataWasSavedUnder >= 4) {
			m_timesExitedWithoutEnd = r.Read<int>();
		}
		else {
			// Saves older than format 4 get 1 rather than 0 for exits without an end.
			m_timesExitedWithoutEnd = 1;
		}
	}
}
