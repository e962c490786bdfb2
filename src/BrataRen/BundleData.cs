/*
 * Holds one bundle's ID, name and description localization keys, type, config, enable config and
 * item list. The constructor sets every value, and the property setters are private. After
 * construction the only change is appending through AddBundleItem.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace BrataRen
{
	namespace MergeDragons
	{
		public class BundleData
		{
			//------------------------------------------------------------------------
			// Member Functions

			public BundleData( string i_id, string i_nameLocKey, string i_descriptionLocKey, BundleType i_type, BundleConfig i_config, BundleEnableConfig i_enableConfig, List< BundleItem > i_bundleItems )
			{
				ID = i_id;
				NameLocKey = i_nameLocKey;
				DescriptionLocKey = i_descriptionLocKey;
				Type = i_type;
				Config = i_config;
				EnableConfig = i_enableConfig;
				// The list reference is stored as passed, so the caller and this object share one
				// list, and items added later appear in both.
				BundleItems = i_bundleItems;
			}

			//------------------------------------------------------------------------
			// Getters Properties

			public string ID
			{
				get;
				private set;
			}

			public string NameLocKey
			{
				get;
				private set;
			}

			public string DescriptionLocKey
			{
				get;
				private set;
			}

			public BundleType Type
			{
				get;
				private set;
			}

			public BundleConfig Config
			{
				get;
				private set;
			}

			public BundleEnableConfig EnableConfig
			{
				get;
				private set;
			}

			public List<BundleItem> BundleItems
			{
				get;
				private set;
			}

			public void AddBundleItem( BundleItem i_bundleItem )
			{
				// A bundle built with a null item list gets an empty list on the first add, so
				// appending works either way.
				if ( BundleItems == null )
					BundleItems = new List< BundleItem >();

				BundleItems.Add( i_bundleItem );
			}
		}
	}
}
