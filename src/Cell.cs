using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tile of land on the board, on the ground tile prefab the map places. It knows its place
/// in the grid and its four neighbours, the object standing on it (and a second object
/// overlapping it while a merge gathers), whether the land is dead (its death component), and,
/// for a cloud dungeon keyhole, the key that unlocks it. Taking or leaving the cell keeps the
/// board's empty-cell lists up to date.
/// </summary>
public class Cell : MonoBehaviour
{
	/// <summary>
	/// Set from the globals sheet ("Dead Tile Revival Points Multiplier On Pull Object Off").
	/// </summary>
	public static float k_pointMultiplierForHealingDeadTileByPullingObjectFromIt = 1f;

	private const string k_pendingKeyholeParticlesKeyPrefix = "KeyholePending_";
	private const float k_secondsToShowDeadeningMeter = 3f;

	// Set in the prefab: cells of a score puzzle's sticky area pin what is put on them.
	public bool IsSticky;

	// Set in the prefab, each optional: edge walls show on sides with no neighbouring cell,
	// tufts on sides that have one.
	public GameObject m_wallLeft;
	public GameObject m_wallRight;
	public GameObject m_wallUp;
	public GameObject m_wallDown;
	public GameObject m_tuftLeft;
	public GameObject m_tuftRight;
	public GameObject m_tuftUp;
	public GameObject m_tuftDown;

	// Links to the neighbouring cells, null at the board's edges and holes.
	public Cell m_left;
	public Cell m_right;
	public Cell m_up;
	public Cell m_down;

	public bool IsOutterRingCell;

	/// <summary>
	/// Set by the death component while the land is dead.
	/// </summary>
	public Component_FilledWithDeath DeathComponent;

	// Cloud dungeon keyhole
	public bool IsKeyhole;
	public bool IsUnlocked;
	public FogGroupID KeyedFogGroupId = FogGroupID.NONE;
	public MatchObjectDefinition KeyObjectDefinition;
	public Component_KeyObject KeyObjectSilhoutte;

	private Board m_board;
	private int m_xIndex;
	private int m_yIndex;
	private Renderer m_renderer;

	private DrawnObject m_occupant;
	private DrawnObject m_overlapOccupant;
	private List<DrawnObject> m_offGridMatchObjects = new List<DrawnObject>();

	private GameObject m_redHighlight;
	private bool m_pendingKeyholeParticlesShown;

	private float m_deadeningProgress;
	private Component_ProgressMeter m_deadeningMeter;
	private float m_deadeningMeterSecondsLeft;

	#region initialization

	/// <summary>
	/// Called by the board right after the cell's prefab is created: the cell takes its grid place
	/// and moves to the centre of that place, keeping the prefab's depth.
	/// </summary>
	public void Initialize(Board board, int xIndex, int yIndex)
	{
		m_board = board;
		m_xIndex = xIndex;
		m_yIndex = yIndex;
		m_renderer = GetComponentInChildren<Renderer>();

		Vector2 center = Center;
		transform.position = new Vector3(center.x, center.y, transform.position.z);
		gameObject.name = "Cell (" + xIndex + ", " + yIndex + ")";
	}

	/// <summary>
	/// Runs once the neighbour links are set (and again when they change): walls on open sides,
	/// tufts towards neighbours.
	/// </summary>
	public void InitWallsAndTufts()
	{
		SetSide(m_wallLeft, m_tuftLeft, m_left);
		SetSide(m_wallRight, m_tuftRight, m_right);
		SetSide(m_wallUp, m_tuftUp, m_up);
		SetSide(m_wallDown, m_tuftDown, m_down);
	}

	private static void SetSide(GameObject wall, GameObject tuft, Cell neighbor)
	{
		bool open = neighbor == null;
		if (wall != null) wall.SetActive(open);
		if (tuft != null) tuft.SetActive(!open);
	}

	#endregion

	#region place

	public int XIndex { get { return m_xIndex; } }
	public int YIndex { get { return m_yIndex; } }

	/// <summary>
	/// The world position of the middle of the tile.
	/// </summary>
	public Vector2 Center { get { return Board.MapGridToWorld(m_xIndex + 0.5f, m_yIndex + 0.5f); } }
	public float X { get { return Center.x; } }
	public float Y { get { return Center.y; } }

	public Renderer Renderer
	{
		get
		{
			if (m_renderer == null)
				m_renderer = GetComponentInChildren<Renderer>();
			return m_renderer;
		}
	}

	/// <summary>
	/// Whether a world point lies on this tile.
	/// </summary>
	public bool ContainsPoint(Vector3 worldPoint)
	{
		Vector2 grid = Board.MapWorldToGrid(new Vector2(worldPoint.x, worldPoint.y));
		return Mathf.FloorToInt(grid.x) == m_xIndex && Mathf.FloorToInt(grid.y) == m_yIndex;
	}

	public bool HasAnyEmptyAdjacentLivingCells()
	{
		return IsEmptyAndAlive(m_left) || IsEmptyAndAlive(m_right) || IsEmptyAndAlive(m_up) || IsEmptyAndAlive(m_down);
	}

	private static bool IsEmptyAndAlive(Cell cell)
	{
		return cell != null && cell.EmptyAndAlive;
	}

	#endregion

	#region occupants

	public DrawnObject Occupant { get { return m_occupant; } }
	public DrawnObject OverlapOccupant { get { return m_overlapOccupant; } }
	public bool Occupied { get { return m_occupant != null; } }
	public bool Dead { get { return DeathComponent != null; } }
	public bool EmptyAndAlive { get { return !Occupied && !Dead; } }

	/// <summary>
	/// A keyhole whose cloud dungeon is still locked: only its key may go there.
	/// </summary>
	public bool IsLockedKeyhole { get { return IsKeyhole && !IsUnlocked; } }

	/// <summary>
	/// Whether the object may stand here: a locked keyhole takes nothing but its own key.
	/// </summary>
	public bool Accepts(DrawnObject obj)
	{
		if (!IsLockedKeyhole || KeyObjectDefinition == null)
			return true;
		return BrataRen.MergeDragons.CloudDungeon.FitsKeyhole(obj, this);
	}

	public void SetOccupant(DrawnObject obj)
	{
		bool wasOccupied = Occupied;
		m_occupant = obj;
		UpdateEmptyLists(wasOccupied);
		TryShowPendingKeyholeParticles(obj);
	}

	public void SetOverlapOccupant(DrawnObject obj)
	{
		if (m_occupant == null)
		{
			SetOccupant(obj);
			return;
		}
		m_overlapOccupant = obj;
	}

	/// <summary>
	/// Takes the object out of this cell. When the main occupant leaves, an overlapping object
	/// left behind becomes the occupant.
	/// </summary>
	public void Vacate(DrawnObject obj)
	{
		if (obj == null)
			return;
		bool wasOccupied = Occupied;
		if (m_overlapOccupant == obj)
			m_overlapOccupant = null;
		if (m_occupant == obj)
		{
			m_occupant = m_overlapOccupant;
			m_overlapOccupant = null;
			if (m_occupant == null)
				TryRemovePendingKeyholeParticles();
		}
		UpdateEmptyLists(wasOccupied);
	}

	private void UpdateEmptyLists(bool wasOccupied)
	{
		Board board = m_board != null ? m_board : Singleton<Board>.Instance;
		if (wasOccupied == Occupied)
			return;

		if (Occupied)
		{
			board.EmptyCells.Remove(this);
			board.EmptyLivingCells.Remove(this);
		}
		else
		{
			if (!board.EmptyCells.Contains(this))
				board.EmptyCells.Add(this);
			if (!Dead && !board.EmptyLivingCells.Contains(this))
				board.EmptyLivingCells.Add(this);
		}
	}

	#endregion

	#region off-grid matching

	/// <summary>
	/// Off-grid objects of one kind are sorted into the cells under them before a search.
	/// </summary>
	public void ClearOffGridMatchObjects()
	{
		m_offGridMatchObjects.Clear();
	}

	public void AddOffGridMatchObject(DrawnObject obj)
	{
		if (!m_offGridMatchObjects.Contains(obj))
			m_offGridMatchObjects.Add(obj);
	}

	/// <summary>
	/// Claims, for the requester, every off-grid object of the same kind as matchTarget that lies
	/// in this cell or in a cell next to one holding a claimed object. Objects that moved since
	/// they were sorted into a cell are skipped.
	/// </summary>
	public void FindAvailableMatchesFor_OffGrid(DrawnObject matchTarget, ref List<DrawnObject> matchPartners, DrawnObject requester)
	{
		HashSet<Cell> visited = new HashSet<Cell>();
		Queue<Cell> toVisit = new Queue<Cell>();
		visited.Add(this);
		toVisit.Enqueue(this);

		while (toVisit.Count > 0)
		{
			Cell cell = toVisit.Dequeue();
			bool foundHere = cell == this;
			foreach (DrawnObject obj in cell.m_offGridMatchObjects.ToArray())
			{
				if (obj == null || obj.Definition != matchTarget.Definition || obj.Dead)
					continue;
				if (Singleton<Board>.Instance.GetCell(obj.X, obj.Y) != cell)
					continue;
				if (matchPartners != null && matchPartners.Contains(obj))
				{
					foundHere = true;
					continue;
				}
				if (!obj.TryClaimForMatch(requester))
					continue;
				if (matchPartners == null)
					matchPartners = new List<DrawnObject>();
				matchPartners.Add(obj);
				foundHere = true;
			}

			if (!foundHere)
				continue;
			foreach (Cell neighbor in new Cell[] { cell.m_left, cell.m_right, cell.m_up, cell.m_down })
			{
				if (neighbor != null && !visited.Contains(neighbor))
				{
					visited.Add(neighbor);
					toVisit.Enqueue(neighbor);
				}
			}
		}
	}

	#endregion

	#region highlights and keyhole feedback

	/// <summary>
	/// Marks the cell red as blocking a drop; stays until UnhighlightRed.
	/// </summary>
	public void HighlightRed()
	{
		if (m_redHighlight != null)
			return;
		Vector2 center = Center;
		m_redHighlight = Globals.CreateFromPrefabAt(PrefabDB.kPrefabName_HighlightRed_Iso, new Vector3(center.x, center.y, transform.position.z - 0.1f));
	}

	public void UnhighlightRed()
	{
		if (m_redHighlight != null)
			Destroy(m_redHighlight);
		m_redHighlight = null;
	}

	private string PendingKeyholeParticlesKey { get { return k_pendingKeyholeParticlesKeyPrefix + m_xIndex + "_" + m_yIndex; } }

	/// <summary>
	/// The key set into its locked keyhole waits to be let go: the keyhole glows until the
	/// dungeon opens or the key leaves.
	/// </summary>
	private void TryShowPendingKeyholeParticles(DrawnObject obj)
	{
		if (m_pendingKeyholeParticlesShown || obj == null || !IsLockedKeyhole || KeyObjectDefinition == null)
			return;
		if (!BrataRen.MergeDragons.CloudDungeon.FitsKeyhole(obj, this))
			return;

		Vector2 center = Center;
		ParticleManager.AddLoopedParticlesAt(PrefabDB.kPrefabName_Particles_KeyholePendingMatch, new Vector3(center.x, center.y, transform.position.z - 0.5f), PendingKeyholeParticlesKey);
		m_pendingKeyholeParticlesShown = true;
		if (KeyObjectSilhoutte != null)
			KeyObjectSilhoutte.ValidUnlockPending();
	}

	public void TryRemovePendingKeyholeParticles()
	{
		if (!m_pendingKeyholeParticlesShown)
			return;
		ParticleManager.RemoveLoopedParticlesFrom(PrefabDB.kPrefabName_Particles_KeyholePendingMatch, PendingKeyholeParticlesKey, false);
		m_pendingKeyholeParticlesShown = false;
	}

	#endregion

	#region death

	/// <summary>
	/// Kills the land at the given dead level, with whatever stands on it. Dead land stays as it
	/// is.
	/// </summary>
	public void MakeDead(int deadLevel)
	{
		if (Dead)
			return;

		Board board = m_board != null ? m_board : Singleton<Board>.Instance;
		Component_FilledWithDeath death = board.AddDeathComponentToCell(this);
		death.InitDeadLevel(Mathf.Max(1, deadLevel), gameObject, true);
		DeathComponent = death;
		m_deadeningProgress = 0f;
		HideDeadeningMeter();

		if (m_occupant != null)
			m_occupant.TryAddDeathComponents();
		if (IsKeyhole && KeyObjectSilhoutte != null)
			KeyObjectSilhoutte.MakeDead();
		board.TryAddLevelDyingVFX();
	}

	/// <summary>
	/// An enemy's spell wears the living land down: at 1 (a whole) it dies at upToDeadLevel.
	/// Progress shows on a meter that hides when the spell pauses.
	/// </summary>
	public void AddDeadeningProgress(float progress, int upToDeadLevel)
	{
		if (Dead)
			return;

		m_deadeningProgress += progress;
		m_deadeningMeterSecondsLeft = k_secondsToShowDeadeningMeter;
		if (m_deadeningProgress >= 1f)
		{
			MakeDead(upToDeadLevel);
			return;
		}

		if (m_deadeningMeter == null)
		{
			m_deadeningMeter = gameObject.AddComponent<Component_ProgressMeter>();
			m_deadeningMeter.Init(gameObject, PrefabDB.kPrefabName_ProgressBar_InWorld_DeadeningTile, 0f, UpdateDeadeningMeter, false);
		}
	}

	private void UpdateDeadeningMeter(UISlider slider, UILabel label)
	{
		if (slider != null)
			slider.value = Mathf.Clamp01(m_deadeningProgress);
	}

	private void HideDeadeningMeter()
	{
		if (m_deadeningMeter != null)
			m_deadeningMeter.DetachProgressBar();
		m_deadeningMeter = null;
	}

	private void Update()
	{
		if (m_deadeningMeter == null)
			return;
		m_deadeningMeterSecondsLeft -= Time.deltaTime;
		if (m_deadeningMeterSecondsLeft <= 0f)
			HideDeadeningMeter();
	}

	#endregion

	#region saving and loading

	public SaveData_Cell GetSaveDataObject()
	{
		SaveData_Cell data = new SaveData_Cell();
		data.m_xIndex = m_xIndex;
		data.m_yIndex = m_yIndex;
		data.m_exists_deathComponent = DeathComponent != null;
		if (data.m_exists_deathComponent)
			data.m_deathSaveData = DeathComponent.GetSaveDataObject();
		data.m_isKeyhole = IsKeyhole;
		data.m_isUnlocked = IsUnlocked;
		data.m_keyedFogGroupIdName = KeyedFogGroupId.ToString();
		data.m_keyObjectPrefabName = KeyObjectDefinition != null ? KeyObjectDefinition.PrefabName : string.Empty;
		return data;
	}

	/// <summary>
	/// Brings back saved death and keyhole state. The keyhole's silhouette is made again when the
	/// board loads the key's entity.
	/// </summary>
	public void InitFromLoadedData(SaveData_Cell data)
	{
		if (data.m_exists_deathComponent && !Dead)
		{
			Board board = m_board != null ? m_board : Singleton<Board>.Instance;
			Component_FilledWithDeath death = board.AddDeathComponentToCell(this);
			death.InitFromSaveData(data.m_deathSaveData, gameObject, true);
			DeathComponent = death;
		}

		IsKeyhole = data.m_isKeyhole;
		if (IsKeyhole)
		{
			IsUnlocked = data.m_isUnlocked;
			KeyedFogGroupId = Globals.GetEnumValue<FogGroupID>(data.m_keyedFogGroupIdName);
			if (MatchObjectDefinition.Definitions.ContainsKey(data.m_keyObjectPrefabName))
				KeyObjectDefinition = MatchObjectDefinition.Definitions[data.m_keyObjectPrefabName];
		}
	}

	#endregion
}
