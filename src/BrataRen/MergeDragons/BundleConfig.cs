/*
 * Describes a purchasable bundle: its BundlePurchaseType, gem cost, premium pack and in-game item
 * ids, a duration in seconds and an expired-bundle id. The setters are private, so the values are
 * fixed once the constructor runs.
 */
namespace BrataRen.MergeDragons {
	public class BundleConfig {
		public BundleConfig(BundlePurchaseType i_purchaseType, int i_gemCost, string i_premiumPackID, string i_inGameItemID, double i_expireSeconds, string i_expiredBundleId) {
			PurchaseType = i_purchaseType;
			GemCost = i_gemCost;
			PremiumPackID = i_premiumPackID;
			InGameItemID = i_inGameItemID;
			ExpireSeconds = i_expireSeconds;
			ExpiredBundleId = i_expiredBundleId;
		}

		public BundlePurchaseType PurchaseType {
			get;
			private set;
		}

		public int GemCost {
			get;
			private set;
		}

		public string PremiumPackID {
			get;
			private set;
		}

		public string InGameItemID {
			get;
			private set;
		}

		public double ExpireSeconds {
			get;
			private set;
		}

		public string ExpiredBundleId {
			get;
			private set;
		}
	}
}
