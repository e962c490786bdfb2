/// <summary>
/// Keeps the player's spending, ad, session-time and one-time event flags in a single shared
/// SaveData_InnerMetrics record, and exposes each field as a static property that reads or writes
/// straight through to it. Init must run first to set that record; before it, any property access
/// dereferences a null field and throws. GetSaveDataObject hands back that same record, so changes
/// made through the properties are what the caller gets.
/// </summary>
public class InnerMetrics
{
    #region Properties

    public static int GemsSpent
    {
        get { return m_data.GemsSpent; }
        set { m_data.GemsSpent = value; }
    }

    public static int GemsPurchased
    {
        get { return m_data.GemsPurchased; }
        set { m_data.GemsPurchased = value; }
    }

    public static int NumPurchasesMade
    {
        get { return m_data.NumPurchasesMade; }
        set { m_data.NumPurchasesMade = value; }
    }

    public static int NumAdsWatched
    {
        get { return m_data.NumAdsWatched; }
        set { m_data.NumAdsWatched = value; }
    }

    public static int DollarsSpent
    {
        get { return m_data.DollarsSpent; }
        set { m_data.DollarsSpent = value; }
    }

    public static int DollarsSpentVerified
    {
        get { return m_data.DollarsSpentVerified; }
        set { m_data.DollarsSpentVerified = value; }
    }

    public static bool HasEverFailedIapVerification
    {
        get { return m_data.HasEverFailedIapVerification; }
        set { m_data.HasEverFailedIapVerification = value; }
    }

    public static bool MetricsOn
	{
		get { return m_data.MetricsOn; }
		set { m_data.MetricsOn = value; }
	}

	/// <summary>
	/// Unlike the others this has no setter, so the first-session stamp changes only through the
	/// record passed to Init or returned by GetSaveDataObject.
	/// </summary>
	public static TimeStamp FirstSession
	{
		get { return m_data.TimeStamp_FirstSession; }
	}

	public static TimeStamp MostRecentSpend
	{
		get { return m_data.TimeStamp_MostRecentSpend; }
		set { m_data.TimeStamp_MostRecentSpend = value; }
	}

	public static TimeStamp MostRecentAdDialog
	{
		get { return m_data.TimeStamp_MostRecentAdDialog; }
		set { m_data.TimeStamp_MostRecentAdDialog = value; }
	}


	public static bool eventSentLevel10Complete
	{
		get { return m_data.eventSentLevel10Complete; }
		set { m_data.eventSentLevel10Complete = value; }
	}

	public static bool eventSentLevel20Complete
	{
		get { return m_data.eventSentLevel20Complete; }
		set { m_data.eventSentLevel20Complete = value; }
	}

	public static bool eventSentLevel30Complete
	{
		get { return m_data.eventSentLevel30Complete; }
		set { m_data.eventSentLevel30Complete = value; }
	}

	public static bool eventSentLevel100Complete
	{
		get { return m_data.eventSentLevel100Complete; }
		set { m_data.eventSentLevel100Complete = value; }
	}

	public static bool eventSentFirstPurchase
	{
		get { return m_data.eventSentFirstPurchase; }
		set { m_data.eventSentFirstPurchase = value; }
	}

	public static bool eventSentDay30
	{
		get { return m_data.eventSentDay30; }
		set { m_data.eventSentDay30 = value; }
	}

	public static bool eventSentDay7
	{
		get { return m_data.eventSentDay7; }
		set { m_data.eventSentDay7 = value; }
	}

    #endregion

	#region Data

	/// <summary>
	/// Backing record for every property; it stays null until Init assigns it.
	/// </summary>
	private static SaveData_InnerMetrics m_data;

	#endregion

	/// <summary>
	/// Adopts the given record as is; a null argument is replaced with a freshly constructed one,
	/// so the properties still work when there is no earlier record.
	/// </summary>
	public static void Init(SaveData_InnerMetrics data)
	{
		m_data = data;

		if(m_data == null)
		{
			m_data = new SaveData_InnerMetrics();
		}
	}

	/// <summary>
	/// Returns the live record rather than a copy, so later property writes still change the object
	/// the caller holds.
	/// </summary>
	public static SaveData_InnerMetrics GetSaveDataObject()
	{
		return m_data;
	}
}
