/*
 * Show refreshes the amount label and the fill bar for m_currencyType from Currencies, then runs
 * the transition.
 */
using UnityEngine;

public class Component_NGUI_ModalCurrencyInfo : MonoBehaviour 
{
	public CurrencyID m_currencyType;

	public UILabel Label_CurrentAmount;
	public UISlider Slider_CurrencyBar;

	public Component_NGUI_UITransition m_transitioner;

	public void Show()
	{
		SetInfo();
		m_transitioner.Show();
	}

	void SetInfo()
	{
		int curAmount = Currencies.CurrencyAmounts[m_currencyType];
		int curMaxAmount = Currencies.CurrencyCaps[m_currencyType];

		Label_CurrentAmount.text = string.Format("{0:n0}",curAmount) + " / " + string.Format("{0:n0}", curMaxAmount);
		// The float casts avoid integer division, so 250 of 1000 gives 0.25 instead of 0.
		Slider_CurrencyBar.value = (float)curAmount / (float)curMaxAmount;
	}
}
