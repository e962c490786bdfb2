// Stands in for the UniRate "rate this app" plug-in (UniRate, a MonoBehaviour reached through UniRate.Instance).
// A plain stand-in, not a rebuild of the app store: there is no store to reach, so opening the rate page or
// prompting raises OnUniRateFaild with Error.NetworkError. The answers the game passes back with SendMessage
// (UniRateUserDeclinedPrompt, UniRateUserWantToRate, UniRateUserWantRemind) are kept as the plug-in keeps them,
// in PlayerPrefs across starts (the version rated or declined; the remind date through the plug-in's date
// helper UniRatePlayerPrefs, which is built with the game's scripts in src/ and so is reached by name), until Reset.
using System;
using System.Linq;
using System.Runtime.Loader;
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

	const string k_ratedVersionKey = "UniRateRatedVersion";
	const string k_declinedVersionKey = "UniRateDeclinedVersion";
	const string k_lastRemindedKey = "UniRateLastReminded";

	/// <summary>
	/// The player chose to rate this version.
	/// </summary>
	public bool RatedThisVersion => PlayerPrefs.GetString(k_ratedVersionKey) == Application.version;

	/// <summary>
	/// The player declined to rate this version.
	/// </summary>
	public bool DeclinedThisVersion => PlayerPrefs.GetString(k_declinedVersionKey) == Application.version;

	/// <summary>
	/// When the player last asked to be reminded later; null if never.
	/// </summary>
	public DateTime? RemindRequestedAt
	{
		get
		{
			DateTime date = (DateTime)DateHelper("GetDate", k_lastRemindedKey);
			return date == DateTime.MaxValue ? (DateTime?)null : date;
		}
	}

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
		PlayerPrefs.SetString(k_declinedVersionKey, Application.version);
	}

	public void UniRateUserWantToRate()
	{
		PlayerPrefs.SetString(k_ratedVersionKey, Application.version);
		OpenRatePage();
	}

	public void UniRateUserWantRemind()
	{
		DateHelper("SetDate", k_lastRemindedKey, DateTime.Now);
	}

	/// <summary>
	/// Forgets the player's earlier answers.
	/// </summary>
	public void Reset()
	{
		PlayerPrefs.DeleteKey(k_ratedVersionKey);
		PlayerPrefs.DeleteKey(k_declinedVersionKey);
		PlayerPrefs.DeleteKey(k_lastRemindedKey);
	}

	/// <summary>
	/// A method of UniRatePlayerPrefs, from the game's scripts loaded beside this stand-in.
	/// </summary>
	private static object DateHelper(string method, params object[] args)
	{
		Type helper = AssemblyLoadContext.GetLoadContext(typeof(UniRate).Assembly).Assemblies
			.Select(a => a.GetType("UniRatePlayerPrefs")).First(t => t != null);
		return helper.GetMethod(method).Invoke(null, args);
	}

	private void Fail(Error error)
	{
		if (OnUniRateFaild != null)
			OnUniRateFaild(error);
	}
}
