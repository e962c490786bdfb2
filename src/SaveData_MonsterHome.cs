/// <summary>
/// Saves and loads two lists of ulong ids and an optional time stamp as one binary record. Each
/// list is written as a count followed by its values. The time stamp is written only when the flag
/// before it is true, which is how Read knows whether to consume it.
/// </summary>
public class SaveData_MonsterHome
{
	public const int Format = 1;
	public System.Collections.Generic.List<ulong> m_sleeperGuids;
	public System.Collections.Generic.List<ulong> m_relaxerGuids;
	public bool m_existsSleepAppt;
	public SaveData_TimeStamp m_sleepTimeAppointment;

	public SaveData_MonsterHome()
	{
		return;
	}

	public SaveData_MonsterHome(GGBinaryReader r)
	{
		Read(r);
		return;
	}

	public void Write(GGBinaryWriter w)
	{
		// Read accepts any format of 1 or more and assumes this layout.
		w.Write(Format);
		// A null list is written as count 0, so after a load it comes back as an empty list rather
		// than null.
		int sleeperCount = (this.m_sleeperGuids == null) ? 0 : this.m_sleeperGuids.Count;
		w.Write(sleeperCount);
		if (this.m_sleeperGuids != null)
		{
			foreach (ulong guid in this.m_sleeperGuids)
			{
				w.Write(guid);
			}
		}

		int relaxerCount = (this.m_relaxerGuids == null) ? 0 : this.m_relaxerGuids.Count;
		w.Write(relaxerCount);
		if (this.m_relaxerGuids != null)
		{
			foreach (ulong guid in this.m_relaxerGuids)
			{
				w.Write(guid);
			}
		}

		w.Write(this.m_existsSleepAppt);
		if (this.m_existsSleepAppt != false)
		{
			this.m_sleepTimeAppointment.Write(w);
		}

		return;
	}

	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
		if (format >= 1)
		{
			this.m_sleeperGuids = new System.Collections.Generic.List<ulong>();
			int sleeperCount = r.Read<int>();
			for (int i = 0; i < sleeperCount; i++)
			{
				this.m_sleeperGuids.Add(r.Read<ulong>());
			}

			this.m_relaxerGuids = new System.Collections.Generic.List<ulong>();
			int relaxerCount = r.Read<int>();
			for (int i = 0; i < relaxerCount; i++)
			{
				this.m_relaxerGuids.Add(r.Read<ulong>());
			}

			this.m_existsSleepAppt = r.Read<bool>();
			// When the flag is false, the stored time stamp is left as it was rather than cleared.
			if (this.m_existsSleepAppt != false)
			{
				this.m_sleepTimeAppointment = new SaveData_TimeStamp(r);
			}
		}
		else
		{
			// Any other format logs an error and leaves every field unchanged.
			GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
		}

		return;
	}
}
