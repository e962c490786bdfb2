/// <summary>
/// An inclusive range of floats, as read from a data cell ("3" gives 3 to 3, "2,5" gives 2 to 5)
/// or built in code. Min and Max are kept as given and are not reordered.
/// </summary>
public class RangeF
{
	public float Min;
	public float Max;

	public RangeF(float min, float max)
	{
		Min = min;
		Max = max;
	}

	public RangeF(SaveData_RangeF data)
	{
		Min = data.m_min;
		Max = data.m_max;
	}

	/// <summary>
	/// A value in [Min, Max), drawn with the shared generator in Globals.
	/// </summary>
	public float Random()
	{
		return Globals.Random(Min, Max);
	}

	/// <summary>
	/// Both ends count as inside.
	/// </summary>
	public bool Contains(float value)
	{
		return value >= Min && value <= Max;
	}

	/// <summary>
	/// Values below Min give Min and values above Max give Max.
	/// </summary>
	public float ClampF(float value)
	{
		if (value < Min) return Min;
		if (value > Max) return Max;
		return value;
	}

	/// <summary>
	/// 0 gives Min, 1 gives Max and 0.5 the middle; percentages outside 0..1 run past the ends.
	/// </summary>
	public float GetValueAtPercentOfRange(float percent)
	{
		return Min + (Max - Min) * percent;
	}

	/// <summary>
	/// Raises either end that lies below the floor up to it. For example, -1.5 to 1.5 clamped at
	/// 0 becomes 0 to 1.5.
	/// </summary>
	public void ClampMinAt(float floor)
	{
		if (Min < floor) Min = floor;
		if (Max < floor) Max = floor;
	}

	public SaveData_RangeF GetSaveDataObject()
	{
		SaveData_RangeF data = new SaveData_RangeF();
		data.m_min = Min;
		data.m_max = Max;
		return data;
	}

	public override string ToString()
	{
		return "(" + Min + " to " + Max + ")";
	}
}
