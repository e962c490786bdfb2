/*
 * Wraps Newtonsoft.Json so that failures are logged instead of thrown.
 */
using System;
using UnityEngine;

namespace BrataRen.MergeDragons
{
  /// <summary>
  /// Will be used to serialize and deserialize JSON objects
  /// </summary>
  public class GGJson
  {
    public static string Serialize(object i_object)
    {
      try
      {
        var serialized = Newtonsoft.Json.JsonConvert.SerializeObject(i_object);
        return serialized;
      }
      catch (Exception e)
      {
        Debug.LogError("Exception while serializing data: " + e);
        // Callers detect failure by a null result, as UploadSaveData and UploadMetaData do.
        return null;
      }
    }

    public static T Deserialize<T>(string i_jsonString)
    {
      try
      {
        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(i_jsonString);
        return obj;
      }
      catch (Exception e)
      {
        Debug.LogError("Exception while deserialing data: " + e);
        // On failure this returns default(T), which is null for reference types and zero or false
        // for value types.
        return default(T);
      }
    }
  }
}
