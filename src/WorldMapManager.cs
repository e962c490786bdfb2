using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// Runs the world map scene. Every WorldMapLocation registers itself here on Awake. Once the map
/// has loaded, the locations that are unlocked are shown (those that start visible, and those a
/// completed level opens), the others stay hidden; shown locations get their dead look from how
/// far their level is healed, and the ones just opened play their unlock effect. Tapping a
/// location opens its info panel; entering a level charges its energy first.
/// The camera's place and the most recent level are saved with the world map.
/// </summary>
public class WorldMapManager : Singleton<WorldMapManager>
{
	/// <summary>
	/// Corners of the area the camera's centre may move in.
	/// </summary>
	public Vector2 MapBoundsMin = new Vector2( -20f, -20f );
	public Vector2 MapBoundsMax = new Vector2( 20f, 20f );

	[HideInInspector]
	public List<WorldMapLocation> WorldMapLocations = new List<WorldMapLocation>();

	static SaveData_Camera s_savedCamera = null;
	static string s_savedMostRecentLevelID = string.Empty;

	#region Save

	public static void InitFromSaveData( SaveData_Map_World data )
	{
		if( data == null )
			return;

		s_savedCamera = data.m_cameraData;
		s_savedMostRecentLevelID = data.m_mostRecentLevelID ?? string.Empty;
	}

	public static SaveData_Map_World GetSaveDataObject()
	{
		SaveData_Map_World data = new SaveData_Map_World();

		if( CameraManager.Exists )
			s_savedCamera = CameraManager.Instance.GetSaveDataObject();
		data.m_cameraData = s_savedCamera ?? new SaveData_Camera();

		string mostRecent = Game.Instance.m_mostRecentLevelID;
		data.m_mostRecentLevelID = string.IsNullOrEmpty( mostRecent ) ? s_savedMostRecentLevelID : mostRecent;
		return data;
	}

	#endregion

	#region Loading

	/// <summary>
	/// Called by the game once the world map scene is up and the saved world state is read.
	/// </summary>
	public void WorldFinishedLoading()
	{
		RefreshLocationVisibility();
		PlayNewlyUnlockedEffects();
		PositionCamera();

		AndroidBackPathItem.AddWorldMap();

		if( Singleton<WorldMap_UIEventHandler>.Exists )
			Singleton<WorldMap_UIEventHandler>.Instance.WorldMapReady();

		if( Game.Instance.m_levelJustWon != string.Empty )
			Game.Instance.TryAskForNotificationPermission();

		Game.Instance.m_levelJustWon = string.Empty;
		Game.Instance.m_levelIDJustCompletedForFirstTime = string.Empty;
	}

	/// <summary>
	/// Shows each unlocked location with its current dead look and hides the locked ones.
	/// </summary>
	public void RefreshLocationVisibility()
	{
		foreach( WorldMapLocation location in LiveLocations() )
		{
			location.UnlockedOnMap = IsUnlocked( location );
			location.gameObject.SetActive( location.UnlockedOnMap );

			if( location.UnlockedOnMap )
				location.UpdateDeadState();
		}
	}

	/// <summary>
	/// A location is unlocked when it starts visible or when a location that opens it has been
	/// completed (with the debug switch, always).
	/// </summary>
	public bool IsUnlocked( WorldMapLocation location )
	{
		if( DEBUG.UnlockAllLevels )
			return true;

		if( location.StartsVisibleOnMap() )
			return true;

		foreach( WorldMapLocation parent in LiveLocations() )
			if( parent.m_unlocks.Contains( location ) && parent.ShouldShowChildrenOnMap() )
				return true;

		return false;
	}

	/// <summary>
	/// The locations the level won for the first time just opened get the unlock effect.
	/// </summary>
	void PlayNewlyUnlockedEffects()
	{
		string justCompleted = Game.Instance.m_levelIDJustCompletedForFirstTime;
		if( string.IsNullOrEmpty( justCompleted ) )
			return;

		WorldMapLocation completed = GetLocationForLevelID( justCompleted );
		if( completed == null )
			return;

		foreach( WorldMapLocation child in completed.m_unlocks )
			if( child != null && child.UnlockedOnMap )
				child.AddNewlyCompletedParticles();
	}

	/// <summary>
	/// Back from a level, the camera looks at that level's location; otherwise it returns to where
	/// it was saved, or to the first location on the map.
	/// </summary>
	void PositionCamera()
	{
		if( !CameraManager.Exists )
			return;

		CameraManager camera = CameraManager.Instance;
		if( s_savedCamera != null )
			camera.InitFromSaveData( s_savedCamera );
		else
			camera.Zoom = camera.m_defaultZoom;

		string focusLevelID = Game.Instance.m_previousScene == SceneID.Scene_Level ? Game.Instance.m_mostRecentLevelID : string.Empty;
		WorldMapLocation focus = string.IsNullOrEmpty( focusLevelID ) ? null : GetLocationForLevelID( focusLevelID );

		if( focus == null && s_savedCamera == null )
		{
			focus = GetLocationForLevelID( s_savedMostRecentLevelID );
			if( focus == null )
				foreach( WorldMapLocation location in LiveLocations() )
					if( location.UnlockedOnMap )
					{
						focus = location;
						break;
					}
		}

		if( focus != null && focus.UnlockedOnMap )
			camera.CenterAt( focus.transform.position.x, focus.transform.position.y );
	}

	#endregion

	#region Locations

	/// <summary>
	/// The location that shows the level, whether as its regular level or as its challenge.
	/// </summary>
	public WorldMapLocation GetLocationForLevelID( string levelID )
	{
		if( string.IsNullOrEmpty( levelID ) )
			return null;

		foreach( WorldMapLocation location in LiveLocations() )
			if( location.m_levelID == levelID || location.m_challengeLevelID == levelID )
				return location;

		return null;
	}

	/// <summary>
	/// A tap on a location opens its info panel; a second tap on the same location closes it.
	/// Locked locations ignore taps.
	/// </summary>
	public void LevelClicked( string levelID )
	{
		WorldMapLocation location = GetLocationForLevelID( levelID );
		if( location == null || !location.UnlockedOnMap )
			return;

		Component_NGUI_LevelInfoPanel panel = Singleton<WorldMap_UIEventHandler>.Instance.LevelInfoPanel;
		if( panel.IsShowingFor( levelID ) )
		{
			panel.Transitioner.Hide();
			return;
		}

		GGAnalyticsHelper.SendUIEvent( "World", "LevelTapped" );
		panel.ShowForLevel( levelID );
	}

	public void ToggleDebugUnlockAllLevels()
	{
		DEBUG.UnlockAllLevels = !DEBUG.UnlockAllLevels;
		RefreshLocationVisibility();
	}

	/// <summary>
	/// Locations whose objects have been destroyed drop out of the list.
	/// </summary>
	List<WorldMapLocation> LiveLocations()
	{
		WorldMapLocations.RemoveAll( delegate( WorldMapLocation l ) { return l == null; } );
		return WorldMapLocations;
	}

	#endregion

	#region Entering levels

	/// <summary>
	/// The energy entering the level costs: its cost, plus one for every time the player left it
	/// unfinished when continuing a saved game, no more than the energy cap.
	/// </summary>
	public static int GetEnergyCostToEnter( string levelID )
	{
		LevelData data = LevelDataManager.LevelData[levelID];
		if( data.EnergyCost <= 0 )
			return 0;

		int cost = data.EnergyCost;
		if( Level.LevelSaveFileExists( levelID ) )
			cost += data.TimesExitedWithoutEnd;

		int cap = Currencies.CurrencyCaps[CurrencyID.Energy];
		return ( cost > cap ) ? cap : cost;
	}

	/// <summary>
	/// Enters the level if the player has the energy for it, charging that energy. Without enough,
	/// the not-enough-energy offer shows and nothing else happens.
	/// </summary>
	/// <param name="addWorldMapToBackPath">Whether back should lead from the level to the map.</param>
	/// <param name="transitionerToHide">A panel to close as the level loads.</param>
	/// <param name="location">The location entered from, whose in-progress label goes.</param>
	/// <returns>Whether the level is being entered.</returns>
	public static bool TryEnterLevelAndChargeProperEnergyCost( string levelID, bool addWorldMapToBackPath = false, Component_NGUI_UITransition transitionerToHide = null, WorldMapLocation location = null )
	{
		if( string.IsNullOrEmpty( levelID ) || !LevelDataManager.LevelData.ContainsKey( levelID ) )
		{
			GuiManager.ErrorMessage( "Trying to enter a level that has no data: " + levelID );
			return false;
		}

		if( Game.IsChangingScenes )
			return false;

		int cost = GetEnergyCostToEnter( levelID );
		if( cost > 0 )
		{
			if( !Currencies.CanAfford( CurrencyID.Energy, cost ) )
			{
				Currencies.ShowNotEnoughEnergyDialog( cost );
				return false;
			}

			Currencies.Charge( CurrencyID.Energy, cost );
		}

		if( transitionerToHide != null )
			transitionerToHide.Hide();

		if( location != null )
			location.HideInProgressText();

		if( addWorldMapToBackPath && Game.InWorld )
			AndroidBackPathItem.AddWorldMap();

		GGAnalyticsHelper.SendUIEvent( "World", "EnterLevel" );
		Game.Instance.LoadLevel( levelID );
		return true;
	}

	/// <summary>
	/// The camp the player last played, or, before any, the first camp on the map.
	/// </summary>
	public bool TryEnterCamp()
	{
		if( Game.Instance.IsCampUnlocked() )
		{
			AndroidBackPathItem.AddWorldMap();
			Game.Instance.Request_LoadHome();
			return true;
		}

		foreach( WorldMapLocation location in LiveLocations() )
			if( location.UnlockedOnMap && location.ActiveLevelData.IsAHomeArea )
				return TryEnterLevelAndChargeProperEnergyCost( location.ActiveLevelID, true, null, location );

		return false;
	}

	#endregion
}
