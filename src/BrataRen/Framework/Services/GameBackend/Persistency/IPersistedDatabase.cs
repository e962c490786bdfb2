/*
 * No call returns a value. Each reports through an onSuccess action or an onError action that
 * carries a GameBackendServiceException. Every data operation comes in two forms, one taking an
 * explicit namespace and a shorter one without. SetDataPartially takes the same arguments as
 * SetData. SyncDataWithFacebookAuth takes an access token and reports a string dictionary.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Persistency
{
	/// <summary>
	/// The player's data on the backend, as string values under string keys. A namespace, given
	/// per call or set once, prefixes the keys.
	/// </summary>
	public interface IPersistedDatabase
	{
		string Namespace { get; set; }

		void ClearData(string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError);
		void ClearData(string dataKey, Action onSuccess, Action<GameBackendServiceException> onError);
		/// <summary>
		/// The namespaced form's success action takes three strings and the shorter form's takes
		/// two, so callers of the two overloads need different handlers.
		/// </summary>
		void GetData(string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError);
		void GetData(string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError);
		void SetData(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError);
		void SetData(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError);
		void SetDataPartially(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError);
		void SetDataPartially(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError);
		void SyncDataWithFacebookAuth(string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError);
	}
}
