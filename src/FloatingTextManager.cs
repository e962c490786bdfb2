using UnityEngine;

	/// <summary>
	/// Maps each currency to the name of its floating text prefab. Only the four listed currencies
	/// have one.
	/// </summary>
	public class FloatingTextManager : Singleton< FloatingTextManager >
	{
		public GameObject[]	ChainTextPrefabs;
		public GameObject[]	PointsAmountPrefabs;
		/// <summary>
		/// Currency ID to a floating text prefab name.
		/// </summary>
		public UberDictionary<CurrencyID,string> CurrencyFloatingTextPrefabNames = new UberDictionary<CurrencyID, string>("CurrencyFloatingTextPrefabNames", "FloatingTextManager")
		{
			{ CurrencyID.Emblems,	"FloatingTextPro_Emblems1" },
			{ CurrencyID.Stone,		"FloatingTextPro_Stone1" },
			{ CurrencyID.Premium,	"FloatingTextPro_Premium1" },
			{ CurrencyID.Energy,	"FloatingTextPro_Energy1" },
		};


		/// <summary>
		/// This would typically be used with a ClaimPointsBehavior which tells us what
		/// currency ID to add and we need to find out which floating text UI prefab to display.
		/// 
		/// This is a design-time lookup. Mapping CurrencyID to floating text is a one-to-one mapping
		/// and does not change at runtime.
		/// </summary>
		/// <returns>The points amount prefab for currency.</returns>
		/// <param name="currencyID">Currency ID.</param>
		public static GameObject GetCurrencyFloatingText(CurrencyID currencyID)
		{
			// The key is checked first so an unknown currency is reported and gives null. Callers
			// must handle null.
			if( ! Instance.CurrencyFloatingTextPrefabNames.ContainsKey( currencyID ) )
			{
				GuiManager.ErrorMessage( "Could not find a floating text prefab for currency ID: " + currencyID );
				return null;
			}
			string prefabName = Instance.CurrencyFloatingTextPrefabNames[ currencyID ];
			// The name is looked up in PrefabDB on every call.
			return PrefabDB.GetPrefab( prefabName );
		}
	}
