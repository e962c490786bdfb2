/*
 * Once Init supplies an event definition, rewrites the label every frame with the localized time
 * until the event ends; until then the label is untouched.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class HUD_EventCountdown : MonoBehaviour
{
	public UILabel Label;

	private GGEventDefinition ggEventDefinition;

	public void Init(GGEventDefinition ggEventDefinition)
	{
		this.ggEventDefinition = ggEventDefinition;
	}

	void Update()
	{
		if( ggEventDefinition != null )
			Label.text = string.Format( I2.Loc.ScriptLocalization.Script.Event_Camp_Side_Button_During, GGEventDefinition.FormatTimeSpan( ggEventDefinition.GetTimeUntilEventEnds() ) );
	}
}
