/*
 * Sends a purchase receipt to a verification server and reports the outcome through a callback.
 * Verify checks that the receipt's required fields are present and turns it into a string
 * dictionary, which subclasses may extend through GeneratePayload. It then adds sdkVersion and an
 * optional serverRevenueEvent, serializes the dictionary as UTF-8 JSON and posts it to the
 * subclass's URL through the HTTP adapter. A transport failure becomes a client VerificationError.
 * Otherwise the JSON body is parsed, and a non-success status becomes a server error carrying the
 * response's type and message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Http;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;


namespace BrataRen.Framework.Services.Verification
{
	public abstract class VerifierAbstract : IVerifier
	{
		private readonly IHttpAdapter httpAdapter;
		private float VERIFIER_HTTP_TIMEOUT = 15.0f;

		private delegate void RequestHandler(bool isSuccessfull, string responseText, VerificationErrorType clientError);


		public VerifierAbstract(IHttpAdapter httpAdapter)
		{
			this.httpAdapter = httpAdapter;
		}

		/// <summary>
		/// Field initializers run before constructor bodies, so VERIFIER_HTTP_TIMEOUT already holds
		/// 15 seconds when it is passed to the adapter here.
		/// </summary>
		public VerifierAbstract(ICoroutineController coroutineController)
		{
			this.httpAdapter = new HttpAdapterUnityImpl(coroutineController, VERIFIER_HTTP_TIMEOUT);
		}


		/// <summary>
		/// Subclasses supply the endpoint that Verify posts every payload to.
		/// </summary>
		public abstract string GetApiUrl();

		public abstract IReceipt createReceiptFromDictionary(Dictionary<string, string> dict);


		public void Verify(IReceipt i_receipt, VerificationHandler i_callback, string i_serverRevenueEvent = null)
		{
			// This check runs before any network work. A null receipt fails with a
			// NullReferenceException inside IsReceiptValid instead of this ArgumentException.
			if (!IsReceiptValid(i_receipt))
				throw new ArgumentException("[IappVerifier] Receipt is not valid");

			Dictionary<string, string> payloadDictionary = GeneratePayload(i_receipt);
			// Dictionary.Add throws ArgumentException if an overriding GeneratePayload already
			// added this key, and the same holds for serverRevenueEvent below.
			payloadDictionary.Add("sdkVersion", "2.0.1");

			if (!string.IsNullOrEmpty(i_serverRevenueEvent))
				payloadDictionary.Add("serverRevenueEvent", i_serverRevenueEvent);

			byte[] payload = EncodePayload(payloadDictionary);

			// The lambda runs when the adapter finishes. The callback may be null; otherwise it
			// receives (true, null) on success or (false, error) on any failure.
			httpAdapter.Post(GetApiUrl(), payload, (i_responseAsText, i_httpError, i_responseAsBytes, i_errorPayload) =>
				{
					if (i_httpError != HttpError.None)
					{
						VerificationError error = GenerateClientError(i_httpError);
						Debug.Log("[IappVerifier] Verification got communication error: " + error.message);
						if (i_callback != null) i_callback(false, error);
						return;
					}

					// ParseResponse catches its own exceptions, so a malformed body arrives here
					// as an Error response of type Unknown and goes down the server-error path.
					VerificationResponse response = ParseResponse(i_responseAsText);

					if (response.status == VerificationStatus.Success)
					{
						Debug.Log("[IappVerifier] Verification successfull.");
						if (i_callback != null) i_callback(true, null);
					}
					else
					{
						VerificationError error = GenerateServerError(response);
						Debug.Log("[IappVerifier] Verification got server error: " + error.message);
						if (i_callback != null) i_callback(false, error);
					}
				});
		}


		protected virtual bool IsReceiptValid(IReceipt receipt)
		{
			// signature is not checked, but every other field must be non-null and non-empty.
			return !string.IsNullOrEmpty(receipt.appId)
			       && !string.IsNullOrEmpty(receipt.appVersion)
			       && !string.IsNullOrEmpty(receipt.bundleId)
			       && !string.IsNullOrEmpty(receipt.productId)
			       && !string.IsNullOrEmpty(receipt.receipt)
			       && !string.IsNullOrEmpty(receipt.userId);
		}

		protected virtual Dictionary<string, string> GeneratePayload(IReceipt receipt)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();

			dict.Add("appId", receipt.appId);
			dict.Add("userId", receipt.userId);
			dict.Add("receipt", receipt.receipt);
			dict.Add("bundleId", receipt.bundleId);
			dict.Add("productId", receipt.productId);
			dict.Add("appVersion", receipt.appVersion);

			return dict;
		}

		private byte[] EncodePayload(Dictionary<string, string> payloadDictionary)
		{
			string payload = JsonConvert.SerializeObject(payloadDictionary);
			return Encoding.UTF8.GetBytes(payload);
		}

		/// <summary>
		/// Timeout maps to Timeout and Client maps to Http. Every other HttpError value falls
		/// through to Unknown.
		/// </summary>
		private VerificationError GenerateClientError(HttpError httpError)
		{
			if (httpError == HttpError.Timeout)
				return new VerificationError(VerificationErrorType.Timeout, "[IappVerifier] The request has timed out");

			if (httpError == HttpError.Client)
				return new VerificationError(VerificationErrorType.Http, "[IappVerifier] There was an error in WWW");

			return new VerificationError(VerificationErrorType.Unknown, "[IappVerifier] An unknown happened in client sdk");
		}

		private VerificationError GenerateServerError(VerificationResponse response)
		{
			return new VerificationError(response.type, response.message);
		}

		protected VerificationResponse ParseResponse(string responseText)
		{
			VerificationResponse response = null;
			try
			{
				response = JsonConvert.DeserializeObject<VerificationResponse>(responseText);
				// If deserialization yields null, for example from empty text, reading status
				// throws and is caught below. An Error status with no error type is also replaced,
				// so callers always get a real type.
				if (response.status == VerificationStatus.Error && response.type == VerificationErrorType.None)
					throw new ArgumentException("Status is error, but error type is invalid");
			}
			catch (Exception e)
			{
				response = new VerificationResponse(VerificationStatus.Error, VerificationErrorType.Unknown, "[IappVerifier] Invalid json: " + responseText + ", inner ex: " + e.Message);
			}
			return response;
		}

		/// <summary>
		/// A missing key returns string.Empty and is logged only when the key is required. For
		/// example, an absent optional key returns an empty string without a log line.
		/// </summary>
		protected string GetReceiptValue(Dictionary<string, string> dict, string receiptKey, bool optional = false)
		{
			string value = string.Empty;
			if (!dict.ContainsKey(receiptKey))
			{
				if (!optional) Debug.Log("[IappVerifier] '" + receiptKey + "' key does not exists in dictionary.");
				return value;
			}

			value = dict[receiptKey];
			return value;
		}
	}
}
