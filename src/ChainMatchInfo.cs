using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Follows chain reactions: a match whose outputs land next to partners and merge again, and so
/// on. A chain is keyed by the GUID of the object that led its first match, which every output
/// of the chain carries as MatchChainOriginatorGuid. The chain is open while one of its leaders
/// is still merging or one of its outputs has not yet settled (chained on, failed to chain, or
/// been merged into another match). When it closes after two or more matches, the chain text
/// pops up where the last match happened, bigger for longer chains. Every input a match pulls off
/// withered land heals the land under it.
/// </summary>
public static class ChainMatchInfo
{
	public const string k_ChainTextLocKey = "Script/ChainMatch";

	private class Chain
	{
		public int Matches;
		public int LeadersMerging;
		public Vector3 MostRecentLeaderPosition;
		public HashSet<DrawnObject> UnsettledOutputs = new HashSet<DrawnObject>();
	}

	private static Dictionary<ulong, Chain> s_chains = new Dictionary<ulong, Chain>();

	private static ulong ChainKeyOf(DrawnObject obj)
	{
		return obj.MatchChainOriginatorGuid != 0 ? obj.MatchChainOriginatorGuid : obj.GUID;
	}

	/// <summary>
	/// A leader has gathered all its inputs and is about to make its outputs.
	/// </summary>
	public static void MasterCreatedAMatch(DrawnObject matchLeader, string prefabName)
	{
		ulong key = ChainKeyOf(matchLeader);
		Chain chain;
		if (!s_chains.TryGetValue(key, out chain))
		{
			chain = new Chain();
			s_chains.Add(key, chain);
		}
		chain.UnsettledOutputs.Remove(matchLeader);
		chain.Matches++;
		chain.LeadersMerging++;
		chain.MostRecentLeaderPosition = matchLeader.DrawnObjectPosition;
		HealLandUnder(matchLeader);

		if (DEBUG.PrintMatchChains)
			Globals.LogUnityMessage("Chain " + key + ": match " + chain.Matches + " of " + prefabName);
	}

	public static void MatchOutputCreated(DrawnObject output)
	{
		Chain chain;
		if (s_chains.TryGetValue(output.MatchChainOriginatorGuid, out chain))
			chain.UnsettledOutputs.Add(output);
	}

	/// <summary>
	/// The leader has made all its outputs; the chain may close if none of them is left to settle.
	/// </summary>
	public static void MatchLeaderRetired(DrawnObject matchLeader)
	{
		ulong key = ChainKeyOf(matchLeader);
		Chain chain;
		if (!s_chains.TryGetValue(key, out chain))
			return;
		chain.LeadersMerging--;
		TryCloseChain(key, chain);
	}

	public static void ObjectFailedToChain(DrawnObject obj)
	{
		Settle(obj);
	}

	public static void PingFromNonMatchableMatchOutput(DrawnObject obj)
	{
		Settle(obj);
	}

	/// <summary>
	/// An output merged into another match as an input leaves its own chain there.
	/// </summary>
	public static void PingFromDyingMatchSlaveInput(DrawnObject obj)
	{
		HealLandUnder(obj);
		Settle(obj);
	}

	/// <summary>
	/// A match input still stands on its cells: the dead ones among them come back to life.
	/// </summary>
	private static void HealLandUnder(DrawnObject input)
	{
		if (input.m_metaCell == null)
			return;
		foreach (Cell cell in input.m_metaCell.GetCells())
			if (cell.DeathComponent != null)
				cell.DeathComponent.HealFromMatch(input);
	}

	private static void Settle(DrawnObject obj)
	{
		ulong key = obj.MatchChainOriginatorGuid;
		Chain chain;
		if (key == 0 || !s_chains.TryGetValue(key, out chain))
			return;
		if (!chain.UnsettledOutputs.Remove(obj))
			return;
		TryCloseChain(key, chain);
	}

	private static void TryCloseChain(ulong key, Chain chain)
	{
		if (chain.LeadersMerging > 0 || chain.UnsettledOutputs.Count > 0)
			return;
		s_chains.Remove(key);

		if (DEBUG.PrintMatchChains)
			Globals.LogUnityMessage("Chain " + key + " ended after " + chain.Matches + " matches.");

		if (chain.Matches >= 2)
			FloatingText.CreateChainText(k_ChainTextLocKey, chain.Matches - 1, chain.MostRecentLeaderPosition);
	}
}
