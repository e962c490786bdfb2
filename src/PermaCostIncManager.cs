/*
 * Tracks a running total per tag in a static dictionary, raised each time an item with that tag is
 * bought. Unknown tags read as 0. The dictionary object itself is handed to the save data and
 * taken back from it.
 */
using UnityEngine;

public static class PermaCostIncManager
{
    #region vars
    public static UberDictionary<string, int> PermaIncrements = new UberDictionary<string, int>( "PermaIncrements", "PermaCostIncManager.cs" );
    #endregion

    #region public
    public static int GetIncrementValue( string tag )
    {
        if ( !PermaIncrements.ContainsKey( tag ) )
        {
            return 0;
        }
        return PermaIncrements[tag];
    }

    public static void ItemPurchasedWithIncrementTag( string tag, int incrementAmount )
    {
        if ( !PermaIncrements.ContainsKey( tag ) )
        {
            // Seeds 0 so that the first purchase stores just its increment; increments of 5 then 3
            // give 8.
            PermaIncrements.Add( tag, 0 );
        }
        PermaIncrements[tag] = PermaIncrements[tag] + incrementAmount;
    }
    #endregion

    #region save/load stuff
    public static SaveData_PermaCostIncs GetSaveDataObject()
    {
        SaveData_PermaCostIncs saveObject = new SaveData_PermaCostIncs();
        // Shares the live dictionary, so later purchases also change this save object.
        saveObject.PermaIncrements = PermaIncrements;
        return saveObject;
    }

    public static void InitFromSaveData( SaveData_PermaCostIncs data )
    {
        // Replaces the whole dictionary with the save's instance.
        PermaIncrements = data.PermaIncrements;
    }
    #endregion
}
