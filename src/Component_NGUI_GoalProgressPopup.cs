/*
 * Shows a goal progress popup unless the current level is already complete. It shows either the
 * complete or the progress label, writes the count text with a trailing space, and starts the
 * fade-in through the transition component fetched in Start.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_GoalProgressPopup : MonoBehaviour
{
    #region VARIABLES
    public UILabel m_progressText;
    public UILabel m_completeText;
    public UILabel m_labelCount;
    Component_NGUI_UITransition m_transitioner;
    #endregion

    // Use this for initialization
    void Start()
    {
        m_transitioner = GetComponent<Component_NGUI_UITransition>();
    }

    public void Show(string countText, bool isComplete)
    {
        if (Game.Instance.CurrentLevel.State == LevelStateID.Complete)
            return;

        if (isComplete)
        {
            m_completeText.gameObject.SetActive(true);
            m_progressText.gameObject.SetActive(false);
        }
        else
        {
            m_progressText.gameObject.SetActive(true);
            m_completeText.gameObject.SetActive(false);
        }

        m_labelCount.text = countText + " ";

        m_transitioner.Show();
    }
}
