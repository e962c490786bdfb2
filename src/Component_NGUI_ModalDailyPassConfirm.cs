using UnityEngine;
using I2.Loc;

/// <summary>
/// Confirmation before buying a daily pass subscription: how many days of how many gems, at what
/// price. Confirming hands the pack to the store; the pass starts only when the store reports the
/// purchase.
/// </summary>
public class Component_NGUI_ModalDailyPassConfirm : MonoBehaviour
{
	public UILabel Label_Days;
	public UILabel Label_Price;
	public Component_NGUI_DrawnObjectIcon m_iconContainer;
	public Component_NGUI_UITransition m_transitioner;

	PremiumCurrencyPackDefinition m_packDefinition;

	public void ShowForSubscription( PremiumCurrencyPackDefinition def )
	{
		if( !def.IsSubscription )
		{
			GuiManager.ErrorMessage( "Daily pass confirmation opened for a pack that isn't a subscription: " + def.UnityID );
			return;
		}

		m_packDefinition = def;
		Label_Days.text = def.SubscriptionDays + " " + ScriptLocalization.Script.Days + " x " + def.NumberOfGems;
		Label_Price.text = def.LocalizedCost;
		if( def.IconPrefab != null )
			DrawnObject.CreateIcon_ForNGUI( def.IconPrefab, m_iconContainer, false );

		m_transitioner.Show();
	}

	public void Event_ConfirmClicked()
	{
		m_transitioner.Hide();

		if( m_packDefinition != null )
			Billing.Instance.TryMakePurchase( m_packDefinition );
	}

	public void Event_CancelClicked()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent( "DailyPassConfirm", "Cancel" );
		m_transitioner.Hide();
	}
}
