using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to fix currency cap values for specific storage buildings. Due to a mistake in AssertAndSetBaseSctuructureVariables, the coin and
/// stone structures would lose their cap values once other buildings were added, and the origin building was added.
/// </summary>

public class CurrencyStorage_FixUp : MonoBehaviour {
	/// <summary>
	/// The check runs every 5 minutes of unpaused home-area time, since the timer only advances
	/// then.
	/// </summary>
	Timer m_secondsBetweenChecks = new Timer(5 * 60);

	void Start () {
	}
	
	void Update () {
		if (!Game.InAHomeArea) return;
		if (Game.IsSimulationPaused()) return;

		m_secondsBetweenChecks.Update(Time.deltaTime);
		if (m_secondsBetweenChecks.Done) {
			CheckStorage();
			m_secondsBetweenChecks.Reset();
		}
	}
	void CheckStorage()
	{
		CheckCoinStorageForType(CategoryID.CoinStorage, CurrencyID.Emblems);
		CheckCoinStorageForType(CategoryID.StoneStorage, CurrencyID.Stone);
	}
	void CheckCoinStorageForType(CategoryID storageBuildingCategory, CurrencyID currencyID)
	{
		if (!DrawnObject.CategoryObjects.ContainsKey(storageBuildingCategory)) return;

		// The expected cap is the base amount plus the strength of every verified storage building
		// of that category.
		int shouldHaveCapAmount = Globals.CurrencyBaseStorageAmounts[currencyID];
		List<DrawnObject> storageBuildings = DrawnObject.CategoryObjects[storageBuildingCategory];
		foreach (DrawnObject obj in storageBuildings)
		{
			if (!obj.Verify()) continue;
			shouldHaveCapAmount += (int)obj.Definition.GetStrength();		//@@STRUCTURE_STRENGTH_IS_STORAGE
		}




		if (Currencies.CurrencyCaps[currencyID] != shouldHaveCapAmount)
			Globals.LogUnityMessage(currencyID.ToString() + " storage check. Have: " + Currencies.CurrencyCaps[currencyID] + " [should have: " + shouldHaveCapAmount + "]");
		
		// The cap is only ever raised here; a cap above the expected value is logged but left as
		// it is.
		Currencies.MakeSureCapIsAtLeast(currencyID, shouldHaveCapAmount);		//By calling this only in fix up, we make sure rollbacks only happen to caps in this small temp fix case, where our values say the cap was one greater than it really should have been... which was the symptom of this bug!
	}
}
