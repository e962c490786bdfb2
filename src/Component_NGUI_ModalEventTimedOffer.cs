/*
 * Shows a timed event offer popup: the transition starts, then the gold, gem and resource amounts
 * appear as "+N", with the price text as given and the resource icon named by resourceId. Hide and
 * Purchase both close it through the same transitioner.
 */
using BrataRen.MergeDragons;
using UnityEngine;



public class Component_NGUI_ModalEventTimedOffer : MonoBehaviour
{
	public Component_NGUI_UITransition m_transitioner;

	public UILabel goldAmountLabel;
	public UILabel gemAmountLabel;
	public UILabel resourceAmountLabel;

	public UISprite resourceIcon;

	public UILabel priceLabel;
	public UILabel discountLabel;

	public void Show(GGTimedEventOffer eventOffer, string resourceId, string price)
	{
		m_transitioner.Show();

		goldAmountLabel.text = string.Format( "+{0}", eventOffer.goldAmount );
		gemAmountLabel.text = string.Format( "+{0}", eventOffer.gemAmount );
		resourceAmountLabel.text = string.Format( "+{0}", eventOffer.resourceAmount );

		priceLabel.text = price;

		resourceIcon.spriteName = resourceId;
	}

	public void Hide()
	{
		m_transitioner.Hide();
	}

	public void Purchase()
	{
		// The purchase goes to the store and the popup closes without waiting for a result.
		Billing.Instance.TryMakePurchase( PremiumCurrencyPackDefinition.GetTimedEventOffer() );
		Hide();
	}
}
