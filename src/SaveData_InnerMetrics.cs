/*
 * Holds per-player spending, ad and analytics-event counters, and serializes them in a versioned
 * layout. Each newer format adds its fields at the end of the stream. Read checks the stored
 * format before each group, so an older file leaves later fields at their defaults. The
 * most-recent-spend timestamp is present in the stream only when the purchase count is above zero,
 * so Write and Read must test that same condition.
 */
using System.Collections.Generic; // List, Dictionary
using UnityEngine;


public class SaveData_InnerMetrics : BrataRen.MergeDragons.IBinarySerialization
{
	public const int Format = 5;


	//PUBLIC DATA MEMBERS HERE FOR PLAYERS NATIVELY (SHOULD BE NON-READ-ONLY USER DATA!!!)
	
	public int GemsSpent;
	public int GemsPurchased;
	public int NumPurchasesMade;
	public int NumAdsWatched;
	public bool MetricsOn = true;
	public TimeStamp TimeStamp_FirstSession = new TimeStamp();
	public TimeStamp TimeStamp_MostRecentSpend;
	public TimeStamp TimeStamp_MostRecentAdDialog = new TimeStamp();
	public int DollarsSpent;
	public int DollarsSpentVerified;
	public bool HasEverFailedIapVerification;

    public bool eventSentLevel10Complete;
    public bool eventSentLevel20Complete;
    public bool eventSentLevel30Complete;
    public bool eventSentLevel100Complete;
    public bool eventSentFirstPurchase;
    public bool eventSentDay30;
    public bool eventSentDay7;

    



	/// <summary>
	/// The three file names below differ only by suffix, for example "_InnerMetrics_TEMP.txt" and
	/// "_InnerMetrics_BACKUP.txt".
	/// </summary>
	const string k_saveFileName = "_InnerMetrics";



	public static string SaveFileName { get { return k_saveFileName + ".txt"; } }
	public static string TempSaveFileName { get { return k_saveFileName + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP" + ".txt"; } }
	

	public SaveData_InnerMetrics()
	{
	}


	public SaveData_InnerMetrics( GGBinaryReader r ) { Read(r); }


	public void Write(GGBinaryWriter w)
	{
		// Read gates on the format written here.
		w.Write(Format);

		w.Write(GemsSpent);
		w.Write(GemsPurchased);
		w.Write(NumPurchasesMade);
		w.Write(NumAdsWatched);
		w.Write(MetricsOn);
		TimeStamp_FirstSession.Write(w);

		// Read decides whether this timestamp exists by testing the NumPurchasesMade value it has
		// just read, so this condition must stay identical on both sides.
		if(NumPurchasesMade > 0)
		{
			// A positive purchase count with no timestamp would leave the stream one field short
			// of what Read expects. A new TimeStamp is put in so the layout stays intact.
			if(TimeStamp_MostRecentSpend == null)
			{                           
				GuiManager.ErrorMessage("NumPurchasesMade is " + NumPurchasesMade + ", but TimeStamp_MostRecentSpend is null. Setting to default value of now.");                    
				TimeStamp_MostRecentSpend = new TimeStamp();
			}

			TimeStamp_MostRecentSpend.Write(w);
		}

		TimeStamp_MostRecentAdDialog.Write(w);
		
		// DollarsSpent belongs to format 3, but DollarsSpentVerified only came with format 5. That
		// is why the verified value is written last instead of next to this one.
		w.Write(DollarsSpent);
		w.Write(HasEverFailedIapVerification);

        w.Write(eventSentLevel10Complete);
        w.Write(eventSentLevel20Complete);
        w.Write(eventSentLevel30Complete);
        w.Write(eventSentLevel100Complete);
        w.Write(eventSentFirstPurchase);
        w.Write(eventSentDay30);
        w.Write(eventSentDay7);

        // This is the last field, so the next format's fields go after it, in the same order in
        // Read.
        w.Write(DollarsSpentVerified);
        
	}

	public void Read(GGBinaryReader r)
	{
		int formatVersion = r.Read<int>();

		// The format 1 fields are read in exactly the order Write emits them.
		if(formatVersion >= 1)
		{
			GemsSpent = r.Read<int>();
			GemsPurchased = r.Read<int>();
			NumPurchasesMade = r.Read<int>();
			NumAdsWatched = r.Read<int>();
			MetricsOn = r.Read<bool>();
			TimeStamp_FirstSession = new TimeStamp(r);
			if(NumPurchasesMade > 0)
			{
				TimeStamp_MostRecentSpend = new TimeStamp(r);
			}
		}

		// bug where this wasn't written out before V2
		if(formatVersion >= 2)
			TimeStamp_MostRecentAdDialog = new TimeStamp(r);

		// added in from V2 to V3
		if(formatVersion >= 3)
		{
			DollarsSpent = r.Read<int>();
			HasEverFailedIapVerification = r.Read<bool>();
		}

        // added in from V3 to V4
        if(formatVersion >= 4)
        {
            eventSentLevel10Complete = r.Read<bool>();
            eventSentLevel20Complete = r.Read<bool>();
            eventSentLevel30Complete = r.Read<bool>();
            eventSentLevel100Complete = r.Read<bool>();
            eventSentFirstPurchase = r.Read<bool>();
            eventSentDay30 = r.Read<bool>();
            eventSentDay7 = r.Read<bool>();
        }
    
        // added in from V4 to V5
        if(formatVersion >= 5)
        {
            DollarsSpentVerified = r.Read<int>();
            // A format 5 file that holds zero verified dollars but a positive DollarsSpent gets
            // half the spent amount, using integer division. For example, 7 spent gives 3
            // verified.
            if(DollarsSpentVerified == 0 && DollarsSpent > 0)
                DollarsSpentVerified = DollarsSpent / 2;
        }
    }
}
