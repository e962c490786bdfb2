/*
 * Shows a live event's status on a camp button. The label reads offline until Init receives a
 * definition, and after that it is refreshed every frame with time until the start or time until
 * the end. While the event is live the rays show and the timer background turns green. A finished
 * event clears the label.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class EventButton : MonoBehaviour {

    public UILabel Label;
    public GameObject Rays;
    public UISprite TimerBackground;

    private GGEventDefinition ggEventDefinition;
    private bool isOffline;

    private void Awake()
    {
        // Starts offline so the label has text before any definition arrives.
        SetOffline(true);
    }

    public void Init(GGEventDefinition ggEventDefinition)
    {
        // A null definition leaves the button offline. The definition is stored before
        // SetOffline(false), because UpdateTime reads it.
        if (ggEventDefinition != null)
        {
            this.ggEventDefinition = ggEventDefinition;
            UpdateTime();
            SetOffline(false);
        }
    }

    public bool GetIsOffline()
    {
        return isOffline;
    }

    public void SetOffline(bool isOffline)
    {
        this.isOffline = isOffline;

        if (this.isOffline)
        {
            Label.text = I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_Offline;
        }
        else
        {
            UpdateTime();
        }
    }

    private void Update()
    {
        if (!isOffline)
        {
            UpdateTime();
            
            // The event state is read twice per frame, once for the rays and once for the
            // background.
            Rays.SetActive(ggEventDefinition.GetEventState() == GGEventDefinition.EventState.Live);

            if (ggEventDefinition.GetEventState() == GGEventDefinition.EventState.Live)
            {
                TimerBackground.spriteName = "timer_BG_green";
            }
            else
            {
                TimerBackground.spriteName = "LiveEventToolTip";
            }
        }
        else
        {
            Rays.SetActive(false);
            TimerBackground.spriteName = "LiveEventToolTip";
        }
    }

    private void UpdateTime()
    {
        switch (ggEventDefinition.GetEventState())
        {
            case GGEventDefinition.EventState.Countdown:
                Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_Before, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventStarts()));
                break;
            case GGEventDefinition.EventState.Live:
                Label.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_During, GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventEnds()));
                break;
            case GGEventDefinition.EventState.Finished:
                // A finished event shows an empty label while the button stays online.
                Label.text = string.Empty;
                break;
        }
    }

    public void DisableEvents()
    {
        gameObject.SetActive(false);
    }
}
