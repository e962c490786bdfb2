/*
 * Plain data holders for a live-event gacha. Each tier carries a prefab name, a cost, min and max
 * bounds for resources and rewards, and an array of entries. Each entry pairs a reward id with a
 * weight and a quantity. The parameterless constructors let objects be created empty and filled
 * through the setters.
 */
namespace BrataRen.Framework.Services.GameBackend.LiveEvent {
	public class LiveEventGachaTierRO {
		public string PrefabName {
			get;
			set;
		}

		public int Cost {
			get;
			set;
		}

		public int MinResource {
			get;
			set;
		}

		public int MaxResource {
			get;
			set;
		}

		public int MinRewards {
			get;
			set;
		}

		public int MaxRewards {
			get;
			set;
		}

		/// <summary>
		/// A public field rather than a property. The empty constructor leaves it null, so readers
		/// have to allow for a missing array.
		/// </summary>
		public LiveEventGachaEntryRO[] Items;

		public LiveEventGachaTierRO() {
		}

		public LiveEventGachaTierRO(string i_prefabName, int i_cost, int i_minResource, int i_maxResource, int i_minRewards, int i_maxRewards, LiveEventGachaEntryRO[] i_items) {
			this.PrefabName = i_prefabName;
			this.Cost = i_cost;
			this.MinResource = i_minResource;
			this.MaxResource = i_maxResource;
			this.MinRewards = i_minRewards;
			this.MaxRewards = i_maxRewards;
			this.Items = i_items;
		}
	}


	public class LiveEventGachaEntryRO {
		public string RewardId {
			get;
			set;
		}

		public int Weight {
			get;
			set;
		}

		public int Quantity {
			get;
			set;
		}

		public LiveEventGachaEntryRO() {
		}

		public LiveEventGachaEntryRO(string i_rewardId, int i_weight, int i_quantity) {
			this.RewardId = i_rewardId;
			this.Weight = i_weight;
			this.Quantity = i_quantity;
		}
	}
}
