using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
  /// <summary>
  /// This class contains all the information about the current mismatch when local game state and remote game state is different.
  /// </summary>
  public class GGCloudSaveMismatch
  {
    /// <summary>
    /// The local metada object
    /// </summary>
    public GGSaveMetaData localMetadata;

    /// <summary>
    /// The remote metada object
    /// </summary>
    public GGSaveMetaData remoteMetadata;

    /// <summary>
    /// The key-value pairs that are sent from backend and contain all the save data from the 
    /// last time player played on this device.
    /// </summary>
    public Dictionary<string, string> remoteData;

    /// <summary>
    /// The choices for resolving a difference between the local and remote save.
    /// </summary>
    public enum Action
    {
      LoadFromRemote,
      OverrideRemoteWithLocal,
      KeepLocalAndDisconnect,
    }
  }
}
