using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using BrataRen.MergeDragons;

/// <summary>
/// Death on a cell of land, on a board object standing on dead land, or on a world-map marker of an
/// unhealed level. It washes out the sprites under its visual root with the material of its dead
/// level. Dead land carries healing points: life particles wear them down, a level at a time, and a
/// match on the land or the level's end heals it at once. When a cell revives it goes back among
/// the board's living cells, the object on it revives with it, neighbours hear of it and the goals
/// count it.
/// </summary>
public class Component_FilledWithDeath : MonoBehaviour
{
	/// <summary>
	/// Every dead level the tilesets define, from the lightest to the heaviest.
	/// </summary>
	public static List<DeadLevel> LowToHighDeadLevels = new List<DeadLevel>();

	const string k_meterPrefabName = "NGUI_InWorld_ProgressMeter_HP_Normal";
	const float k_meterSeconds = 3f;
	static GameObject s_meterPrefab;

	DeadLevel m_deadLevel;
	GameObject m_visualRoot;
	bool m_isCell;
	bool m_revived;
	int m_originalDeadLevel;

	public int m_HP_Target;
	public int m_maxHP;
	public int m_revivalPoints;
	/// <summary>
	/// Multiplies the points given when the land is healed by hits.
	/// </summary>
	public float m_revivalPointsMultiplier = 1f;

	Dictionary<SpriteRenderer, Material> m_aliveMaterials = new Dictionary<SpriteRenderer, Material>();
	Component_ProgressMeter m_meter;
	float m_meterSecondsLeft;
	float? m_pendingInstantHeal;

	#region Dead levels

	/// <summary>
	/// Registers a dead level read from a tileset row. The first row for a level defines it.
	/// </summary>
	public static void AddDeadLevel( int level, int hpPerHit, float saturation, float brightnessAdd, int revivalScore )
	{
		foreach( DeadLevel existing in LowToHighDeadLevels )
			if( existing.Level == level )
				return;

		LowToHighDeadLevels.Add( new DeadLevel( level, hpPerHit, saturation, brightnessAdd, revivalScore ) );
		LowToHighDeadLevels.Sort( delegate( DeadLevel a, DeadLevel b ) { return a.Level.CompareTo( b.Level ); } );
	}

	/// <summary>
	/// The defined dead level nearest the one asked for. Without any defined, a plain one is made.
	/// </summary>
	static DeadLevel FindDeadLevel( int level )
	{
		if( LowToHighDeadLevels.Count == 0 )
			return new DeadLevel( level, 1, 0.3f, -0.2f, 0 );

		DeadLevel best = LowToHighDeadLevels[0];
		foreach( DeadLevel each in LowToHighDeadLevels )
		{
			if( each.Level == level )
				return each;
			if( Mathf.Abs( each.Level - level ) < Mathf.Abs( best.Level - level ) )
				best = each;
		}
		return best;
	}

	static DeadLevel FindNextLowerDeadLevel( DeadLevel current )
	{
		DeadLevel lower = null;
		foreach( DeadLevel each in LowToHighDeadLevels )
			if( each.Level < current.Level && each.Level > 0 )
				lower = each;
		return lower;
	}

	#endregion

	#region Properties

	public DeadLevel DeadLevel { get { return m_deadLevel; } }

	/// <summary>
	/// Whether life particles still have healing to do here (hits already counted).
	/// </summary>
	public bool NeedsMoreHealing { get { return !m_revived && !IsImmune() && m_HP_Target > 0; } }

	/// <summary>
	/// Land whose dead level takes no healing hits.
	/// </summary>
	public bool IsImmune()
	{
		return m_deadLevel != null && m_deadLevel.HP <= 0;
	}

	#endregion

	#region Setup

	/// <summary>
	/// Keeps the meter prefab at hand, so showing a meter later needs no lookup.
	/// </summary>
	public void CacheProgressBar()
	{
		if( s_meterPrefab == null )
			s_meterPrefab = PrefabDB.GetPrefab( k_meterPrefabName );
	}

	/// <summary>
	/// Makes the thing dead at the given level, washing out the sprites under visualRoot. A cell
	/// registers this as its death component.
	/// </summary>
	public void InitDeadLevel( int level, GameObject visualRoot, bool isCell )
	{
		m_visualRoot = visualRoot != null ? visualRoot : gameObject;
		m_isCell = isCell;
		m_revived = false;
		if( m_originalDeadLevel == 0 )
			m_originalDeadLevel = level;

		SetDeadLevel( FindDeadLevel( level ) );

		if( m_isCell )
		{
			Cell cell = GetComponent<Cell>();
			if( cell != null )
				cell.DeathComponent = this;
		}
	}

	public void SetOriginalDeadLevelValue( int originalDeadLevel )
	{
		m_originalDeadLevel = originalDeadLevel;
	}

	void SetDeadLevel( DeadLevel deadLevel )
	{
		m_deadLevel = deadLevel;
		m_maxHP = Mathf.Max( deadLevel.HP, 0 );
		m_HP_Target = m_maxHP;
		m_revivalPoints = deadLevel.RevivalScore;
		ApplyDeadVisuals();
	}

	public SaveData_DeathComponent GetSaveDataObject()
	{
		SaveData_DeathComponent data = new SaveData_DeathComponent();
		data.m_deadLevel = m_deadLevel != null ? m_deadLevel.Level : 0;
		data.m_HP_Target = m_HP_Target;
		data.m_maxHP = m_maxHP;
		data.m_revivalPoints = m_revivalPoints;
		data.m_revivalPointsMultiplier = m_revivalPointsMultiplier;
		return data;
	}

	/// <summary>
	/// Brings back saved death: its level, the healing still to do and its points.
	/// </summary>
	public void InitFromSaveData( SaveData_DeathComponent data, GameObject visualRoot, bool isCell )
	{
		InitDeadLevel( data.m_deadLevel, visualRoot, isCell );
		m_maxHP = data.m_maxHP;
		m_HP_Target = data.m_HP_Target;
		m_revivalPoints = data.m_revivalPoints;
		m_revivalPointsMultiplier = data.m_revivalPointsMultiplier;
	}

	#endregion

	#region Healing

	/// <summary>
	/// A life particle's strength wears down the healing still needed. Used up, the land drops a
	/// dead level, and below the lowest it revives.
	/// </summary>
	public void HitByLifeParticle( float strength, int itemLevel )
	{
		if( m_revived || IsImmune() )
			return;

		m_HP_Target -= Mathf.Max( 1, Mathf.RoundToInt( strength ) );
		ShowMeter();

		if( m_HP_Target > 0 )
			return;

		DeadLevel lower = FindNextLowerDeadLevel( m_deadLevel );
		if( lower != null )
		{
			SetDeadLevel( lower );
			return;
		}

		if( m_isCell )
			LevelUtils.Stats.noOfTilesHealedByHearts++;
		Revive( m_revivalPointsMultiplier );
	}

	/// <summary>
	/// A match that pulls an object off this land heals it at once, paying the revival points
	/// times the globals' pull-off multiplier.
	/// </summary>
	public void HealFromMatch( DrawnObject matchInput )
	{
		if( m_revived )
			return;

		if( matchInput != null )
			GoalManager.MatchOnDeadLand( matchInput );
		if( m_isCell )
			LevelUtils.Stats.noOfTilesHealedByMerge++;
		Revive( Cell.k_pointMultiplierForHealingDeadTileByPullingObjectFromIt );
	}

	/// <summary>
	/// Heals completely on this component's next update, paying the revival points times the
	/// multiplier: callers heal while walking the board's dead cells (the console's HealAllLand and
	/// HealTiles), which the revival changes.
	/// </summary>
	public void InstantHeal( float pointsMultiplier )
	{
		if( m_revived )
			return;

		m_pendingInstantHeal = pointsMultiplier;
	}

	void Revive( float pointsMultiplier )
	{
		m_revived = true;
		m_HP_Target = 0;

		int points = Mathf.RoundToInt( m_revivalPoints * pointsMultiplier );
		if( points > 0 && Game.Instance.CurrentLevel != null )
		{
			Game.Instance.CurrentLevel.UpdatePointsCount( points );
			FloatingText.CreateDeathHealedPointsText( points, Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs[0], transform.position );
		}

		RestoreAliveVisuals();
		HideMeter();

		if( m_isCell )
			ReviveCell();

		enabled = false;
		Destroy( this );
	}

	void ReviveCell()
	{
		Cell cell = GetComponent<Cell>();
		if( cell == null || !Singleton<Board>.Exists )
			return;

		Board board = Singleton<Board>.Instance;
		cell.DeathComponent = null;

		if( cell.Occupant != null )
			cell.Occupant.TryRemoveDeathComponents();

		foreach( Cell neighbor in board.GetCellRing( cell, 1 ) )
			if( neighbor != null && neighbor.Occupant != null )
				neighbor.Occupant.NeighborCellJustRevived( cell );
	}

	/// <summary>
	/// A revived cell leaves the board's dead cells for its living ones as this component goes, at
	/// the end of the frame it was healed in, so code walking Board.DeadCells may heal as it goes.
	/// </summary>
	void OnDestroy()
	{
		if( !m_revived || !m_isCell || Game.IsChangingScenes || Game.IsShuttingDown || !Singleton<Board>.Exists )
			return;
		Cell cell = GetComponent<Cell>();
		if( cell == null )
			return;

		Board board = Singleton<Board>.Instance;
		// The dying-land effect is keyed by the living count, so it is removed before that changes.
		board.TryRemoveLevelDyingVFX();
		board.DeadCells.Remove( cell );
		if( board.OutterRingDeadCells != null )
			board.OutterRingDeadCells.Remove( cell );
		if( !board.LivingCells.Contains( cell ) )
			board.LivingCells.Add( cell );
		if( !cell.Occupied && !board.EmptyLivingCells.Contains( cell ) )
			board.EmptyLivingCells.Add( cell );

		// The land the level heals at its end (InstantHeal) counts for no goal, as for AllLandHealed.
		if( Game.Instance.CurrentLevel.State == LevelStateID.Playing )
			GoalManager.HealLandCell();

		if( board.DeadCells.Count == 0 )
		{
			LevelUtils.Stats.allTilesHealed = true;
			GoalManager.AllLandHealed();

			if( Game.InLevelOrHome && Game.Instance.CurrentLevel.State == LevelStateID.Playing )
			{
				Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_AllLandHealed, 1f );
				Singleton<InLevel_UIEventHandler>.Instance.ShowBanner( ScriptLocalization.Script.Banner_AllLandHealed );
			}
		}
	}

	/// <summary>
	/// Takes the death off, putting back the look the sprites had alive.
	/// </summary>
	public void RemoveAllDeathComponents()
	{
		m_revived = true;
		RestoreAliveVisuals();
		HideMeter();
		enabled = false;
		Destroy( this );
	}

	#endregion

	#region Visuals

	void ApplyDeadVisuals()
	{
		if( m_visualRoot == null )
			return;

		foreach( SpriteRenderer sprite in m_visualRoot.GetComponentsInChildren<SpriteRenderer>( true ) )
		{
			if( !m_aliveMaterials.ContainsKey( sprite ) )
				m_aliveMaterials.Add( sprite, sprite.sharedMaterial );

			sprite.sharedMaterial = DeadLevel.GetSharedMaterialForSpriteAtDeadLevel( sprite, m_deadLevel );
		}
	}

	void RestoreAliveVisuals()
	{
		foreach( KeyValuePair<SpriteRenderer, Material> pair in m_aliveMaterials )
			if( pair.Key != null )
				pair.Key.sharedMaterial = pair.Value;

		m_aliveMaterials.Clear();
	}

	/// <summary>
	/// The player touched dead land: show for a moment how far its healing has come.
	/// </summary>
	public void TryShowMeterFromPlayerTouch()
	{
		if( m_revived || !m_isCell )
			return;

		ShowMeter();
	}

	void ShowMeter()
	{
		if( !m_isCell || !Singleton<Board>.Exists )
			return;

		m_meterSecondsLeft = k_meterSeconds;
		if( m_meter != null )
			return;

		CacheProgressBar();
		if( s_meterPrefab == null )
			return;

		m_meter = gameObject.AddComponent<Component_ProgressMeter>();
		m_meter.Init( gameObject, (GameObject)Object.Instantiate( s_meterPrefab ), 0f, UpdateMeter, true );
	}

	void UpdateMeter( UISlider slider, UILabel label )
	{
		float healed = ( m_maxHP > 0 ) ? 1f - Mathf.Clamp01( (float)m_HP_Target / (float)m_maxHP ) : 0f;
		if( slider != null )
			slider.value = healed;
		if( label != null )
			label.text = ScriptLocalization.Script.HealingLandLabel + " " + Mathf.RoundToInt( healed * 100f ) + "%";
	}

	void HideMeter()
	{
		if( m_meter != null )
			m_meter.DetachProgressBar();
		m_meter = null;
	}

	void Update()
	{
		if( m_pendingInstantHeal.HasValue && !m_revived )
		{
			Revive( m_pendingInstantHeal.Value );
			return;
		}

		if( m_meter == null )
			return;

		m_meterSecondsLeft -= Time.deltaTime;
		if( m_meterSecondsLeft <= 0f )
			HideMeter();
	}

	#endregion
}
