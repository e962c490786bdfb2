/*
 * Holds ad timing constants and static ad state; as written, Ready and MeetsCriteriaForShowingAd
 * both return false and TryShowRewardedAd has an empty body.
 */
using UnityEngine;
using UnityEngine.Events;

public class AdManager {
	public const int k_hoursBetweenAds = 24;
	public const int k_daysTimeoutFromGameStart = 8;
	public const int k_daysTimeoutFromSpendToAd = 14;

	public static bool AdIsPlaying;
	private static GameObject m_nextRewardPrefab1;
	private static GameObject m_nextRewardPrefab2;

	public static bool Ready { get { return false; } }

	public static void TryShowRewardedAd(GameObject rewardPrefab1, GameObject rewardPrefab2 = null) {
	}

	public static bool MeetsCriteriaForShowingAd() {
		return false;
	}
}
