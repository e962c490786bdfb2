using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// One fogged region of a camp (all the fog of one fog group) and the label floating over it that
/// shows its goal's progress. The region clears when its goal completes (premium land waits for its
/// purchase instead), or when something unlocks it directly. Only a region that borders clear land
/// shows its label. Tapping the label opens the region's info panel.
/// </summary>
public class Component_FogArea : MonoBehaviour
{
	public FogGroupID m_fogGroup = FogGroupID.NONE;
	/// <summary>
	/// The goal that clears this fog; cloud dungeon regions may have none.
	/// </summary>
	public Goal m_fogGoal;

	Level m_level;
	DrawnObject m_owner;
	Localization_TextObjectToggler m_label;
	List<DrawnObject> m_fogObjects = new List<DrawnObject>();
	List<IntCoordinate2D> m_fogCells = new List<IntCoordinate2D>();
	List<Component_FogArea> m_neighbors = new List<Component_FogArea>();
	bool m_unfogged;

	public bool Unfogged { get { return m_unfogged; } }

	#region Setup

	/// <summary>
	/// Takes the region's group and finds its goal in the level. A group other than a cloud dungeon
	/// one must have a goal, or the region is refused.
	/// </summary>
	public bool Init( FogGroupID fogGroup, Level level )
	{
		m_fogGroup = fogGroup;
		m_level = level;
		m_owner = GetComponent<DrawnObject>();
		m_label = GetComponentInChildren<Localization_TextObjectToggler>( true );

		if( level.FogGoals.ContainsKey( fogGroup ) )
			m_fogGoal = level.FogGoals[fogGroup];
		else if( !CloudDungeon.IsCloudDungeonFogId( fogGroup ) )
		{
			GuiManager.ErrorMessage( "Fog group " + fogGroup + " in level " + level.ID + " has no fog goal, so its fog area can't be made." );
			return false;
		}

		return true;
	}

	public void Add( DrawnObject fog )
	{
		m_fogObjects.Add( fog );

		Vector2 grid = Board.MapWorldToGrid( fog.Position2D );
		m_fogCells.Add( new IntCoordinate2D( Mathf.FloorToInt( grid.x ), Mathf.FloorToInt( grid.y ) ) );
	}

	/// <summary>
	/// Puts the label over the middle of the region and fills in its text.
	/// </summary>
	public void LockInFinalPosition()
	{
		if( m_fogObjects.Count > 0 && m_owner != null )
		{
			Vector2 sum = Vector2.zero;
			foreach( DrawnObject fog in m_fogObjects )
				sum += fog.Position2D;
			Vector2 middle = sum / m_fogObjects.Count;
			m_owner.SetRootPosition( middle.x, middle.y );
		}

		UpdateCountText();
	}

	public void FindNeighborFogAreas()
	{
		m_neighbors.Clear();
		FogMap fogMap = Singleton<Board>.Instance.m_fogMap;

		foreach( IntCoordinate2D c in m_fogCells )
		{
			AddNeighbor( fogMap.GetFogAreaAt( c.X + 1, c.Y ) );
			AddNeighbor( fogMap.GetFogAreaAt( c.X - 1, c.Y ) );
			AddNeighbor( fogMap.GetFogAreaAt( c.X, c.Y + 1 ) );
			AddNeighbor( fogMap.GetFogAreaAt( c.X, c.Y - 1 ) );
		}
	}

	void AddNeighbor( Component_FogArea area )
	{
		if( area != null && area != this && !m_neighbors.Contains( area ) )
			m_neighbors.Add( area );
	}

	#endregion

	#region State

	/// <summary>
	/// The label shows only while the region touches land that is already clear.
	/// </summary>
	public void SetVisibilityBasedOnNeighbors()
	{
		if( m_unfogged || m_label == null )
			return;

		m_label.gameObject.SetActive( BordersClearLand() );
	}

	bool BordersClearLand()
	{
		Board board = Singleton<Board>.Instance;
		foreach( IntCoordinate2D c in m_fogCells )
		{
			if( IsClearLand( board, c.X + 1, c.Y ) || IsClearLand( board, c.X - 1, c.Y ) ||
			    IsClearLand( board, c.X, c.Y + 1 ) || IsClearLand( board, c.X, c.Y - 1 ) )
				return true;
		}
		return false;
	}

	static bool IsClearLand( Board board, int x, int y )
	{
		if( x < 0 || y < 0 || x >= board.m_widthInCells || y >= board.m_heightInCells )
			return false;

		return board.m_fogMap.IsClearAt( x, y ) && board.GetCell( x, y, false, false ) != null;
	}

	public void UpdateCountText()
	{
		if( m_label == null || m_fogGoal == null )
			return;

		m_label.SetText( m_fogGoal.CountLabelText );
	}

	/// <summary>
	/// The goal is met. Premium land stays fogged until bought; any other region clears.
	/// </summary>
	public void GoalComplete()
	{
		UpdateCountText();

		if( m_fogGoal != null && ( m_fogGoal.GoalType == GoalTypeID.PremiumLand || m_fogGoal.GoalType == GoalTypeID.PremiumLand2 ) )
			return;

		Unfog();
	}

	public void Tapped()
	{
		if( m_unfogged )
			return;

		if( m_label != null )
			Tween.PunchScale( m_label.gameObject, "FogAreaTapped", 0.5f );

		if( m_fogGoal != null && m_fogGoal.GoalType == GoalTypeID.PremiumLand )
			Singleton<InLevel_UIEventHandler>.Instance.TryShowPremiumLandFogGoalInfoPanel( m_fogGoal.Complete, "premium_land" );
		else if( m_fogGoal != null && m_fogGoal.GoalType == GoalTypeID.PremiumLand2 )
			Singleton<InLevel_UIEventHandler>.Instance.TryShowPremiumLandFogGoalInfoPanel( m_fogGoal.Complete, "premium_land_2" );
		else if( m_fogGoal != null )
			Singleton<InLevel_UIEventHandler>.Instance.TryShowFogGoalInfoPanel( this );
	}

	/// <summary>
	/// Clears the region: its cells lose their fog and load their land and objects, the fog and the
	/// label go, and the neighbouring regions recheck whether they now touch clear land.
	/// </summary>
	public void Unfog()
	{
		if( m_unfogged )
			return;
		m_unfogged = true;

		Board board = Singleton<Board>.Instance;

		// All cells are cleared before any loads, so an object spanning several of them finds them
		// all clear.
		foreach( IntCoordinate2D c in m_fogCells )
			board.m_fogMap.Set( c.X, c.Y, FogGroupID.NONE );

		foreach( IntCoordinate2D c in m_fogCells )
			if( board.m_mapData.Ground[c.X][c.Y] != null && board.GetCell( c.X, c.Y, false, false ) == null )
				board.LoadCellDuringGameplay_Unfogged( c.X, c.Y );

		foreach( DrawnObject fog in m_fogObjects )
			if( fog != null )
				fog.DestroyDrawnObject( DeathReasonID.PurposeFulfilled );
		m_fogObjects.Clear();

		if( m_level != null )
			Track.Unfog( m_level.Data, m_fogGroup.ToString() );

		if( Singleton<InLevel_UIEventHandler>.Exists )
			Singleton<InLevel_UIEventHandler>.Instance.FogGoalInfoPanelClicked();

		foreach( Component_FogArea neighbor in m_neighbors )
			if( neighbor != null )
				neighbor.SetVisibilityBasedOnNeighbors();

		if( m_owner != null )
			m_owner.DestroyDrawnObject( DeathReasonID.PurposeFulfilled );
		else
			Destroy( gameObject );
	}

	/// <summary>
	/// Debug: meets the goal and clears the region at once.
	/// </summary>
	public void DEBUG_UnfogInstantly()
	{
		if( m_fogGoal != null && !m_fogGoal.Complete )
			m_fogGoal.ForceComplete();

		Unfog();
	}

	#endregion
}
