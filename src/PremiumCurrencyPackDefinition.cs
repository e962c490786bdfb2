/*
 * Defines a purchasable store pack from one row of a spreadsheet catalog: gem amount, store
 * product IDs, cost, tags, optional subscription days and up to three bundle items.
 * LoadDefinitions fills the static Definitions list and the DefinitionMap keyed by Unity ID. It
 * keeps only rows that have an AppleID value and a valid tag set, and it skips any row whose Unity
 * ID is already mapped. UpdateWithRemoteStoreData then copies each store product's localized title
 * and price onto its definition, so it must run after LoadDefinitions. The static getters fetch
 * particular packs from the map by fixed IDs.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

using BrataRen.MergeDragons;

public class PremiumCurrencyPackDefinition
{
	private const string k_DataResourceFileName = "_Data_Catalog - Dragon Gems";
	private const string k_TabName = "Catalog - Dragon Gems";

	//------------------------------------------------------------------------
	// Non-Static Members
	//------------------------------------------------------------------------
	
	public GameObject IconPrefab;
	public GameObject ParticlesOnGotGemsDialog;

	/// <summary>
	/// Zero unless the row has a Subscription Days value, and IsSubscription is true only for a
	/// positive count.
	/// </summary>
	public int	 SubscriptionDays;

	public string UnityID;
	public string AppleProductID;
	public string GooglePlayProductID;
	public int NumberOfGems;
	public string DebugAnalyticsStoreItemName;
	public bool LimitToOne;
	public string SaveID;
	public float Cost;
	public string SizzleTextLocKey;
	public List<string> Tags;

	public bool	 IsCurrencyPack;

	public List<BundleItem> BundleItems = new List<BundleItem>();

	public PremiumCurrencyPackDefinition(ExcelRow row)
	{
		UnityID = (string) row[ "Unity ID" ];
		SaveID = (string) row[ "Save ID" ];
		
		string iconPrefabName = (string) row[ "Icon Prefab" ];
		// An empty or missing prefab name gives a null prefab without a lookup, and the particle
		// prefab below is handled the same way.
		IconPrefab = String.IsNullOrEmpty( iconPrefabName ) ? null : PrefabDB.GetPrefab( iconPrefabName );
		
		NumberOfGems = (int) row[ "Amount" ];

		// IAP: Local Product IDs are option (prefer to get via Database){IAP}
		AppleProductID = (string) row[ "AppleID" ];
		GooglePlayProductID = (string) row[ "GooglePlayID" ];

		DebugAnalyticsStoreItemName = (string) row[ "Analytics Name" ];
		LimitToOne = (bool) row[ "Limite to One?" ];
		SizzleTextLocKey = (string) row[ "Key - Sizzle" ];
		IsCurrencyPack = (bool) row[ "Currency Pack?" ];

		Cost = (float) row[ "Cost" ];

		string particlesOnGotGemsDialog = (string) row[ "Particle on Buy" ];
		ParticlesOnGotGemsDialog = String.IsNullOrEmpty( particlesOnGotGemsDialog ) ? null : PrefabDB.GetPrefab( particlesOnGotGemsDialog );

		if ( row[ "Subscription Days" ].HasValue )
			SubscriptionDays = (int) row[ "Subscription Days" ];

		// Tags stays null when the catalog has no Tag column. It is an empty list when the column
		// exists but the cell gives no array.
		if ( row.HasColumn( "Tag" ) )
		{
			Tags = new List<string>();
			string[] tagsArray = row[ "Tag" ].StringArray();
			if ( tagsArray != null )
				Tags.AddRange( tagsArray );
		}
		
		// Only these three fixed column pairs are read, so a pack carries at most three bundle
		// items.
		TryLoadBundleItem( row, "Bundle Item 1", "Bundle Item 1 Count" );
		TryLoadBundleItem( row, "Bundle Item 2", "Bundle Item 2 Count" );
		TryLoadBundleItem( row, "Bundle Item 3", "Bundle Item 3 Count" );
	}

	/// <summary>
	/// Returns a fixed price string for the listed product IDs and "???" for any other. It never
	/// consults store data or Cost. A null productid throws, because Equals is called on it.
	/// </summary>
	public static string GetPrice(string productid) {
		if (productid.Equals ("premium_land")) {
			return "88元";
		}
		if (productid.Equals ("premium_land_2")) {
			return "328元";
		}
		if (productid.Equals ("dailypass1")) {
			return "30元";
		}
		if (productid.Equals ("medium")) {
			return "30元";
		}
		if (productid.Equals ("medium2x")) {
			return "30元";
		}
		if (productid.Equals ("tiny")) {
			return "10元";
		}
		if (productid.Equals ("tiny2x")) {
			return "10元";
		}
		if (productid.Equals ("small")) {
			return "20元";
		}
		if (productid.Equals ("small2x")) {
			return "20元";
		}
		if (productid.Equals ("large")) {
			return "68元";
		}
		if (productid.Equals ("large2x")) {
			return "68元";
		}
		if (productid.Equals ("verylarge")) {
			return "128元";
		}
		if (productid.Equals ("verylarge2x")) {
			return "128元";
		}
		if (productid.Equals ("timedbundlechest_1")) {
			return "10元";
		}
		if (productid.Equals ("timedbundlechest_2")) {
			return "10元";
		}
		if (productid.Equals ("starter_pack")) {
			return "10元";
		}
		return "???";
	}

	/// <summary>
	/// Gives the same string that GetPrice returns for starter_pack, whatever this instance holds.
	/// </summary>
	public string GetPriceStarterPack()
	{
		return "10元";
	}

	/// <summary>
	/// Returns a fixed bonus label for the listed IDs and a single double-byte space for every
	/// other ID, tiny included.
	/// </summary>
	public static string GetDescription(string productid) {
		if (productid.Equals ("medium")) {
			return "额外+100%";
		}
		if (productid.Equals ("medium2x")) {
			return "额外+220%";
		}
		if (productid.Equals ("tiny2x")) {
			return "额外+60%";
		}
		if (productid.Equals ("small")) {
			return "额外+25%";
		}
		if (productid.Equals ("small2x")) {
			return "额外+100%";
		}
		if (productid.Equals ("large")) {
			return "额外+194%";
		}
		if (productid.Equals ("large2x")) {
			return "额外+370%";
		}
		if (productid.Equals ("verylarge")) {
			return "额外+337%";
		}
		if (productid.Equals ("verylarge2x")) {
			return "额外+460%";
		}
		return "　";
	}

	public bool IsPremiumLand
	{
		get { return UnityID.Equals( "premium_land" ); }
	}

	public bool IsPremiumLand2
	{
		// Either variant counts, and GetPremiumLand2Definition chooses between them by app config
		// state.
		get { return ( UnityID.Equals( "premium_land_2a" ) || UnityID.Equals( "premium_land_2b" ) ); }
	}

	public bool IsStarterPack
	{
		get { return UnityID.Equals( "starter_pack" ); }
	}

	public bool IsAlarmBonus
	{
		// Ordinal comparison, so the prefix match does not depend on culture.
		get { return UnityID.StartsWith( "alarm_bonus_", StringComparison.Ordinal ); }
	}

	public bool IsEventOffer
	{
		get { return UnityID.Equals( "event_offer" ); }
	}

	public bool IsTimedBundle
	{
		get { return UnityID.StartsWith( "timedbundlechest_" ); }
	}

	public bool IsSubscription
	{
		get { return SubscriptionDays > 0; }
	}

	private void TryLoadBundleItem(ExcelRow row, string headerItemID, string headerItemCount )
	{
		// An empty item cell adds nothing, and an empty count cell gives a count of 1.
		if ( !row[ headerItemID ].HasValue )
			return;

		string itemID = (string) row[ headerItemID ];
		int itemCount = 1;
		if ( row[ headerItemCount ].HasValue )
			itemCount = (int) row[ headerItemCount ];

		BundleItems.Add( new BundleItem( itemID, BundleItemType.IN_GAME_ITEM, itemCount ) );
	}

	/// <summary>
	/// Kept until SetLocalizedNameAndCost replaces it with the store's price.
	/// </summary>
	public string LocalizedCost = "111111";
	public string LocalizedProductName = "　";	// Using a double byte character to prevent a japanese version crash.

	public void SetLocalizedNameAndCost(Product item)
	{
		// An empty store price falls back to a fixed string, while the title is copied as given.
		LocalizedCost = ( item.metadata.localizedPriceString != string.Empty ) ?
			item.metadata.localizedPriceString :
				"333333";

		LocalizedProductName = item.metadata.localizedTitle;
	}

	//------------------------------------------------------------------------
	// Static Members
	//------------------------------------------------------------------------

	public static List<PremiumCurrencyPackDefinition> Definitions = new  List<PremiumCurrencyPackDefinition> ();
	public static UberDictionary<String, PremiumCurrencyPackDefinition> DefinitionMap = new UberDictionary<string, PremiumCurrencyPackDefinition> ("DefinitionMap", "PremiumCurrencyPackDefinition" );

	/// <summary>
	/// Rows are appended to the static collections. Calling this twice adds no duplicates, because
	/// IDs already mapped are skipped, though every row is parsed again.
	/// </summary>
	public static void LoadDefinitions()
	{
		ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );

		foreach ( ExcelRow row in db.Rows )
		{
			// Rows without an AppleID are dropped before parsing, so their prefabs are never
			// looked up.
			if ( !row[ "AppleID" ].HasValue )
			{
				continue;
			}
			// The whole definition, prefab lookups included, is built before the tag filter
			// decides whether to keep it.
			PremiumCurrencyPackDefinition definition = new PremiumCurrencyPackDefinition( row );
			// Only add store items if they have a valid tag.
			if ( GGIAPStoreHelper.IsValidTag( definition.Tags ) && !DefinitionMap.ContainsKey( definition.UnityID ) )
			{
				Definitions.Add( definition );
				DefinitionMap.Add( definition.UnityID, definition );
			}
		}


	}

	public static void UpdateWithRemoteStoreData()
	{
		ProductCollection iapProductCollection = Billing.RemoteStoreProducts;
		// With no store products, nothing is changed and every definition keeps its earlier cost
		// and name.
		if ( iapProductCollection == null || iapProductCollection.all == null || iapProductCollection.all.Length == 0 )
		{
			GuiManager.ErrorMessage( "Could not update PremiumCurrencyPackDefinitions with remote store data. Data was null or empty." );
			return;
		}

		foreach ( Product item in iapProductCollection.all )
		{
			string id = item.definition.id;
			// A store product with no matching definition is reported and skipped. A definition
			// with no store product keeps its earlier values.
			if ( !DefinitionMap.ContainsKey( id ) )
			{
				GuiManager.ErrorMessage( "Premium Currency Pack Definition not found for: " + id );
				continue;
			}

			PremiumCurrencyPackDefinition definition = DefinitionMap[ id ];

			definition.SetLocalizedNameAndCost( item );
		}
	}

	public static PremiumCurrencyPackDefinition GetPremiumLandDefinition()
	{
		return DefinitionMap[ "premium_land" ];
	}

	public static PremiumCurrencyPackDefinition GetPremiumLand2Definition()
	{
		// State 1 picks premium_land_2a, and any other value picks premium_land_2b.
		int state = MergeDragonsAppConfig.PREMIUM_LAND_2_STATE;
		if ( state == 1 )
			return DefinitionMap[ "premium_land_2a" ];

		return DefinitionMap[ "premium_land_2b" ];
	}

	public static PremiumCurrencyPackDefinition GetStarterPackDefinition()
	{
		return DefinitionMap[ "starter_pack" ];
	}

	public static PremiumCurrencyPackDefinition GetTimedEventOffer()
	{
		return DefinitionMap[ "event_offer" ];
	}

	public static PremiumCurrencyPackDefinition GetBundlePackDefinition( string i_bundlePremiumPackID )
	{
		// A null or empty ID returns null without a lookup, unlike the other getters, which index
		// the map directly.
		return String.IsNullOrEmpty( i_bundlePremiumPackID ) ? null : DefinitionMap[ i_bundlePremiumPackID ];
	}

	public static PremiumCurrencyPackDefinition GetTimedBundleChestDefinition( string id )
	{
		return DefinitionMap[ id ];
	}
}
