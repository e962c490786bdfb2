using UnityEngine;
using BrataRen.MergeDragons;


/// <summary>
/// Counts down to the next energy refill and cashes it in when the timer ends.
/// </summary>
public class Component_EnergyAppointment : MonoBehaviour
{
	public UILabel m_labelText;
	public UILabel m_labelTime;
	public UILabel m_labelFull;
	
	private Timer m_timeToAppt;
	private Timer m_secondTimer = new Timer(1);

	void Start()
	{
		// Update the #s just in case we entered from the data screen instead
		// of the level entry screen
		CashInApptAndResetIfDone();
		UpdateCountdown();
	}

	void Update()
	{
		// Update reads m_timeToAppt, which Start creates first.
		m_timeToAppt.Update(Time.deltaTime);
		m_secondTimer.Update(Time.deltaTime);

		// The label is refreshed once a second rather than every frame.
		if (!m_secondTimer.Going)
		{
			UpdateCountdown();
			m_secondTimer.Reset();
		}
	}

	private void UpdateCountdown()
	{
		m_labelTime.text = m_timeToAppt.GetDisplayString(1);

		if (m_timeToAppt.Done)
		{
			CashInApptAndResetIfDone();
		}
	}

	private void CashInApptAndResetIfDone()
	{
		Currencies.UpdateEnergyFromAppointment();

		int secondsToNextAppointment = Currencies.s_nextEnergyTime.Appointment_SecondsUntil();
		
		if (m_timeToAppt == null) {
			m_timeToAppt = new Timer(secondsToNextAppointment);
		} else {
			m_timeToAppt.Set(secondsToNextAppointment);
		}

	}

	public void Cheat_ApptChanged()
	{
		// Update the #s just in case we entered from the data screen instead
		// of the level entry screen
		CashInApptAndResetIfDone();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// On resume, the refills earned while paused are cashed in and the timer is re-synced to
		// the real time left.
		if(pauseStatus==false)
		{
			CashInApptAndResetIfDone();
		}
	}
}
