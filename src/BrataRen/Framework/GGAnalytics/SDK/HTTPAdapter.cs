/*
 * Posts a JSON-serialised event to the analytics or attribution endpoint from a coroutine attached
 * to the SceneAdapter, and reports the outcome through one of two callbacks. Request polls the WWW
 * once per frame for up to TIMEOUT seconds of real time. A timeout, a non-empty error or a body
 * other than "ok" counts as failure.
 */
namespace BrataRen.Framework.GGAnalytics.SDK
{
	using System;
	using System.Text;
	using System.Collections;
	using UnityEngine;
	using Newtonsoft.Json;

	public static class HTTPAdapter
	{
		/// <summary>
		/// In seconds, compared against Time.realtimeSinceStartup, so the time scale has no effect
		/// on it.
		/// </summary>
		private const int TIMEOUT = 5;

		// ------------------------ Send Event  ------------------------
		internal static void SendEvent(SceneAdapter adapter, GAConfig config, Event anEvent, Action onSuccess, Action onFailure)
		{
			adapter.AttachCoroutine(SendEvent(config, anEvent, onSuccess, onFailure));
		}

		private static IEnumerator SendEvent(GAConfig config, Event anEvent, Action onSuccess, Action onFailure)
		{
			// The event is serialised when this method is called, not when the coroutine runs, so
			// later changes to the event are not sent.
			return Request(config.AnalyticsEndpoint, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(anEvent)), onSuccess , onFailure);
		}

		// ------------------------ Send Attribution  ------------------------
		internal static void SendAttribution(SceneAdapter adapter, GAConfig config, Event attributionEvent, Action onSuccess, Action onFailure)
		{
			adapter.AttachCoroutine(SendAttribution(config, attributionEvent, onSuccess, onFailure));
		}

		private static IEnumerator SendAttribution(GAConfig config, Event attributionEvent, Action onSuccess, Action onFailure)
		{
			return Request(config.AttributionEndPoint, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(attributionEvent)), onSuccess, onFailure);
		}

		// ------------------------ Coroutine  ------------------------
		private static IEnumerator Request(string url, byte[] postData, Action onSuccess, Action onFailure)
		{
			WWW www = new WWW(url, postData);

			float startTime = Time.realtimeSinceStartup;
			// A request still pending after 5 seconds of real time leaves this loop with isDone
			// false and is treated as a failure.
			while (!www.isDone && Time.realtimeSinceStartup - startTime < TIMEOUT)
				yield return null;

			if (!www.isDone)
			{
				www.Dispose();
				onFailure();
				yield break;
			}

			// Success needs both an empty error and a response body of exactly "ok".
			if(string.IsNullOrEmpty(www.error) && www.text == "ok")
				onSuccess();
			else
			{
				Debug.LogWarning("[GA, HTTP] There was an error sending event, event will be buffered in local storage. " +
                    "Details: " + www.error + " Code: " + GetStatusCode(www));
				onFailure();	
			}
		}

		// ------------------------ HTTPError  ------------------------
		private static int GetStatusCode(WWW www)
		{
			int statusCode = 0;
            
			string line;
			if (www.responseHeaders.TryGetValue("STATUS", out line))
			{

				// Reads the status line, so "HTTP/1.1 404 Not Found" gives 404; a missing header
				// or a line that does not match leaves 0.
				System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^HTTP/\d+\.\d+ (\d{3})");
				System.Text.RegularExpressions.Match responseStatusCodeMatcher = rx.Match(line);
				if (responseStatusCodeMatcher.Success)
				{
					statusCode = int.Parse(responseStatusCodeMatcher.Groups[1].ToString());
				}
			}

			return statusCode;
		}
	}
}
