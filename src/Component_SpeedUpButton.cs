/*
 * Forwards a click to the progress meter set by Init, or reports an error if Init never ran.
 */
using UnityEngine;

public class Component_SpeedUpButton : MonoBehaviour
{
	Component_ProgressMeter m_progressMeter;
	
	public void Init(Component_ProgressMeter progressMeter)
	{
		m_progressMeter = progressMeter;
	}

	public void Clicked()
	{
		if(m_progressMeter == null)
		{
			GuiManager.ErrorMessage("Component_SpeedUpButton didn't have m_progressMeter set.");
			return;
		}

		m_progressMeter.SpeedUpButtonClicked();
	}
}
