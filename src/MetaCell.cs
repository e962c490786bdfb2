using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A rectangle of board cells that one object stands on: its lower-left (anchor) cell index and
/// its width and height in cells. A 1x1 meta cell is a single cell. Two meta cells are Equal
/// when they cover the same rectangle; == still compares instances. The cells are looked up on
/// the board each time, so a meta cell may reach over holes or past the edge, which the checks
/// below treat as blocked.
/// </summary>
public class MetaCell
{
	public int m_xIndex;
	public int m_yIndex;
	public int m_widthInCells;
	public int m_heightInCells;

	public MetaCell(int lowerLeftXIndex, int lowerLeftYIndex, int widthInCells, int heightInCells)
	{
		m_xIndex = lowerLeftXIndex;
		m_yIndex = lowerLeftYIndex;
		m_widthInCells = widthInCells;
		m_heightInCells = heightInCells;
	}

	public MetaCell(Cell cell) : this(cell.XIndex, cell.YIndex, 1, 1)
	{
	}

	#region place

	private static Board TheBoard { get { return Singleton<Board>.Instance; } }

	public Cell Anchor { get { return TheBoard.GetCell(m_xIndex, m_yIndex, false, false); } }
	public bool HasCell { get { return Anchor != null; } }

	/// <summary>
	/// The world position of the middle of the rectangle, where its object stands.
	/// </summary>
	public Vector2 Center { get { return Board.MapGridToWorld(m_xIndex + m_widthInCells / 2f, m_yIndex + m_heightInCells / 2f); } }
	public float X { get { return Center.x; } }
	public float Y { get { return Center.y; } }

	/// <summary>
	/// Every board cell of the rectangle, holes left out.
	/// </summary>
	public List<Cell> GetCells()
	{
		List<Cell> result = new List<Cell>();
		for (int x = m_xIndex; x < m_xIndex + m_widthInCells; x++)
			for (int y = m_yIndex; y < m_yIndex + m_heightInCells; y++)
			{
				Cell cell = TheBoard.GetCell(x, y, false, false);
				if (cell != null)
					result.Add(cell);
			}
		return result;
	}

	/// <summary>
	/// True when the whole rectangle lies on board cells.
	/// </summary>
	public bool IsWhole { get { return GetCells().Count == m_widthInCells * m_heightInCells; } }

	/// <summary>
	/// Whether the two rectangles share a column or a row.
	/// </summary>
	public bool SharesXorYOverlap(MetaCell other)
	{
		bool xOverlap = m_xIndex < other.m_xIndex + other.m_widthInCells && other.m_xIndex < m_xIndex + m_widthInCells;
		bool yOverlap = m_yIndex < other.m_yIndex + other.m_heightInCells && other.m_yIndex < m_yIndex + m_heightInCells;
		return xOverlap || yOverlap;
	}

	/// <summary>
	/// How many rings of cells lie between the two rectangles: 0 when they touch or overlap,
	/// otherwise the larger of the gaps across and along the board.
	/// </summary>
	public int CellRingDistanceTo(MetaCell other)
	{
		int xGap = Mathf.Max(0, Mathf.Max(other.m_xIndex - (m_xIndex + m_widthInCells - 1), m_xIndex - (other.m_xIndex + other.m_widthInCells - 1)));
		int yGap = Mathf.Max(0, Mathf.Max(other.m_yIndex - (m_yIndex + m_heightInCells - 1), m_yIndex - (other.m_yIndex + other.m_heightInCells - 1)));
		return Mathf.Max(xGap, yGap);
	}

	/// <summary>
	/// Whether this rectangle is fewer rings of cells from the reference than other is. Without an
	/// other rectangle this one counts as closer.
	/// </summary>
	public bool IsCloserToInCellRingCount(MetaCell other, MetaCell reference)
	{
		if (other == null)
			return true;
		return CellRingDistanceTo(reference) < other.CellRingDistanceTo(reference);
	}

	public override bool Equals(object obj)
	{
		MetaCell other = obj as MetaCell;
		if ((object)other == null)
			return false;
		return m_xIndex == other.m_xIndex && m_yIndex == other.m_yIndex && m_widthInCells == other.m_widthInCells && m_heightInCells == other.m_heightInCells;
	}

	public override int GetHashCode()
	{
		return ((m_xIndex * 397 + m_yIndex) * 397 + m_widthInCells) * 397 + m_heightInCells;
	}

	public override string ToString()
	{
		return "[MetaCell (" + m_xIndex + ", " + m_yIndex + ") " + m_widthInCells + "x" + m_heightInCells + "]";
	}

	#endregion

	#region state of the cells

	/// <summary>
	/// Whether anything stands on any of its cells.
	/// </summary>
	public bool Occupied
	{
		get
		{
			foreach (Cell cell in GetCells())
				if (cell.Occupied)
					return true;
			return false;
		}
	}

	public bool HasAnyDeadCells()
	{
		foreach (Cell cell in GetCells())
			if (cell.Dead)
				return true;
		return false;
	}

	/// <summary>
	/// The dead level of its cells on average, living cells counting 0, rounded up so that any
	/// dead cell gives at least 1.
	/// </summary>
	public int GetAverageDeathLevel()
	{
		List<Cell> cells = GetCells();
		if (cells.Count == 0)
			return 0;
		int total = 0;
		foreach (Cell cell in cells)
			if (cell.Dead && cell.DeathComponent.DeadLevel != null)
				total += cell.DeathComponent.DeadLevel.Level;
		return Mathf.CeilToInt((float)total / (float)cells.Count);
	}

	/// <summary>
	/// Whether the rectangle suits a search: all on board cells, and none occupied (a locked
	/// keyhole counts as taken), dead or sticky unless allowed.
	/// </summary>
	public bool MeetsRequirements(bool allowOccupiedCells, bool allowDeadCells, bool allowStickyCells)
	{
		if (!IsWhole)
			return false;
		foreach (Cell cell in GetCells())
		{
			if (!allowOccupiedCells && (cell.Occupied || cell.IsLockedKeyhole))
				return false;
			if (!allowDeadCells && cell.Dead)
				return false;
			if (!allowStickyCells && cell.IsSticky)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Everything standing on its cells, each once, or null when it is empty.
	/// </summary>
	public List<DrawnObject> GetOccupants()
	{
		List<DrawnObject> result = null;
		foreach (Cell cell in GetCells())
		{
			AddOnce(ref result, cell.Occupant);
			AddOnce(ref result, cell.OverlapOccupant);
		}
		return result;
	}

	private static void AddOnce(ref List<DrawnObject> list, DrawnObject obj)
	{
		if (obj == null)
			return;
		if (list == null)
			list = new List<DrawnObject>();
		if (!list.Contains(obj))
			list.Add(obj);
	}

	/// <summary>
	/// Whether the object holds every cell, as occupant or, when countOverlapSlot is set, as the
	/// overlapping object.
	/// </summary>
	public bool IsFullyOccupiedBy(DrawnObject obj, bool countOverlapSlot)
	{
		if (!IsWhole)
			return false;
		foreach (Cell cell in GetCells())
		{
			bool held = cell.Occupant == obj || (countOverlapSlot && cell.OverlapOccupant == obj);
			if (!held)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Whether the object is here as the overlapping object of a gathering merge.
	/// </summary>
	public bool IsOverlapObject(DrawnObject obj)
	{
		foreach (Cell cell in GetCells())
			if (cell.OverlapOccupant == obj)
				return true;
		return false;
	}

	#endregion

	#region occupying

	/// <summary>
	/// Whether the object can stand here: every cell on the board, empty or already its own, and
	/// no locked keyhole unless it is that keyhole's key.
	/// </summary>
	public bool CanBeOccupiedBy(DrawnObject obj)
	{
		if (!IsWhole)
			return false;
		foreach (Cell cell in GetCells())
		{
			if (!cell.Accepts(obj))
				return false;
			if (cell.Occupant != null && cell.Occupant != obj)
				return false;
			if (cell.OverlapOccupant != null && cell.OverlapOccupant != obj)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Whether the object can be set on top of what stands here to merge with it: the rectangle
	/// holds exactly one other object, of the same kind (or one the object's recipe takes as
	/// input), standing on exactly this rectangle, with no object overlapping it yet.
	/// </summary>
	public bool CanBeOverlapOccupiedBy(DrawnObject obj)
	{
		if (!IsWhole)
			return false;
		DrawnObject other = null;
		foreach (Cell cell in GetCells())
		{
			if (!cell.Accepts(obj))
				return false;
			if (cell.OverlapOccupant != null && cell.OverlapOccupant != obj)
				return false;
			if (cell.Occupant == null || cell.Occupant == obj)
				return false;
			if (other == null)
				other = cell.Occupant;
			else if (other != cell.Occupant)
				return false;
		}
		if (other == null || other.m_metaCell == null || !other.m_metaCell.Equals(this))
			return false;
		return other.Definition == obj.Definition || obj.IsValidInputCategoryMatch(other);
	}

	/// <summary>
	/// Whether the object can take the rectangle by pushing out what stands there: every cell on
	/// the board and open to it, and every other object here free to be moved.
	/// </summary>
	public bool OccupantsCanBePushedOutAndOccupiedBy(DrawnObject obj)
	{
		if (!IsWhole)
			return false;
		foreach (Cell cell in GetCells())
			if (!cell.Accepts(obj))
				return false;
		List<DrawnObject> occupants = GetOccupants();
		if (occupants == null)
			return true;
		foreach (DrawnObject occupant in occupants)
		{
			if (occupant == obj)
				continue;
			if (!occupant.RequiresCellPlacement || !occupant.IsInADraggableState())
				return false;
		}
		return true;
	}

	public void SetOccupant(DrawnObject obj)
	{
		foreach (Cell cell in GetCells())
			cell.SetOccupant(obj);
	}

	public void SetOverlapOccupant(DrawnObject obj)
	{
		foreach (Cell cell in GetCells())
			cell.SetOverlapOccupant(obj);
	}

	public void Vacate(DrawnObject obj)
	{
		foreach (Cell cell in GetCells())
			cell.Vacate(obj);
	}

	/// <summary>
	/// Marks red the cells that keep the object from standing here.
	/// </summary>
	public void HighlightRed_AnyObstructingCells(DrawnObject obj)
	{
		foreach (Cell cell in GetCells())
		{
			bool blocked = !cell.Accepts(obj)
				|| (cell.Occupant != null && cell.Occupant != obj)
				|| (cell.OverlapOccupant != null && cell.OverlapOccupant != obj);
			if (blocked)
				cell.HighlightRed();
		}
	}

	public void UnhighlightAnyRedCells()
	{
		foreach (Cell cell in GetCells())
			cell.UnhighlightRed();
	}

	#endregion

	#region matching

	/// <summary>
	/// Gathers and claims for the requester the objects it would merge with here: objects of the
	/// given kind (or inputs the requester's recipe takes) on this rectangle or next to it, and,
	/// in turn, next to each object gathered. Objects that cannot be claimed (busy, or dead) are
	/// left out and do not pass the search on.
	/// </summary>
	public void FindAvailableMatchesFor_Recursive(MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject requester)
	{
		FindMatches(definition, ref matchPartners, requester, new HashSet<Cell>(), true);
	}

	/// <summary>
	/// The same search without claiming: objects free for use are counted. testedCells carries the
	/// cells already looked at.
	/// </summary>
	public void FindAvailableMatchesFor_Recursive_NoReservation(MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject requester, HashSet<Cell> testedCells)
	{
		FindMatches(definition, ref matchPartners, requester, testedCells, false);
	}

	private void FindMatches(MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject requester, HashSet<Cell> testedCells, bool claim)
	{
		Queue<MetaCell> toSearch = new Queue<MetaCell>();
		toSearch.Enqueue(this);

		while (toSearch.Count > 0)
		{
			MetaCell area = toSearch.Dequeue();
			foreach (Cell cell in area.GetCellsAndNeighbors())
			{
				if (testedCells.Contains(cell))
					continue;
				testedCells.Add(cell);

				DrawnObject candidate = cell.Occupant;
				if (candidate == null || candidate == requester || candidate.Dead)
					continue;
				if (matchPartners != null && matchPartners.Contains(candidate))
					continue;
				if (candidate.Definition != definition && !requester.IsValidInputCategoryMatch(candidate))
					continue;
				if (claim ? !candidate.TryClaimForMatch(requester) : !candidate.AvailableForGeneralUse())
					continue;

				if (matchPartners == null)
					matchPartners = new List<DrawnObject>();
				matchPartners.Add(candidate);
				if (candidate.m_metaCell != null)
					toSearch.Enqueue(candidate.m_metaCell);
			}
		}
	}

	/// <summary>
	/// The rectangle's own cells followed by the cells that touch its sides.
	/// </summary>
	private List<Cell> GetCellsAndNeighbors()
	{
		List<Cell> result = GetCells();
		for (int x = m_xIndex; x < m_xIndex + m_widthInCells; x++)
		{
			AddCellAt(result, x, m_yIndex - 1);
			AddCellAt(result, x, m_yIndex + m_heightInCells);
		}
		for (int y = m_yIndex; y < m_yIndex + m_heightInCells; y++)
		{
			AddCellAt(result, m_xIndex - 1, y);
			AddCellAt(result, m_xIndex + m_widthInCells, y);
		}
		return result;
	}

	private static void AddCellAt(List<Cell> list, int xIndex, int yIndex)
	{
		Cell cell = TheBoard.GetCell(xIndex, yIndex, false, false);
		if (cell != null)
			list.Add(cell);
	}

	#endregion
}
