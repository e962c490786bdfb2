/*
 * Runs HTTP GET and POST requests as coroutines on the injected controller, polling a WWW object
 * once per frame until it finishes or the timeout passes. Each path through Request ends with one
 * callback call: a timeout, a client error with the body, or success with either the text or only
 * the bytes.
 */
using UnityEngine;
using System.Collections;
using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.Http
{
	public class HttpAdapterUnityImpl : IHttpAdapter
	{
		public const float DEFAULT_REQUEST_TIMEOUT = 5f;

		float timeoutValue;
		readonly ICoroutineController coroutineController;

		public HttpAdapterUnityImpl(ICoroutineController i_coroutineController, float i_timeoutSeconds = DEFAULT_REQUEST_TIMEOUT)
		{
			coroutineController = i_coroutineController;
			timeoutValue = i_timeoutSeconds;
		}

		public void Get(string url, HttpResponseHandler callback, bool i_onlyBytes = false)
		{
			coroutineController.Start(Request(url, null, callback,i_onlyBytes));
		}

		public void Post(string url, byte[] payload, HttpResponseHandler callback)
		{
			coroutineController.Start(Request(url, payload, callback,false));
		}

		IEnumerator Request(string url, byte[] payload, HttpResponseHandler callback,bool i_onlyBytes = false)
		{
			WWW response = (payload != null) ? new WWW(url, payload) : new WWW(url);
			
			float startTime = Time.realtimeSinceStartup;
			// Real time is used, so time scaling does not stretch the wait; with the default 5 and
			// a start at 10.0 seconds, polling stops at 15.0.
			while (! response.isDone && Time.realtimeSinceStartup - startTime < timeoutValue)
			{
				yield return null;
			}

			if (! response.isDone)
			{
				// The unfinished request is disposed before reporting, and no bytes or text are
				// passed.
				response.Dispose();
				callback("Request timed out", HttpError.Timeout, null, null);
				yield break;
			}

			// If the request ends with an error, HttpError.Client is passed with the error first and
			// the body text last.
			if (! string.IsNullOrEmpty(response.error))
			{
				callback(response.error, HttpError.Client, response.bytes, response.text);
				yield break;
			}

			// With i_onlyBytes set, the text is replaced by an empty string and only the bytes
			// carry the body.
			if (!i_onlyBytes )
				{
					callback(response.text, HttpError.None, response.bytes, null);
				}
			else
				{
					callback(string.Empty, HttpError.None, response.bytes, null);
				}
		}
	}
}
