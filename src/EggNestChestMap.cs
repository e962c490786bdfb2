/*
 * Loads a map from egg prefab names to EggNestChestSet rows, then resolves an egg's chest or nest
 * vault to a MatchObjectDefinition. Both lookups return null when the egg has no row or when its
 * set flags that entry as empty.
 */
using UnityEngine;

public class EggNestChestMap 
{
	////////////////////////////
	// static

	private const string k_resourceFileName = "_Data_EggNestChestMap";
	private const string k_TabName = "EggNestChestMap";

	public EggNestChestMap(){}

   public static UberDictionary<string, EggNestChestSet> Map = new UberDictionary<string, EggNestChestSet>("Map", "EggNestChestMap.cs");	// key: Egg name

   public static void Load()
	{
		ExcelTextDatabase r_excel = new ExcelTextDatabase( k_resourceFileName, k_TabName );
		
		foreach( ExcelRow r_row in r_excel.Rows )
		{
         string r_EggPrefab = (string)r_row["Egg"];
			// Rows with an empty Egg cell are skipped, so only named eggs become keys.
			if( r_EggPrefab == string.Empty )
				continue;
			
			EggNestChestSet r_definition = new EggNestChestSet( r_EggPrefab, r_row );
			
			Map.Add( r_EggPrefab, r_definition );			
		}
	}
	
	public static MatchObjectDefinition TryGetChestDefinition( string forEgg )
	{
		if( !Map.ContainsKey( forEgg ) )
			return null;

		if (Map[forEgg].NullChest)
			return null;

		// The chest prefab name must be a key in MatchObjectDefinition.Definitions, or this
		// indexer lookup fails.
		return MatchObjectDefinition.Definitions[ Map[ forEgg ].EggChestPrefabName ];
   }

   public static MatchObjectDefinition TryGetVaultDefinition(string forEgg)
   {
      if (!Map.ContainsKey(forEgg))
         return null;

      if ( Map[forEgg].NullVault)
         return null;

      return MatchObjectDefinition.Definitions[ Map[ forEgg ].NestVaultPrefabName ];
      
   }
}
