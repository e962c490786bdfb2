/*
 * Shows the popup that announces an event, in one of two modes: a teaser with a countdown and an
 * OK button, or an entry prompt with a Play button. Show stores the mode and both callbacks,
 * starts the transition and fills in the labels. The button handlers then act on the stored mode.
 */
using System;
using BrataRen.MergeDragons;
using UnityEngine;


public class Modal_EventEntry : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel buttonLabel;
    public UILabel timeLabel;

    public GameObject timeContainer;

    public UILabel EventDescription;
    public UISprite TeaserImage;
    
    public Component_NGUI_UITransition m_transitioner;

    bool isTeaser;
    Action cancelCallback;
    Action enterLevelCallback;
    
    public void Show(string eventName, bool isTeaser, string timeRemaining, Action enterLevelCallback, Action cancelCallback, string spriteName)
    {
        this.isTeaser = isTeaser;
        this.cancelCallback = cancelCallback;
        this.enterLevelCallback = enterLevelCallback;

        m_transitioner.Show();

        titleLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Title, eventName);
        // The description format string also takes the event name.
        EventDescription.text = string.Format(I2.Loc.ScriptLocalization.Script.Thanksgiving_Event_Pre_Event_Popup_Desc, eventName);

        TeaserImage.spriteName = spriteName;

        if(isTeaser)
        {
            timeContainer.SetActive(true);
            timeLabel.text = timeRemaining;
            buttonLabel.text = I2.Loc.ScriptLocalization.Script.Button_Okay;
        }
        else
        {
            timeContainer.SetActive(false);
            buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Play;
        }
    }
    
    public void Hide()
    {
        m_transitioner.Hide();
    }

    /// <summary>
    /// A teaser only closes. An entry prompt runs the enter callback without hiding itself.
    /// </summary>
    public void OnAffirmativeButtonClick()
    {
        if(isTeaser)
            Hide();
        else if(enterLevelCallback != null)
            enterLevelCallback();
    }
    
    /// <summary>
    /// Cancel always hides the popup; only an entry prompt also runs the cancel callback, after the
    /// hide.
    /// </summary>
    public void OnCancelClick()
    {
        if(isTeaser)
            Hide();
        else
        {
            Hide();
            if(cancelCallback != null)
                cancelCallback();
        }
    }
}
