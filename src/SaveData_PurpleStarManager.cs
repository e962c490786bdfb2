/*
 * Save record for the purple star manager: the number of stars left plus a timestamp, written
 * after a format number. Read wraps the parsing so that any exception is reported and the fields
 * are filled with defaults instead of the exception propagating.
 */
using System;

public class SaveData_PurpleStarManager
    {
	public const int					Format				= 1;

    public SaveData_TimeStamp           m_purpleStarAppt;
    public int                          m_purpleStarsLeft;

    public SaveData_PurpleStarManager()
        {
        }

    public SaveData_PurpleStarManager(GGBinaryReader r)
        {
        Read(r);
        }

    public void Write(GGBinaryWriter w)
        {
		w.Write(Format);

        w.Write(m_purpleStarsLeft);
        // The timestamp writes its own format number and is read back through its own constructor.
        // Write needs it to be non-null.
        m_purpleStarAppt.Write(w);
        }

    public void Read(GGBinaryReader r)
        {
		try
			{
			TryRead(r);
			}
		catch (Exception e)
			{
			GuiManager.ErrorMessage(e, "Failed to load Purple Star Manager data. Filling with defaults.");
			FailedRead();
			}
        }

	private void TryRead(GGBinaryReader r)
		{
		int format = r.Read<int>();
			
		if (format >= 1)
			{
			// Read in the same order Write emits them: the count first, then the timestamp.
			m_purpleStarsLeft		= r.Read<int>();
			m_purpleStarAppt		= new SaveData_TimeStamp(r);
			}
		else
			GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
		}

	private void FailedRead()
		{
		m_purpleStarsLeft				= 0;
		// The defaults are zero stars and a timestamp built from 8 * 3600, which is 28800.
		m_purpleStarAppt				= new TimeStamp(8 * 3600).GetSaveDataObject();
		}
    }
