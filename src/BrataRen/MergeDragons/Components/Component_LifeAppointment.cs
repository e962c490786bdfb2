using UnityEngine;
using BrataRen.MergeDragons;


namespace BrataRen.MergeDragons.Components {
/// <summary>
/// Life refill counterpart of the energy appointment. It has no label and exposes its timer
/// instead.
/// </summary>
public class Component_LifeAppointment : MonoBehaviour {
	
	private Timer m_timeToAppt;
	private Timer m_secondTimer = new Timer(1);

	/// <summary>
	/// Returns null until Start has run.
	/// </summary>
	public Timer GetTimer() => m_timeToAppt;

	void Start() {
		// Update the #s just in case we entered from the data screen instead
		// of the level entry screen
		CashInApptAndResetIfDone();
		UpdateCountdown();
	}

	void Update() {
		m_timeToAppt.Update(Time.deltaTime);
		m_secondTimer.Update(Time.deltaTime);

		if (!m_secondTimer.Going) {
			UpdateCountdown();
			m_secondTimer.Reset();
		}
	}

	private void UpdateCountdown() {
		if (m_timeToAppt.Done) {
			CashInApptAndResetIfDone();
		}
	}

	private void CashInApptAndResetIfDone()
	{
		Currencies.UpdateLifeFromAppointment();

		int secondsToNextAppointment = Currencies.s_nextLifeTime.Appointment_SecondsUntil();
		
		if (m_timeToAppt == null) {
			m_timeToAppt = new Timer(secondsToNextAppointment);
		} else {
			m_timeToAppt.Set(secondsToNextAppointment);
		}

	}

	public void Cheat_ApptChanged() {
		// Update the #s just in case we entered from the data screen instead
		// of the level entry screen
		CashInApptAndResetIfDone();
	}

	void OnApplicationPause(bool pauseStatus) {
		// On resume, lives earned while paused are credited and the countdown is re-synced.
		if(pauseStatus==false) {
			CashInApptAndResetIfDone();
		}
	}
}
}
