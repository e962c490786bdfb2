using BrataRen.Framework.Services.GameBackend;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
  public static class GGCloudHandler
  {
    /// <summary>
    /// This key is used on the GG backend to access game save data in the custom JSON format
    /// </summary>
    private const string SAVE_DATA_KEY = "save_data";

    /// <summary>
    /// This key is used on the GG backend to access game save metadata in the custom JSON format
    /// </summary>
    private const string SAVE_METADATA_KEY = "save_metadata";

    /// <summary>
    /// A description for the results of the requests sent to cloud service
    /// </summary>
    public enum Result
    {
      Success,
      Fail_BackendException,
      Fail_DeactivedDevice,
      Fail_Serialization,
      Fail_NoRemoteData,
      Fail_MissingFiles,
      Fail_IO,
    }

    /// <summary>
    /// The keys that are required to be present in the remote data
    /// </summary>
    private static readonly List<string> requiredRemoteDataKeys = new List<string>()
    {
      SAVE_DATA_KEY,
      SAVE_METADATA_KEY
    };

    /// <summary>
    /// Formats the response that we get from the backend when storing or retrieving persisted data
    /// </summary>
    public class BackendResponse
    {
      public Result result;

      public class Result
      {
        public string status;
        public string type;
      }
    }

    /// <summary>
    /// Checks if remote data dictionary contains all required keys in the dictionary.
    /// This is used to check if remote data that we are setting into players data base has all data needed for a save file.
    /// Since fetching data by keys, we have to chech it at client side.
    /// </summary>
    /// <param name="remoteData"></param>
    /// <returns>TRUE if all keys are present in the dictionary. FALSE if remote data object doesn't have
    /// all the keys that are required for a save file.</returns>
    public static bool HasRemoteSaveData(Dictionary<string, string> remoteData)
    {
      // A null dictionary counts as having no save.
      if (remoteData == null)
        return false;

      foreach (var requiredKey in requiredRemoteDataKeys)
      {
        if (!remoteData.ContainsKey(requiredKey))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Updates the cloud save file on the server side with local values.
    /// </summary>
    /// <param name="callback"></param>
    public static void UploadSaveData(Dictionary<string, string> data, bool isPartial, Action<Result> callback)
    {
      var backendService = GGServices.GetGameBackendService();
      Debug.Log("[CloudSave] Uploading save data");

      var serializedData = GGJson.Serialize(data);
      if (string.IsNullOrEmpty(serializedData))
      {
        Debug.Log("[CloudSave] Save data couldn't be serialized");
        callback?.Invoke(Result.Fail_Serialization);
        return;
      }

      // Full and partial uploads share the same callback shape, so only the backend call is
      // swapped.
      Action<string, string, Action, Action<GameBackendServiceException>> operation = backendService.SetData;
      if (isPartial)
      {
        Debug.Log("[CloudSave] Doing a partial save.");
        operation = backendService.SetDataPartially;
      }

      // Metadata is uploaded only after the save data succeeds, so remote metadata never describes
      // a save that failed to upload.
      operation(
        SAVE_DATA_KEY,
        serializedData,
        () =>
        {
          Debug.Log("[CloudSave] Save data is uploaded.");

          // Remote save data is uploaded, so upload the meta data now
          var metaData = CreateMetaData();
          // The final result comes from the metadata upload; a metadata failure reports failure
          // even though the save data is already stored.
          UploadMetaData(metaData, (GGCloudHandler.Result result) =>
          {
            callback?.Invoke(result);
          });
        },
        (ex) =>
        {
          // Only player-missing errors deactivate the device; every other backend error is a
          // normal failure.
          if (ShouldDeactivatePlayer(ex))
          {
            Debug.LogError("[CloudSave] Fatal error. Deactivating device: " + ex);
            callback?.Invoke(Result.Fail_DeactivedDevice);
          }
          else
          {
            Debug.LogError("[CloudSave] Exception while setting data to backend: " + ex);
            callback?.Invoke(Result.Fail_BackendException);
          }
        });
    }

    /// <summary>
    /// This function is responsible for identifying the errors which we cannot recover from.
    /// </summary>
    /// <param name="ex"></param>
    /// <returns></returns>
    public static bool ShouldDeactivatePlayer(GameBackendServiceException ex)
    {
      // Errors without a parsable typed body are treated as recoverable.
      if (!string.IsNullOrEmpty(ex.rawAsJSON))
      {
        var response = GGJson.Deserialize<BackendResponse>(ex.rawAsJSON);
        if (response != null && response.result != null && !(string.IsNullOrEmpty(response.result.type)))
        {
          // Right now we are striclty checking the player not found errors
          return (response.result.type.Equals("ERROR_GAME_DATA_NOT_FOUND")
            || response.result.type.Equals("ERROR_INVALID_PLAYER_ID")
            || response.result.type.Equals("ERROR_PLAYER_NOT_FOUND"));
        }
      }
      return false;
    }

    /// <summary>
    /// Extracts the save data from the remote data. Don't forget to check if remote data is valid, before calling this method.
    /// </summary>
    /// <param name="remoteData">The remote cloud save data int the form of string->string dictionary</param>
    /// <returns>The serialized form of save data which can be written as file as it is.</returns>
    public static string ExtractSaveDataFromRemoteData(Dictionary<string, string> remoteData)
    {
      // Returns null when the key is absent; a null dictionary throws here, so callers should
      // check it with HasRemoteSaveData first.
      if (!remoteData.ContainsKey(SAVE_DATA_KEY))
        return null;

      return remoteData[SAVE_DATA_KEY];
    }

    public static void UploadMetaData(GGSaveMetaData metaData, Action<Result> callback)
    {
      var backendService = GGServices.GetGameBackendService();
      Debug.Log("[CloudSave] Uploading meta data");

      var serializedData = GGJson.Serialize(metaData);
      // Only null counts as failure here, unlike UploadSaveData, which also rejects an empty
      // string.
      if (serializedData == null)
      {
        Debug.Log("[CloudSave] Cloudn't serialize meta data");
        callback?.Invoke(Result.Fail_Serialization);
        return;
      }

      backendService.SetData(
        SAVE_METADATA_KEY,
        serializedData,
        () =>
        {
          Debug.Log("[CloudSave] meta data is uploaded");
          callback?.Invoke(Result.Success);
        },
        (ex) =>
        {
          Debug.LogError("[CloudSave] Exception while getting metadata from backend: " + ex);
          callback?.Invoke(Result.Fail_BackendException);
        });
    }

    /// <summary>
    /// Creates a meta data object from the local variables. It will contain the most up-to-date info of player's data
    /// </summary>
    /// <returns></returns>
    public static GGSaveMetaData CreateMetaData()
    {
      var metaData = new GGSaveMetaData();
      // Uses local time, not UTC.
      metaData.date = DateTime.Now;
      metaData.stars = LevelDataManager.TotalStarsEarned;
      metaData.dragonPower = LevelDataManager.GetTotalDragonPowerInAllCamps();
      metaData.appVersion = global::BrataRen.Framework.Core.App.GGApp.AppVersion;

      return metaData;
    }

    /// <summary>
    /// Returns null if the remote metadata is missing or unreadable. The local side is built from
    /// current values, not from a save file.
    /// </summary>
    public static GGCloudSaveMismatch CreateMismatchData(Dictionary<string, string> remoteData)
    {
      if (!remoteData.ContainsKey(SAVE_METADATA_KEY))
        return null;

      var metadata = GGJson.Deserialize<GGSaveMetaData>(remoteData[SAVE_METADATA_KEY]);
      if (metadata == null)
        return null;

      var mismatchData = new GGCloudSaveMismatch();
      mismatchData.localMetadata = CreateMetaData();
      mismatchData.remoteMetadata = metadata;
      mismatchData.remoteData = remoteData;

      return mismatchData;
    }
  }
}
