/*
 * Holds a player's display name, country, ID mappings and segments, which are set only through the
 * constructor. The dictionaries are stored as given, not copied, so later changes to them show
 * through.
 */
using System.Collections.Generic;

public class PlayerProfileData
{
	public PlayerProfileData(string displayName, string country, Dictionary<string, string> idMappings, Dictionary<string, string> segments)
	{
		DisplayName = displayName;
		Country = country;
		IDMappings = idMappings;
		Segments = segments;
	}
	
	public string DisplayName
	{
		get;
		private set;
	}

	public string Country
	{
		get;
		private set;
	}

	public Dictionary<string, string> IDMappings
	{
		get;
		private set;
	}

	public Dictionary<string, string> Segments
	{
		get;
		private set;
	}
}
