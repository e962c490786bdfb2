/*
 * Binds an alarm clock record to a drawn object and counts down the clock's timeout from a start
 * time stored in local-clock ticks. Init (fresh) or InitFromSave (reload) sets the clock and start
 * time and writes the object's GUID onto the clock. Start binds the next clock for an on-cell
 * object that has none, then attaches a progress bar. The bar's per-update callback shows the
 * remaining time and destroys the object once it reaches zero.
 */
using BrataRen.MergeDragons;
using System;
using UnityEngine;

public class Component_AlarmBonus : MonoBehaviour
{
	public BrataRen.MergeDragons.GGAlarmClock alarmClock;
	public DrawnObject drawnObject;
	public bool isOnCell
	{
		get { return drawnObject.m_metaCell != null; }
	}
	public long startingTime;

	private Component_ProgressMeterRider progressMeterRider;

	public void Init(BrataRen.MergeDragons.GGAlarmClock alarmClock)
	{
		this.alarmClock = alarmClock;
		this.alarmClock.attachedDrawnObjectGuid = drawnObject.GUID_String;
		this.startingTime = DateTime.Now.Ticks;
		BrataRen.MergeDragons.GGAnalyticsHelper.SendAlarmFunnelEvent ("get", alarmClock.id, drawnObject.GUID_String);
	}

	public void InitFromSave(SaveData_DrawnObject saveData)
	{
		this.alarmClock = BrataRen.MergeDragons.GGAlarmClockManager.GetAlarmClockWithId(saveData.m_alarmBonusId);
		this.alarmClock.attachedDrawnObjectGuid = drawnObject.GUID_String;
		this.startingTime = saveData.m_alarmBonusStartingTime;
	}

	public float GetTimeRemaining()
	{
		long timeNow = DateTime.Now.Ticks;
		long timeElapsed = timeNow - this.startingTime;
		// The result is clamped at zero: a 60-second timeout with 75 seconds elapsed gives 0, not
		// -15.
		return Mathf.Max((float)(alarmClock.timeout - TimeSpan.FromTicks(timeElapsed).TotalSeconds), 0);
	}

	void Start()
	{
		// The drawnObject field must already be assigned, since both isOnCell and Init read it.
		if (this.isOnCell && this.alarmClock == null)
			Init(GGAlarmClockManager.GetNextAlarmClock());

		if (this.alarmClock == null)
			return;

		// add in progress bar
		Component_ProgressMeter progressMeter =
			drawnObject.AttachProgressBar("NGUI_InWorld_ProgressMeter_AlarmBonus", this.Callback_UpdateProgressMeter, false, -0.15f);

		this.progressMeterRider = progressMeter.m_progressBar.GetComponent<Component_ProgressMeterRider>();
	}

	void Callback_UpdateProgressMeter(UIProgressBar uiProgressBar, UILabel optionalUILabel)
	{
		if (this.alarmClock == null)
		{
			return;
		}

		float remainingTime = GetTimeRemaining();

		float percent = remainingTime / this.alarmClock.timeout;

		uiProgressBar.value = percent;

		if (this.progressMeterRider != null)
		{
			this.progressMeterRider.OptionalLabel_1.text = Timer.GetDisplayString(remainingTime, false);
		}

		// Because GetTimeRemaining clamps at zero, the approximate-zero test catches expiry and
		// destroys the object on the first update after time runs out.
		if(Mathf.Approximately(remainingTime,0f)){
			drawnObject.DestroyDrawnObject();
		}
	}
}
