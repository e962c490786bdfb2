/*
 * Binary save record for the daily pass: gems per day, day counts and three timestamps. Write
 * emits a format number and then the fields in a fixed order. TryRead reads them back in the same
 * order, but reads LastUpdatedTime only from format 2 onward and otherwise copies
 * LastCollectedTime. Any exception while reading is reported and replaced by defaults of 25 gems a
 * day over 30 days starting now.
 */
using System;
using UnityEngine;

public class SaveData_DailyPass
{
  /// <summary>
  /// TryRead only reads the fields added at this format when the stored format number has reached
  /// it.
  /// </summary>
  public const int Format = 2;
  public int GemsPerDay;
  public int TotalDaysStartedWith;
  public int DaysCollected;
  public int DaysLeftToCollect;
  public DateTime CreationTime;
  public DateTime LastCollectedTime;
  public DateTime LastUpdatedTime;

  // ------------------------------------------------------------------------------------------------
  // ------------------------------------------------------------------------------------------------
  // READ/WRITE

  public SaveData_DailyPass() { }

  public SaveData_DailyPass(GGBinaryReader r)
  {
    Read(r);
  }

  public void Write(GGBinaryWriter w)
  {
    // format for possible future adjustments
    w.Write(Format);

    w.Write(GemsPerDay);
    w.Write(TotalDaysStartedWith);   
    w.Write(DaysCollected);
    w.Write(DaysLeftToCollect);
    // DateTimes are stored as raw Ticks, so their Kind is not kept and reading produces an
    // Unspecified kind.
    w.Write(CreationTime.Ticks);
    w.Write(LastCollectedTime.Ticks);

    w.Write(LastUpdatedTime.Ticks);
  }

  public void Read(GGBinaryReader r)
  {
    try
    {
      TryRead(r);
    }
    catch (Exception e)
    {
      GuiManager.ErrorMessage(e, "Failed to load Daily Pass data. Filling with defaults.");
      // A failed read may already have set some fields, but FailedRead overwrites all of them.
      FailedRead();
    }
  }

    private void TryRead(GGBinaryReader r)
  {
      int  format = r.Read<int>();

      // A format below 1 reads no fields here, leaving the constructed defaults, and then takes
      // the else branch below.
      if (format >= 1)
      {
        GemsPerDay = r.Read<int>();
        TotalDaysStartedWith = r.Read<int>();
        DaysCollected = r.Read<int>();
        DaysLeftToCollect = r.Read<int>();
        CreationTime = new DateTime(r.Read<long>());
        LastCollectedTime = new DateTime(r.Read<long>());
      }

      if (format >= SaveData_DailyPass.Format)
      {
        LastUpdatedTime = new DateTime(r.Read<long>());
      }
	  else
	  {
		  // Format 1 saves lack this field, so the last collection time is used for it.
		  LastUpdatedTime = new DateTime(LastCollectedTime.Ticks);
	  }
  }
    private void FailedRead()
  {
    GemsPerDay = 25;
    TotalDaysStartedWith = 30;
    DaysCollected = 0;
    // Starts with all 30 days left to collect.
    DaysLeftToCollect = TotalDaysStartedWith;
    CreationTime = DateTime.Now;
    LastCollectedTime = DateTime.Now;
    LastUpdatedTime = DateTime.Now;
  } 
}
