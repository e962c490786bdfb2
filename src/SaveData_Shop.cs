/*
 * Save record for shop purchases and unlocks, versioned by a format number that is now 9. Write
 * emits each list as a count followed by its items, a flag saying whether daily pass data follows,
 * and two purchase flags, in one fixed order. Read walks the same order and reads each block only
 * when the saved format is new enough to contain it. Older saves therefore load with the lists
 * added in later formats left empty.
 */
using System.Collections.Generic;

using BrataRen.MergeDragons.Saving;

public class SaveData_Shop
	{
	public const int 					Format				= 9;

	public List<string>					UnlocksActivatedByPlayer;
	public List<string>					HardCoinIDsPurchased;
	public List<string>					EventTimedOffersPurchased		= new List<string>();
	public List<string>					PurchasedTimedBundleChests		= new List<string>();
	public List<string>					PurchasedProgressionDupes		= new List<string>();
	public List<SaveData_TimedShopEntry>SmartTimedShopEntries			= new List<SaveData_TimedShopEntry>();

	public SaveData_DailyPass			m_dailyPass;
	public bool							DidPurchasePremiumLand;
	public bool							DidPurchaseStarterPack;

	public SaveData_Shop()
		{
		}

	public SaveData_Shop(GGBinaryReader r)
		{
		Read(r);
		}

	public void Write(GGBinaryWriter w)
		{
		w.Write(Format);

		// Write needs this list and the hard coin list to be non-null, because neither has a
		// default value. The other lists start out empty.
		w.Write(UnlocksActivatedByPlayer.Count);
		foreach (string activatedUnlockID in UnlocksActivatedByPlayer)
			w.Write(activatedUnlockID);

		w.Write(HardCoinIDsPurchased.Count);
		foreach (string hardCoinID in HardCoinIDsPurchased)
			w.Write(hardCoinID);

		// Daily pass data is optional: the bool records whether it is present, and Read builds a
		// SaveData_DailyPass only when it reads true.
		bool didPurchaseDailyPass	= m_dailyPass != null;
		w.Write(didPurchaseDailyPass);
		if (didPurchaseDailyPass)	m_dailyPass.Write(w);

		w.Write(DidPurchasePremiumLand);
        w.Write(DidPurchaseStarterPack);
		
		w.Write(EventTimedOffersPurchased.Count);
		foreach (string offerID in EventTimedOffersPurchased)
            w.Write(offerID);

		w.Write(PurchasedTimedBundleChests.Count);
		foreach (string bundleChestID in PurchasedTimedBundleChests)
			w.Write(bundleChestID);

		w.Write(PurchasedProgressionDupes.Count);
		foreach (string val in PurchasedProgressionDupes)
			w.Write(val);

		w.Write(SmartTimedShopEntries.Count);
		foreach (SaveData_TimedShopEntry val in SmartTimedShopEntries)
			val.Write(w);
		}

	public void Read(GGBinaryReader r)
		{
		int		format	= r.Read<int>();

		if (format >= 1)
			{
			UnlocksActivatedByPlayer   = new List<string>();
			int		numUnlocksActivated	= r.Read<int>();
			for (int i = 0; i < numUnlocksActivated; i++)
				{
				string unlockID		= r.Read<string>();
				UnlocksActivatedByPlayer.Add(unlockID);
				}
			}

		// Created whatever the format, so a format 1 save ends up with an empty list instead of
		// null.
		HardCoinIDsPurchased	= new List<string>();

		if (format >= 2)
			{
			int		numHardCoinIDsPurchased	= r.Read<int>();
			for (int i = 0; i < numHardCoinIDsPurchased; i++)
				{
				string hardCoinID			= r.Read<string>();
				HardCoinIDsPurchased.Add(hardCoinID);
				}
			}

		if (format >= 3)
			{
			bool didPurchaseDailyPass		= r.Read<bool>();
			// When this is false, m_dailyPass keeps its current value, which is null on a new
			// object.
			if (didPurchaseDailyPass)
				{
				m_dailyPass	= new SaveData_DailyPass(r);
				}
			}

		if (format >= 4)
			{
			// Formats 4 and 5 each add one flag. Older saves leave these flags false on a new
			// object.
			DidPurchasePremiumLand				= r.Read<bool>();
			}

		if (format >= 5)
            {
            DidPurchaseStarterPack				= r.Read<bool>();
            }

		// This list is recreated here. The three lists read after it are only added to, so they
		// keep any entries they already hold.
		EventTimedOffersPurchased = new List<string>();
		if(format>=6)
			{
			int numOffersPurchased	= r.Read<int>();
			for (int i = 0; i < numOffersPurchased; i++)
				{
				string offerID			= r.Read<string>();
				EventTimedOffersPurchased.Add(offerID);
				}
			}

		if (format >= 7)
			{
			int bundleChests	= r.Read<int>();
			for (int i = 0; i < bundleChests; i++)
				{
				string bundleChestID			= r.Read<string>();
				PurchasedTimedBundleChests.Add(bundleChestID);
				}
			}

		if (format >= 8)
			{
			int purchasedDupes	= r.Read<int>();
			for (int i = 0; i < purchasedDupes; i++)
				{
				string val			= r.Read<string>();
				PurchasedProgressionDupes.Add(val);
				}
			}
		if (format >= 9)
			{
			int timedShopEntries	= r.Read<int>();
			for (int i = 0; i < timedShopEntries; i++)
				{
				// Each entry reads its own data from the stream, in the order Write emitted them.
				SmartTimedShopEntries.Add(new SaveData_TimedShopEntry(r));
				}
			}
		}
	}
