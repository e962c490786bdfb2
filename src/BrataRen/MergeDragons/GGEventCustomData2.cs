/*
 * Declares serializable fields for an event's extra data: leaderboard key, live event ID, standard
 * and premium spinner items, level thresholds, leaderboard rewards and generator items. It also
 * declares each reward's object, quantity, tier and required ranking. Reference fields start as
 * null.
 */
using System;
using SimpleJSON;

namespace BrataRen.MergeDragons
{
	namespace BrataRen.Game.EventsKind2
	{
		[Serializable]
		public class GGEventCustomData2 : GGEventCustomData
		{
			public string leaderboard_key = null;
			public string live_event_id = null;
			public SpinnerItem[] standard_spinner_items = null;
			public SpinnerItem[] premium_spinner_items = null;
			public int[] level_thresholds = null;
			public LeaderboardReward[] leaderboard_rewards = null;
			public GeneratorItem[] generator_items = null;
		}

		[Serializable]
		public class LeaderboardReward
		{
			public string object_id = null;
			public int quantity;
			public int tier;
			public int ranking_required;
		}
	}
}
