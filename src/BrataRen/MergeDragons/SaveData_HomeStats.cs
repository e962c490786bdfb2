/*
 * Stores per-home statistics and writes them to a binary stream as a format number followed by
 * every field in a fixed order. Read mirrors Write: it takes the format first, then the format-1
 * block, and only for format 2 or later the sleep discount and best home id. Fields missing from
 * an older record keep their initial values, so a format-1 record leaves the discount at 1 and the
 * home id at its default string.
 */
using UnityEngine;

namespace BrataRen.MergeDragons {
public class SaveData_HomeStats : IBinarySerialization {
	/// <summary>
	/// Write puts this value first; adding a field needs a higher value here and a matching format
	/// check in Read.
	/// </summary>
	public const int Format = 2;
	public int m_dragonPower;
	public int m_unhealedLand;
	public int m_healedLand;
	public int m_fogTilesLeft;
	public int m_runningScore;
	public string m_bestDragon1;
	public string m_bestDragon2;
	public string m_bestDragon3;

	public int m_starsEarned;

	/// <summary>
	/// These initializers are the fallback when Read meets a format-1 record, which carries neither
	/// value.
	/// </summary>
	public int m_homeSleepDiscount = 1;
	public string m_bestHomeId = "MonsterHouse_1";

	public SaveData_HomeStats() { }
	public SaveData_HomeStats(GGBinaryReader r) { 
		Debug.Log ("开始读取数据 ...."); 
		Read(r); 
	}

	public void Write(GGBinaryWriter w) {
		
		

		Debug.Log ("开始写入数据 ....");

		Debug.Log ("写入的数据 m_dragonPower: " + m_dragonPower);
		Debug.Log ("写入的数据 m_unhealedLand: " + m_unhealedLand);
		Debug.Log ("写入的数据 m_healedLand: " + m_healedLand);
		Debug.Log ("写入的数据 m_fogTilesLeft: " + m_fogTilesLeft);
		Debug.Log ("写入的数据 m_runningScore: " + m_runningScore);
		Debug.Log ("写入的数据 m_bestDragon1: " + m_bestDragon1);
		Debug.Log ("写入的数据 m_bestDragon2: " + m_bestDragon2);
		Debug.Log ("写入的数据 m_bestDragon3: " + m_bestDragon3);
		Debug.Log ("写入的数据 m_starsEarned: " + m_starsEarned);
		Debug.Log ("写入的数据 m_homeSleepDiscount: " + m_homeSleepDiscount);
		Debug.Log ("写入的数据 m_bestHomeId: " + m_bestHomeId);

		// The write order must match the read order exactly, since the stream holds no field
		// names.
		w.Write(Format);
		w.Write(m_dragonPower);
		w.Write(m_unhealedLand);
		w.Write(m_healedLand);
		w.Write(m_fogTilesLeft);
		w.Write(m_runningScore);
		w.Write(m_bestDragon1);
		w.Write(m_bestDragon2);
		w.Write(m_bestDragon3);
		w.Write(m_starsEarned);
		w.Write(m_homeSleepDiscount);
		w.Write(m_bestHomeId);
	}


	public void Read(GGBinaryReader r)
	{

	
		int format = r.Read<System.Int32>();

		if (format >= 1) {
			m_dragonPower = r.Read<System.Int32>();
			m_unhealedLand = r.Read<System.Int32>();
			m_healedLand = r.Read<System.Int32>();
			m_fogTilesLeft = r.Read<System.Int32>();
			m_runningScore = r.Read<System.Int32>();
			m_bestDragon1 = r.Read<System.String>();
			m_bestDragon2 = r.Read<System.String>();
			m_bestDragon3 = r.Read<System.String>();
			m_starsEarned = r.Read<System.Int32>();

			Debug.Log ("读取的数据 m_dragonPower: " + m_dragonPower);
			Debug.Log ("读取的数据 m_unhealedLand: " + m_unhealedLand);
			Debug.Log ("读取的数据 m_healedLand: " + m_healedLand);
			Debug.Log ("读取的数据 m_fogTilesLeft: " + m_fogTilesLeft);
			Debug.Log ("读取的数据 m_runningScore: " + m_runningScore);
			Debug.Log ("读取的数据 m_bestDragon1: " + m_bestDragon1);
			Debug.Log ("读取的数据 m_bestDragon2: " + m_bestDragon2);
			Debug.Log ("读取的数据 m_bestDragon3: " + m_bestDragon3);
			Debug.Log ("读取的数据 m_starsEarned: " + m_starsEarned);


		}

		// These two fields follow the format-1 block in the stream and exist only in records of
		// format 2 or later.
		if (format >= 2) {
			m_homeSleepDiscount = r.Read<System.Int32>();
			m_bestHomeId = r.Read<System.String>();
			Debug.Log ("读取的数据 m_homeSleepDiscount: " + m_homeSleepDiscount);
			Debug.Log ("读取的数据 m_bestHomeId: " + m_bestHomeId);
		}


	}
} // class SaveData_HomeStats
} // namespace BrataRen.MergeDragons // namespace
