/*
 * Keeps key/value strings in an in-memory dictionary, so code written against the
 * persisted-database interface runs without a backend. Each method calls its callback before it
 * returns. Namespaced overloads store entries under "<namespace>_<key>", while plain overloads use
 * the raw key, so key "a" with namespace "1" and plain key "1_a" address the same entry. Data
 * lasts only as long as the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using BrataRen.Framework.Services.User;



namespace BrataRen.Framework.Services.GameBackend.Persistency.Mock
{
	public class MockDatabase : IPersistedDatabase
	{

		#region Instance fields

		/// <summary>
		/// Created in the constructor; stored values may be null or empty.
		/// </summary>
		private Dictionary<string, string> _db;

		#endregion

		#region Properties

		public string Namespace
		{

			get;
			set;

		}

		#endregion



		#region Constructors

		public MockDatabase()
		{

			_db = new Dictionary<string, string>();

		}
		#endregion



		#region IPersistedDatabase

		/// <summary>
		/// Removes the entry instead of writing an empty value. A missing key is not an error,
		/// since Dictionary.Remove just returns false, and a later GetData reports null.
		/// </summary>
		public void ClearData(string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			_db.Remove(_getNamespacedKey(dataKey, dataNamespace));


			onSuccess();

		}


		public void ClearData(string dataKey, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			_db.Remove(dataKey);


			onSuccess();

		}


		/// <summary>
		/// A missing key gives onSuccess with a null value rather than onError; the callback
		/// receives the unprefixed key and the namespace as passed.
		/// </summary>
		public void GetData(string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			// Get the value from the local db actually, for testing purposes
			string namespacedDataKey = _getNamespacedKey(dataKey, dataNamespace);

			if (_db.ContainsKey(namespacedDataKey))
			{

				onSuccess(dataNamespace, dataKey, _db[namespacedDataKey]);

			}
			else
			{

				onSuccess(dataNamespace, dataKey, null);

			}

		}


		public void GetData(string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			// Get the value from the local db actually, for testing purposes
			if (_db.ContainsKey(dataKey))
			{

				onSuccess(dataKey, _db[dataKey]);

			}
			else
			{

				onSuccess(dataKey, null);

			}

		}


		public void SetData(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			// Save the value to the local db actually, for testing purposes
			string namespacedDataKey = _getNamespacedKey(dataKey, dataNamespace);

			// The indexer adds the entry or overwrites an existing one, so writing the same key
			// twice keeps only the last value.
			_db[namespacedDataKey] = dataValue;


			onSuccess();

		}


		public void SetData(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			// Save the value to the local db actually, for testing purposes
			_db[dataKey] = dataValue;


			onSuccess();

		}


		/// <summary>
		/// A partial write here replaces the whole stored value through SetData.
		/// </summary>
		public void SetDataPartially(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			SetData(dataKey, dataValue, dataNamespace, onSuccess, onError);

		}


		public void SetDataPartially(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{

			SetData(dataKey, dataValue, onSuccess, onError);

		}


		/// <summary>
		/// The access token is ignored, and the internal dictionary itself is passed rather than a
		/// copy, so a caller that modifies it changes the stored data.
		/// </summary>
		public void SyncDataWithFacebookAuth(string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
		{

			if (_db == null)
			{

				onError(new GameBackendServiceException("Mock database is not initialized properly."));

				return;

			}


			// Just return the local db data actually, for testing purposes
			
			onSuccess(_db);

		}

		#endregion



		#region Instance methods

		#region Private helpers

		private string _getNamespacedKey(string dataKey, string dataNamespace = null)
		{

			// Same rule as the backend version: dataNamespace "2" with key "coins" gives
			// "2_coins", and a null namespace with a null Namespace property leaves "coins"
			// unchanged.
			string playerID = dataNamespace ?? Namespace;


			if (playerID != null)
			{

				dataKey = playerID + "_" + dataKey; // Append the namespace at the front of the dataKey, so it will be easily identifiable as a user-specific data :)

			}


			return dataKey;

		}

		#endregion

		#endregion

	}

}
