/*
 * Holds a weighted random picker and the row behind one premium currency pack in the shop menu.
 * ChanceBag keeps its items alongside a running total weight, which Add and Remove keep in step,
 * and RandomPair walks the cumulative weights against one random draw. The row is filled by
 * SetInfo, which sets the price, name, gem amount, icon and bundle slots, then applies the
 * sold-out state. UpdateAfterMenuReopened re-runs only that sold-out step. A press starts payment
 * for the pack's UnityID, so SetInfo must have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;


public class ChanceBag<T>
{
	/// <summary>
	/// Items are kept in insertion order, and RandomPair relies on that order to decide which slice
	/// of the cumulative range each item owns.
	/// </summary>
	private List<ChanceBagPair<T>> m_items = new List<ChanceBagPair<T>>();

	/// <summary>
	/// Sum of all weights in m_items, used as the upper bound of the random draw.
	/// </summary>
	private float m_totalWeight;

	public ChanceBag(T item1, float weight1)
	{
		Add(item1,weight1);
	}

	public ChanceBag(T item1, float weight1, T item2, float weight2)
	{
		Add(item1,weight1);
		Add(item2,weight2);
	}

	public ChanceBag(T item1, float weight1, T item2, float weight2, T item3, float weight3)
	{
		Add(item1, weight1);
		Add(item2, weight2);
		Add(item3, weight3);
	}

	public ChanceBag(T item1, float weight1, T item2, float weight2, T item3, float weight3, T item4, float weight4)
	{
		Add(item1,weight1);
		Add(item2,weight2);
		Add(item3,weight3);
		Add(item4,weight4);
	}

	public ChanceBag(T item1, float weight1, T item2, float weight2, T item3, float weight3, T item4, float weight4, T item5, float weight5)
	{
		Add(item1,weight1);
		Add(item2,weight2);
		Add(item3,weight3);
		Add(item4,weight4);
		Add(item5,weight5);
	}

	/// <summary>
	/// Each given pair is copied into a new pair by Add, so the stored pairs are different objects
	/// from the ones passed in.
	/// </summary>
	public ChanceBag(params ChanceBagPair<T>[] pairs)
	{
        foreach (ChanceBagPair<T> p in pairs)
        {
			Add(p.Item, p.Weight);
		}
	}

	public int Count {
		get {
			return m_items.Count;
		}
	}

	public bool HasElements {
		get {
			return m_items.Count > 0;
		}
	}

	public void Add(T item, float weight)
	{
		m_items.Add(new ChanceBagPair<T>(item, weight));
		m_totalWeight += weight;
	}

	/// <summary>
	/// List.Remove compares by reference because ChanceBagPair doesn't override Equals. Only a pair
	/// taken from this bag, such as one returned by RandomPair, is matched.
	/// </summary>
	public void Remove(ChanceBagPair<T> pair)
	{
		m_items.Remove(pair);
		m_totalWeight -= pair.Weight;
	}

	/// <summary>
	/// Returns default(T) when RandomPair finds nothing, as with an empty bag. For a value type,
	/// that result looks the same as a stored item equal to default.
	/// </summary>
	public T Random()
	{
		ChanceBagPair<T> result = RandomPair();

		if(result == null)
		{
			return default(T);
		}
		else
		{
			return result.Item;
		}
	}

	/// <summary>
	/// Draws one number between 0 and the total, then adds weights in order until the running sum
	/// reaches it. With A=1 and B=3 (total 4), a draw of 0.7 stops at A (sum 1), while 2.5 passes A
	/// and stops at B (sum 4), so B owns three quarters of the range. An empty bag skips the loop
	/// and returns null.
	/// </summary>
	public ChanceBagPair<T> RandomPair()
	{
		float randomWeight = Globals.Random(0.0f,m_totalWeight);
		float previousWeight = 0.0f;

		foreach(ChanceBagPair<T> candidatePair in m_items)
		{
			previousWeight += candidatePair.Weight;
			// Uses <=, so a draw that lands exactly on a boundary goes to the earlier item, and a
			// draw equal to the total still lands on the last item.
			if(randomWeight<=previousWeight)
			{
				return candidatePair;
			}
		}

		return null;
	}
}

public class ChanceBagPair<T>
{
	public T Item;
	public float Weight;

	public ChanceBagPair(T item, float weight)
	{
		Item = item;
		Weight = weight;
	}
}

public class Component_NGUI_PremiumMenuScrollItem : MonoBehaviour
{
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_mainIcon;
	public UILabel m_premiumCurrencyAmount;
	public UILabel m_premiumCurrencyAmount_small;
	public UILabel m_productName;
	public UILabel m_cost;

	/// <summary>
	/// Name labels for the bundle slots, indexed in step with drawnObjectIcons; SetInfo writes up
	/// to three of them.
	/// </summary>
	public List<UILabel> names;
	public List<Component_NGUI_DrawnObjectIcon> drawnObjectIcons;

	public GameObject m_sizzleLabelObj;
	public UILabel m_sizzleLabel;

	public GameObject m_starEmblem;
	public GameObject m_soldOut;
    public GameObject m_bonusObjectLabel;
    public GameObject m_emptyBundleDecor;

	private static Color k_colorNormal = new Color(0.88f, 1.0f, 0.93f);
	/// <summary>
	/// Becomes the button's default colour for limit-to-one and subscription packs.
	/// </summary>
	private static Color k_colorDarkPurple = new Color(0.453f, 0.453f, 1.0f);

	private PremiumCurrencyPackDefinition m_packDefinition;
	private AndroidJavaClass jc;
	private AndroidJavaObject jo;

	/// <summary>
	/// Starts payment for this pack, then sets the currency menu's in-pay flag; it reads
	/// m_packDefinition, so SetInfo must have run first.
	/// </summary>
	public void Event_Pressed()
	{
		Pay(m_packDefinition.UnityID);
    	Component_NGUI_PremiumCurrencyMenu.SetInPayTrue();
	}

	public void SetInfo(PremiumCurrencyPackDefinition def)
	{
        // Resets both objects to the bundle-shown state first, since the shop-state check further
        // down may flip them again.
        m_emptyBundleDecor.SetActive(false);
        m_bonusObjectLabel.SetActive(true);
		m_packDefinition = def;
		m_cost.text = PremiumCurrencyPackDefinition.GetPrice(def.UnityID);
		m_productName.text = PremiumCurrencyPackDefinition.GetDescription(def.UnityID);
		
		// n0 groups digits and drops decimals; in an English culture, 1200 becomes 1,200.
		string numberString = string.Format("{0:n0}", def.NumberOfGems);

		// Exactly one amount label is visible: the small one for subscriptions, the large one
		// otherwise.
		m_premiumCurrencyAmount_small.gameObject.SetActive(def.IsSubscription);
		m_premiumCurrencyAmount.gameObject.SetActive(!def.IsSubscription);
		
		if(def.IsSubscription)
		{
			// With 30 days and 1200 gems, this reads 30, then the localised Days word, then x
			// 1,200.
			m_premiumCurrencyAmount_small.text = def.SubscriptionDays + " " + I2.Loc.ScriptLocalization.Script.Days + " x " + numberString;
		}
		else
		{
			m_premiumCurrencyAmount.text = "+" + numberString;

		}

		SetSoldOutAndSpecialStateIfApplicable();

		// Creates the icon only the first time, so calling SetInfo again on the same row doesn't
		// add a second drawn object.
		if(m_mainIcon.HasDrawnObject == false)
		{
			DrawnObject.CreateIcon_ForNGUI(def.IconPrefab, m_mainIcon);
		}

        if (MergeDragonsAppConfig.PREMIUM_SHOP_2_STATE == MergeDragonsAppConfig.K_PREMIUM_SHOP_2_STATE_0_NONE)
        {
            m_emptyBundleDecor.SetActive(true);
            m_bonusObjectLabel.SetActive(false);
        }
        else if (MergeDragonsAppConfig.PREMIUM_SHOP_2_STATE == MergeDragonsAppConfig.K_PREMIUM_SHOP_2_STATE_1_ICON_ONLY)
        {
            int i = 0;
            // i advances only for bundle items found in MatchObjectDefinition.Definitions, so
            // recognised items fill slots 0, 1 and 2 in order with no gaps, and unknown IDs are
            // skipped.
            foreach (var bundleItem in def.BundleItems)
            {
                string objDefId = bundleItem.BundleItemID;

                if (MatchObjectDefinition.Definitions.ContainsKey(objDefId))
                {
                    // An amount of 3 shows x3 beside the icon; an amount of 1 or less shows no
                    // count.
                    if (bundleItem.Amount > 1) names[i].text = " x" + bundleItem.Amount;
                    else names[i].text = string.Empty;
                    DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(MatchObjectDefinition.Definitions[objDefId].PrefabName), drawnObjectIcons[i], false, true, RenderQueueModifierID.FRONT);
                    drawnObjectIcons[i].gameObject.transform.parent.gameObject.SetActive(true);
                    i++;
                }
            }

            // Clears the name labels of any slots left over, up to three; with one recognised
            // item, slots 1 and 2 get empty text.
            for (; i < 3; i++)
                names[i].text = string.Empty;
        }
    }

	/// <summary>
	/// Maps each listed product ID to a fixed argument set for the SDK manager's Pay call. At most
	/// one check can match any string, and an unlisted ID makes no call.
	/// </summary>
	private void Pay(string productId)  
	{
		if (productId.Equals ("dailypass1"))
        {
			YcoolSDKManager.instance.Pay("3", "VIP特权", "VIP特权", "3000");

        }
		if (productId.Equals ("medium"))
        {
			YcoolSDKManager.instance.Pay("4", "600宝石", "600宝石", "3000");

        }
        if (productId.Equals ("medium2x"))
        {
			YcoolSDKManager.instance.Pay("5", "960宝石", "960宝石", "3000");

        }
        if (productId.Equals ("tiny"))
        {
			YcoolSDKManager.instance.Pay("6", "100宝石", "100宝石", "1000");

        }
		if (productId.Equals ("tiny2x"))
        {
			YcoolSDKManager.instance.Pay("7", "160宝石", "160宝石", "1000");

        }
		if (productId.Equals ("small"))
        {
			YcoolSDKManager.instance.Pay("8", "250宝石", "250宝石", "2000");

        }
        if (productId.Equals ("small2x"))
        {
			YcoolSDKManager.instance.Pay("9", "400宝石", "400宝石", "2000");

        }
        if (productId.Equals ("large"))
        {
			YcoolSDKManager.instance.Pay("10", "2000宝石", "2000宝石", "6800");

        }
        if (productId.Equals ("large2x"))
        {
			YcoolSDKManager.instance.Pay("11", "3200宝石", "3200宝石", "6800");

        }
        if (productId.Equals ("verylarge"))
        {
			YcoolSDKManager.instance.Pay("12", "5600宝石", "5600宝石", "12800");

        }
        if (productId.Equals ("verylarge2x"))
        {
			YcoolSDKManager.instance.Pay("13", "7200宝石", "7200宝石", "12800");

        }
        if (productId.Equals ("starter_pack"))
        {
			YcoolSDKManager.instance.Pay("0", "优惠宝箱", "优惠宝箱", "1000");

        }
	}

	private void CallPay(int id, float price, string productId)
    { 
	}

	void Start()
	{
	}

	public void UpdateAfterMenuReopened()
	{
		SetSoldOutAndSpecialStateIfApplicable();
	}

	/// <summary>
	/// Derives the row's state from purchase history and DailyPass. A limit-to-one pack counts as
	/// sold out once it has ever been bought, and a subscription pack counts as sold out while
	/// DailyPass.Instance exists.
	/// </summary>
	private void SetSoldOutAndSpecialStateIfApplicable()
	{
		bool hardCoinEverPurchased = ShopSaveManager.HardCoinEverPurchased(m_packDefinition);
		bool isSoldOut = ( m_packDefinition.LimitToOne && hardCoinEverPurchased ) || (m_packDefinition.IsSubscription && DailyPass.Instance != null );
		bool isSpecial = m_packDefinition.IsSubscription && DailyPass.Instance  != null;

		// The promotional label shows only for packs that can still be bought and that have a loc
		// key.
		if(isSoldOut == false && m_packDefinition.SizzleTextLocKey != string.Empty)
		{
			m_sizzleLabel.text = I2.Loc.ScriptLocalization.Get(m_packDefinition.SizzleTextLocKey);
			m_sizzleLabelObj.SetActive(true);
		}
		else
		{
			m_sizzleLabelObj.SetActive(false);
		}

		// Limit-to-one and subscription packs get both the star emblem and the purple button
		// colour.
		m_starEmblem.SetActive(m_packDefinition.LimitToOne || m_packDefinition.IsSubscription);
		if(m_packDefinition.LimitToOne || m_packDefinition.IsSubscription)
		{
			m_button.defaultColor = k_colorDarkPurple;
		}

		// Disables the button when the pack is unavailable; the else branch hides the overlay but
		// leaves isEnabled unchanged.
		if(isSoldOut | isSpecial)
		{
			m_soldOut.SetActive(true);
			m_button.isEnabled = false;
		}
		else
		{
			m_soldOut.SetActive(false);
		}
	}
}
