// Stands in for the YCool channel SDK: the pay client (namespace YCoolSDK.ChannelSDK.Common: ChannelClient,
// ProductInfo), the ad client (YCoolSDK.ChannelAds.Common: ChannelAdsClient) and its log helper
// (YCoolSDK.Channel: YcoolUtils). A plain stand-in, not a rebuild of the channel's services:
// - pay answers unpaid: InitiatePurchase raises OnPurchaseFailed, and CheckPay finds no unfinished order;
// - ads: there is never an ad to show: creating or loading an ad node raises OnAdFailedToLoad, IsLoaded is false;
// - the channel's own screens (activities, version check, tips) are not there; ShowTips/ShowMsg only log.
//
// Test-only: StandInChannelPay.ApproveNextPurchase(productId) makes the next InitiatePurchase of that product id
// succeed (OnPurchaseSuccess with Message = the product id), once. Nothing else makes a payment succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace YCoolSDK.ChannelSDK.Common
{
	public class ChannelEventArgs : EventArgs
	{
		public ChannelEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}

	public class ProductInfo
	{
		public ProductInfo(string id, string name, string description, string price)
		{
			Id = id;
			Name = name;
			Description = description;
			Price = price;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public string Price { get; private set; }
	}

	/// <summary>
	/// Test-only: lets a test's own call make one payment succeed.
	/// </summary>
	public static class StandInChannelPay
	{
		private static readonly List<string> s_approved = new List<string>();

		/// <summary>
		/// The next InitiatePurchase of this product id succeeds (once).
		/// </summary>
		public static void ApproveNextPurchase(string productId)
		{
			s_approved.Add(productId);
		}

		internal static bool TakeApproval(string productId)
		{
			return s_approved.Remove(productId);
		}
	}

	/// <summary>
	/// Hands the pay answers to the game on the next frame (an object of its own that lives through scenes).
	/// </summary>
	public class ChannelPayAnswers : MonoBehaviour
	{
		private static ChannelPayAnswers s_instance;
		private readonly Queue<Action> _pending = new Queue<Action>();

		internal static void Enqueue(Action answer)
		{
			if (s_instance == null)
			{
				var host = new GameObject("ChannelPayAnswers");
				DontDestroyOnLoad(host);
				s_instance = host.AddComponent<ChannelPayAnswers>();
			}
			s_instance._pending.Enqueue(answer);
		}

		void Update()
		{
			int count = _pending.Count;
			for (int i = 0; i < count; i++)
				_pending.Dequeue()();
		}
	}

	public class ChannelClient
	{
		public event EventHandler<ChannelEventArgs> OnInitializeFailed;
		public event EventHandler<ChannelEventArgs> OnPurchaseSuccess;
		public event EventHandler<ChannelEventArgs> OnPurchaseFailed;
		public event EventHandler<ChannelEventArgs> OnResumePurchase;

		public void InitStoreClient()
		{
		}

		/// <summary>
		/// Looks for paid orders that were never delivered; there are none.
		/// </summary>
		public void CheckPay()
		{
		}

		/// <summary>
		/// Unpaid unless a test approved this product id: OnPurchaseFailed, else OnPurchaseSuccess; the message is the
		/// product id. As from the channel's own pay screen, the answer comes back later: on the next frame.
		/// </summary>
		public void InitiatePurchase(ProductInfo product)
		{
			bool paid = StandInChannelPay.TakeApproval(product.Id);
			ChannelPayAnswers.Enqueue(() =>
			{
				if (paid)
				{
					if (OnPurchaseSuccess != null)
						OnPurchaseSuccess(this, new ChannelEventArgs(product.Id));
				}
				else if (OnPurchaseFailed != null)
				{
					OnPurchaseFailed(this, new ChannelEventArgs(product.Id));
				}
			});
		}

		/// <summary>
		/// The channel's exit: the game quits.
		/// </summary>
		public void OnExit()
		{
			Application.Quit();
		}

		public void ShowTips(string msg)
		{
			Debug.Log(msg);
		}

		public void ShowMsg(string msg)
		{
			Debug.Log(msg);
		}

		public void SetToutiaoRegister()
		{
		}

		public void CheckVersionUpdate()
		{
		}

		public void IntentToActivity()
		{
		}

		public void IntentToActivityOnce()
		{
		}

		public void IntentToActivityWorld()
		{
		}

		public void IntentToGiftActivity()
		{
		}

		/// <summary>
		/// A call into the channel's native side, which is not there.
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
		}
	}
}

namespace YCoolSDK.ChannelAds.Common
{
	public class ChannelAdsEventArgs : EventArgs
	{
		public ChannelAdsEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}

	public class ChannelAdsClient
	{
		private string _nodeIndex;

		public event EventHandler<ChannelAdsEventArgs> OnAdLoaded;
		public event EventHandler<ChannelAdsEventArgs> OnAdFailedToLoad;
		public event EventHandler<ChannelAdsEventArgs> OnAdOpening;
		public event EventHandler<ChannelAdsEventArgs> OnAdClosed;
		public event EventHandler<ChannelAdsEventArgs> OnAdRewarded;

		/// <summary>
		/// Creates the ad node and loads it; there is no ad, so OnAdFailedToLoad.
		/// </summary>
		public void CreateChannelAds(string nodeIndex)
		{
			_nodeIndex = nodeIndex;
			LoadChannelAds();
		}

		public void LoadChannelAds()
		{
			if (OnAdFailedToLoad != null)
				OnAdFailedToLoad(this, new ChannelAdsEventArgs("no ad for node " + _nodeIndex));
		}

		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>
		/// Nothing is loaded, so nothing opens.
		/// </summary>
		public void ShowChannelAds()
		{
		}
	}
}

namespace YCoolSDK.Channel
{
	public static class YcoolUtils
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}
	}
}
