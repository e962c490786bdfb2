/*
 * Collects work on an owner object toward a total and shows an in-world progress bar while work
 * keeps arriving. AddWorkProgress attaches the bar, and Update removes it after more than two
 * frames without new work.
 */
using UnityEngine;

public class WorkableOn : MonoBehaviour
{
    public float WorkProgress;
    public float PercentDone
    {
        get
        {
            // Example: 0.5 of 2 gives 0.25; it can go past 1 when the added work overshoots the
            // total.
            return WorkProgress / TotalWorkNeededToFinish;
        }
    }
    public bool Done
    {
        get
        {
            return WorkProgress >= TotalWorkNeededToFinish;
        }
    }

    public float TotalWorkNeededToFinish = 1f;

    public DrawnObject m_owner;
    private Component_ProgressMeter m_progressMeter;

    private int m_updatesSinceLastProgress = 0;

    /// <summary>
    /// Sets m_owner, which AddWorkProgress needs before it can attach a bar.
    /// </summary>
    public void Init(float workNeededToFinish)
    {
        TotalWorkNeededToFinish = workNeededToFinish;
        m_owner = GetComponent<DrawnObject>();
    }

    private void Update()
    {
        m_updatesSinceLastProgress++;

        // Destroy Progress Meter
        if (m_progressMeter != null && m_updatesSinceLastProgress > 2)
        {
            m_progressMeter.DetachProgressBar();
            m_progressMeter = null;
        }
    }

    #region Public Interface

    public void AddWorkProgress(float progress)
    {
        // Work is added before the Done check, so the call that completes the work adds its amount
        // but attaches no bar.
        WorkProgress += progress;

        if (Done)
            return;

        m_updatesSinceLastProgress = 0;
        if (m_progressMeter == null)
			m_progressMeter = m_owner.AttachProgressBar("NGUI_InWorld_ProgressMeter_Build", Callback_UpdateProgressMeter);
    }

    #endregion

    #region Callbacks

    public void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
    {
        // Each bar refresh reads the current fraction of work done.
        uiProgressBar.value = PercentDone;
    }

    #endregion
}
