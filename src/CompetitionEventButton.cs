/*
 * Drives a side button for a competition event. It starts offline, showing a localized offline
 * message, and Init with a non-null definition switches it to live mode. While live, Update
 * rereads the competition state every frame to refresh the time text, show the rays and pick the
 * timer background. While offline, it hides the rays and uses the plain background. The lives
 * label is refreshed every frame in both modes.
 */
using UnityEngine;
using I2.Loc;

public class CompetitionEventButton : MonoBehaviour
{
    public UILabel Label;
    public GameObject Rays;
    public UISprite TimerBackground;
	public UILabel LivesLeftLabel;
	
    /// <summary>
    /// Set only by Init with a non-null value; Update and UpdateTime dereference it whenever
    /// isOffline is false.
    /// </summary>
    BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition ggEventDefinition;

    bool isOffline;

    void Awake()
    {
        SetOffline(true);
    }

    public void Init(BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition ggEventDefinition)
    {
        // A null definition leaves the button as it was, which is offline after Awake.
        if (ggEventDefinition != null)
        {
            this.ggEventDefinition = ggEventDefinition;

            UpdateTime();

            SetOffline(false);
			
			LivesLeftLabel.text = Currencies.Life.ToString();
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
            Label.text = ScriptLocalization.Script.Event_Camp_Side_Button_Offline;
        else
            UpdateTime();
    }

    void Update()
    {
        if (!isOffline)
        {
            UpdateTime();

            Rays.SetActive(ggEventDefinition.GetCompetitionState() == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Live);

            // The green timer background appears only while the competition is Live; Countdown and
            // Finished both use the tooltip sprite.
            if (ggEventDefinition.GetCompetitionState() == BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Live)
                TimerBackground.spriteName = "timer_BG_green";
            else
                TimerBackground.spriteName = "LiveEventToolTip";
        }
        else
        {
            Rays.SetActive(false);
            TimerBackground.spriteName = "LiveEventToolTip";
        }
		
		LivesLeftLabel.text = Currencies.Life.ToString();
    }

    void UpdateTime()
    {
        // Countdown shows the time until start, Live the time until end, and Finished clears the
        // text; any other state leaves the previous text in place.
        switch (ggEventDefinition.GetCompetitionState())
        {
            case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Countdown:
                Label.text = string.Format(ScriptLocalization.Script.Event_Camp_Side_Button_Before, BrataRen.MergeDragons.GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventStarts()));
                break;
            case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Live:
                Label.text = string.Format(ScriptLocalization.Script.Event_Camp_Side_Button_During, BrataRen.MergeDragons.GGEventDefinition.FormatTimeSpan(ggEventDefinition.GetTimeUntilEventEnds()));
                break;
            case BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinition.CompetitionState.Finished:
                Label.text = string.Empty;
                break;
        }
    }

    public void DisableEvents()
    {
        gameObject.SetActive(false);
    }
}
