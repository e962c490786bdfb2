// Stands in for the Facebook SDK for Unity (namespace Facebook.Unity): FB, AccessToken, HttpMethod, the result
// interfaces and the callback delegates. A plain stand-in, not a rebuild of the sign-in service: nobody is ever
// signed in. FB.Init calls its callback but the SDK stays uninitialized, IsLoggedIn is false, there is no current
// access token, a log-in answers with an error result, and every Graph API call answers with an error result.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}

		/// <summary>
		/// The signed-in user's token; null, since nobody signs in here.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }

		public string UserId { get; private set; }
	}

	public static class FB
	{
		private const string NotAvailable = "Facebook is not available (no sign-in service)";

		public static bool IsInitialized
		{
			get { return false; }
		}

		public static bool IsLoggedIn
		{
			get { return false; }
		}

		/// <summary>
		/// No Facebook app is configured.
		/// </summary>
		public static string AppId
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Calls the init callback; the SDK cannot start, so IsInitialized stays false.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new ErrorResult(NotAvailable));
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new ErrorResult(NotAvailable));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null)
				callback(new ErrorResult(NotAvailable));
		}

		private class ErrorResult : ILoginResult, IGraphResult
		{
			public ErrorResult(string error)
			{
				Error = error;
				RawResult = Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", error } });
			}

			public string Error { get; private set; }
			public string RawResult { get; private set; }
			public bool Cancelled { get { return false; } }
			public AccessToken AccessToken { get { return null; } }
		}
	}
}
