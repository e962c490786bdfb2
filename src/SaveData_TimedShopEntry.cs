namespace BrataRen.MergeDragons.Saving
{
	/// <summary>
	/// One item on offer in the timed shop: its timed shop id, the prefab chosen for it, how many
	/// may be bought and how many have been. Versioned like the other save data: the format goes
	/// first and new fields go at the end behind a format check.
	/// </summary>
	public class SaveData_TimedShopEntry
	{
		public const int Format = 1;

		public string m_timedShopId;
		public string m_prefabId;
		public int m_saleLimit;
		public int m_timesPurchased;

		public SaveData_TimedShopEntry() { }

		public SaveData_TimedShopEntry(GGBinaryReader r)
		{
			Read(r);
		}

		public void Write(GGBinaryWriter w)
		{
			w.Write(Format);
			w.Write(m_timedShopId);
			w.Write(m_prefabId);
			w.Write(m_saleLimit);
			w.Write(m_timesPurchased);
		}

		public void Read(GGBinaryReader r)
		{
			int format = r.Read<int>();
			if (format >= 1)
			{
				m_timedShopId = r.Read<string>();
				m_prefabId = r.Read<string>();
				m_saleLimit = r.Read<int>();
				m_timesPurchased = r.Read<int>();
			}
			else
			{
				GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
			}
		}
	}
}
