/*
 * Energy info dialog that refreshes every frame. It shows the current energy amount and either a
 * full message or the countdown to the next energy, and disables the refill button while energy is
 * full.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class Component_NGUI_ModalEnergyInfo : MonoBehaviour
{
    public UILabel EnergyCount;
    public UILabel EnergyCountdown;
    public UIButton ButtonRefill;
    public Component_NGUI_UITransition m_transitioner;

    void Update()
        => UpdateState();

    void UpdateState()
    {
        EnergyCount.text = Currencies.Energy.ToString();

        var isFull = Currencies.IsFull(CurrencyID.Energy);

        if(isFull)
        {
            EnergyCountdown.text = I2.Loc.ScriptLocalization.Script.Dialog_Energy_Full;

            // isEnabled is only written when it actually changes, not on every frame.
            if(ButtonRefill.isEnabled)
                ButtonRefill.isEnabled = false;
        }
        else
        {
            // The countdown is shown without leading zeros and limited to two time sections.
            EnergyCountdown.text = Currencies.s_nextEnergyTime.GetDisplayStringOfCountdown(addLeadingZeros: false, numberOfSignificantSections: 2);

            if(!ButtonRefill.isEnabled)
                ButtonRefill.isEnabled = true;
        }
    }

    public void Event_OkayClicked()
    {
        GGAnalyticsHelper.SendUIEvent("EnergyInfo", "Okay");

        m_transitioner.Hide();
    }

    public void Event_RefillClicked()
    {
        GGAnalyticsHelper.SendUIEvent("EnergyInfo", "Refill");

        // The dialog is hidden before the refill dialog opens.
        m_transitioner.Hide();
        Currencies.ShowRefillEnergyDialog();
    }

    public void Event_Show()
        => m_transitioner.Show();
}
