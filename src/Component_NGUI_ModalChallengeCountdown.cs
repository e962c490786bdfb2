using UnityEngine;

public class Component_NGUI_ModalChallengeCountdown : MonoBehaviour 
{
	public UILabel CountdownText;

	UIWidget m_widget;
	bool m_madeVisible;

	/// <summary>
	/// With a one-second timer and a start of 3, the display runs 3!, 2!, 1! and then Go, about
	/// four seconds in all.
	/// </summary>
	Timer m_timer = new Timer(1f);
	int m_count = 3;

	void Awake()
	{
		m_widget = GetComponent<UIWidget>();
	}

	void Start()
	{
		UpdateCountdownText();
	}

	void UpdateCountdownText()
	{
		if (m_count == 0) CountdownText.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Go;
		else CountdownText.text = string.Format("{0}!", m_count);
	}

	void Update()
	{
		// The count is frozen while a tutorial is showing. The widget is forced visible only on
		// the first frame without one.
		if (TomeTip.AnyTutorialShowing()) return;

		if (!m_madeVisible)
		{
			m_widget.alpha = 1;
			m_madeVisible = true;
		}

		m_timer.Update(Time.deltaTime);
		if (m_timer.Done)
		{
			m_timer.Reset();
			m_count--;
			UpdateCountdownText();
		}

		if (m_count < 0) gameObject.SetActive(false);
	}
}
