// Stands in for the UniRate "rate this app" plug-in (UniRate, a MonoBehaviour reached through UniRate.Instance).
// A plain stand-in, not a rebuild of the app store: there is no store to reach, so opening the rate page or
// prompting raises OnUniRateFaild with Error.NetworkError. The answers the game passes back with SendMessage
// (UniRateUserDeclinedPrompt, UniRateUserWantToRate, UniRateUserWantRemind) are kept as the plug-in keeps them,
// until Reset.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public enum Error
	{
		BundleIdDoesNotMatchAppStore,
		AppNotFoundOnAppStore,
		NotTheLatestVersion,
		NetworkError,
		AppStoreIDNotFound
	}

	private static UniRate s_instance;

	/// <summary>
	/// The plug-in's object, created on first use and kept across scene loads.
	/// </summary>
	public static UniRate Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<UniRate>();
				if (s_instance == null)
				{
					var host = new GameObject("UniRate");
					DontDestroyOnLoad(host);
					s_instance = host.AddComponent<UniRate>();
				}
			}
			return s_instance;
		}
	}

	public event Action<Error> OnUniRateFaild;

	/// <summary>
	/// The player declined to rate this version.
	/// </summary>
	public bool DeclinedThisVersion { get; private set; }

	/// <summary>
	/// When the player last asked to be reminded later; null if never.
	/// </summary>
	public DateTime? RemindRequestedAt { get; private set; }

	public void OpenRatePage()
	{
		Fail(Error.NetworkError);
	}

	public void PromptIfNetworkAvailable()
	{
		Fail(Error.NetworkError);
	}

	public void UniRateUserDeclinedPrompt()
	{
		DeclinedThisVersion = true;
	}

	public void UniRateUserWantToRate()
	{
		OpenRatePage();
	}

	public void UniRateUserWantRemind()
	{
		RemindRequestedAt = DateTime.Now;
	}

	/// <summary>
	/// Forgets the player's earlier answers.
	/// </summary>
	public void Reset()
	{
		DeclinedThisVersion = false;
		RemindRequestedAt = null;
	}

	private void Fail(Error error)
	{
		if (OnUniRateFaild != null)
			OnUniRateFaild(error);
	}
}
