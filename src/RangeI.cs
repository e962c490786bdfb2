/// <summary>
/// An inclusive range of ints, as read from a data cell ("3" gives 3 to 3, "2,5" gives 2 to 5)
/// or built in code. Min and Max are kept as given and are not reordered.
/// </summary>
public class RangeI
{
	public int Min;
	public int Max;

	public RangeI()
	{
	}

	public RangeI(int min, int max)
	{
		Min = min;
		Max = max;
	}

	/// <summary>
	/// Any whole number from Min to Max, both included.
	/// </summary>
	public int Random()
	{
		return Globals.RandomInt(Min, Max);
	}

	/// <summary>
	/// Both ends count as inside.
	/// </summary>
	public bool Contains(int value)
	{
		return value >= Min && value <= Max;
	}

	/// <summary>
	/// The middle of the range, which is fractional for an odd span: 3 to 4 gives 3.5.
	/// </summary>
	public float Midpoint
	{
		get { return (Min + Max) / 2f; }
	}

	public override string ToString()
	{
		return "(" + Min + " to " + Max + ")";
	}
}
