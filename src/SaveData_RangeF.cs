/// <summary>
/// Saves and loads a float min and max as a binary record behind a format number.
/// </summary>
public class SaveData_RangeF
{
	public const int Format = 1;
	public float m_min;
	public float m_max;

	public SaveData_RangeF()
	{
		return;
	}

	public SaveData_RangeF(GGBinaryReader r)
	{
		Read(r);
		return;
	}

	public void Write(GGBinaryWriter w)
	{
		w.Write(Format);
		w.Write(this.m_min);
		w.Write(this.m_max);
		return;
	}

	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
		if (format < 1)
		{
			// A format below 1 is reported, and both values keep their previous state.
			GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
		}
		else
		{
			this.m_min = r.Read<float>();
			this.m_max = r.Read<float>();
		}

		return;
	}
}
