/*
 * Saves a DateTime to PlayerPrefs as its tick count in a string, and reads it back.
 */
using UnityEngine;
using System;

public class UniRatePlayerPrefs
{
	public static void SetDate(string key, DateTime value)
	{
		PlayerPrefs.SetString(key, value.Ticks.ToString());
	}
	
	public static DateTime GetDate(string key)
	{
		string s = PlayerPrefs.GetString(key);
		long n = 0L;
		// A missing key returns an empty string, which fails to parse, so missing or unreadable
		// values come back as DateTime.MaxValue.
		if (long.TryParse(s, out n))
		{
			return new DateTime(n);
		}
		return DateTime.MaxValue;
	}
}
