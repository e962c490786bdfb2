using System;
using UnityEngine;

namespace BrataRen.MergeDragons
{
  /// <summary>
  /// A class that is used to deserialize and serialize objects stored in PlayerPrefs/Persistence StorageManager.
  /// </summary>
  public static class GGPersistance
  {
    public static void Delete(string key)
    {
      PlayerPrefs.DeleteKey(key);
    }

    public static bool Has(string key)
    {
      return PlayerPrefs.HasKey(key);
    }

    public static T GetObject<T>(string key)
    {
      try
      {
        // A missing key gives null, and deserializing that is caught, giving default(T).
        var s = PlayerPrefs.GetString(key, null);
        return GGJson.Deserialize<T>(s);
      }
      catch (Exception e)
      {
        Debug.LogException(e);
        return default(T);
      }
    }


    public static void SetObject(string key, object obj)
    {
      // A failed serialize returns null and is written as it is.
      var s = GGJson.Serialize(obj);
      PlayerPrefs.SetString(key, s);
      PlayerPrefs.Save();
    }
  }
}
