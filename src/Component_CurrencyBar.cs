/*
 * Shows one currency as a counting number label and a fill bar. Each frame the GuiManager steps
 * the label toward the real amount. When that call returns true, the icon gets particles, a sound
 * and a punch, and the fill is forced to refresh. The fill comes from the parsed label value
 * rather than the stored amount, so the bar moves with the counting text.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_CurrencyBar : MonoBehaviour
{
    public UILabel m_valueLabel;
    public UISprite m_iconSprite;
    public UIProgressBar m_progressBar;
    public CurrencyID m_currencyType;

    /// <summary>
    /// The cap seen on the previous frame, so a change of cap alone still triggers a fill refresh.
    /// </summary>
    int m_previousMax = 0;

    int MaxValue { get { return Currencies.CurrencyCaps[m_currencyType]; } }
    int CurrencyAmount { get { return Currencies.GetCurrencyAmount(m_currencyType); } }


    // Use this for initialization
    void Start()
    {
        m_previousMax = MaxValue;
        m_valueLabel.text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:n0}", CurrencyAmount);
        Update_Fill(true);
    }

    void Update()
    {
        bool forceUpdate = Update_NumberLabel();
        Update_Fill(forceUpdate);
        m_previousMax = MaxValue;
    }

    public void Update_Fill(bool forceUpdate)
    {
        int labelValue = TryGetIntValueOfLabel();
        // Skips the work once the label has caught up with the amount and the cap is unchanged.
        if (!forceUpdate && labelValue == CurrencyAmount && MaxValue == m_previousMax)
            return;

        if (labelValue > MaxValue)
            labelValue = MaxValue;
        else if (labelValue < 0)
        {
            GuiManager.ErrorMessage("Error in " + name + ": amount (" + labelValue + ") is negative.");
            labelValue = 0;
        }

        // Example: with a cap of 100, a label of 40 gives 0.4, and a label of 250 is clamped to
        // 100 and fills to 1.
        m_progressBar.value = labelValue / (float)MaxValue;
    }

    bool Update_NumberLabel()
    {
        if (!Singleton<GuiManager>.Instance.UpdateUINumberIncrementally(m_valueLabel, CurrencyAmount, m_currencyType.ToString(), true))
            return false;

        Vector3 worldPos = GuiManager.GetWorldPositionOfGUI(m_iconSprite.gameObject);

        if (PrefabDB.s_currencyHitUIParticles.ContainsKey(m_currencyType))
            Globals.CreateUIParticles(PrefabDB.s_currencyHitUIParticles[m_currencyType], m_iconSprite.gameObject);
        if (Singleton<AudioManager>.Instance.CurrencyHitUI_SFX.ContainsKey(m_currencyType))
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.CurrencyHitUI_SFX[m_currencyType], worldPos, 1f);

        Tween.PunchScale(m_iconSprite.gameObject, "Punch " + m_currencyType.ToString(), 1f, 0.25f);
        return true;
    }

    public int TryGetIntValueOfLabel()
    {
        int labelValue = 0;
        // AllowThousands with the invariant culture reads the "{0:n0}" form written in Start, such
        // as "1,234"; a failed parse logs the error and yields 0.
        if (!int.TryParse(m_valueLabel.text, System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out labelValue))
        {
            GuiManager.ErrorMessage("Error trying to convert " + name + " number label to an int: " + m_valueLabel.text);
            return 0;
        }
        return labelValue;
    }
}
