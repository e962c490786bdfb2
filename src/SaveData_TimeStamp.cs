/// <summary>
/// Saves one unsigned 64-bit timestamp behind a format number. A format below 1 reads nothing more
/// and leaves the timestamp unchanged.
/// </summary>
public class SaveData_TimeStamp
	{
	public const int 	Format				= 1;
    
    public ulong m_timestamp;

    public SaveData_TimeStamp()
        {
        }

    public SaveData_TimeStamp(GGBinaryReader r)
        {
        Read(r);
        }

    public void Write(GGBinaryWriter w)
        {
        w.Write(Format);
        w.Write(m_timestamp);
        }

    public void Read(GGBinaryReader r)
        {
        int format = r.Read<int>();

	    if (format >= 1)
	        {
	        m_timestamp	= r.Read<ulong>();
	        }
	    }
	}
