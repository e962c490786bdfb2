/// <summary>
/// Saves and loads five death and revival values as a binary record: Write emits the format number,
/// four ints and a float, and Read must consume them in that same order.
/// </summary>
public class SaveData_DeathComponent
{
	public const int Format = 1;
	public int m_deadLevel;
	public int m_HP_Target;
	public int m_maxHP;
	public int m_revivalPoints;
	public float m_revivalPointsMultiplier;

	public SaveData_DeathComponent()
	{
		return;
	}

	public SaveData_DeathComponent(GGBinaryReader r)
	{
		Read(r);
		return;
	}

	public void Write(GGBinaryWriter w)
	{
		w.Write(Format);
		w.Write(this.m_deadLevel);
		w.Write(this.m_HP_Target);
		w.Write(this.m_maxHP);
		w.Write(this.m_revivalPoints);
		w.Write(this.m_revivalPointsMultiplier);
		return;
	}

	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
		if (format < 1)
		{
			// A format below 1 stops the read with the fields unchanged and no error reported.
			return;
		}

		this.m_deadLevel = r.Read<int>();
		this.m_HP_Target = r.Read<int>();
		this.m_maxHP = r.Read<int>();
		this.m_revivalPoints = r.Read<int>();
		this.m_revivalPointsMultiplier = r.Read<float>();
		return;
	}
}
