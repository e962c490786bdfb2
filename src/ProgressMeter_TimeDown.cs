/*
 * Runs a countdown meter from m_secondsLeft and m_duration, which another script sets. While time
 * remains, each Update shows the time left and fills the slider to the fraction remaining; for
 * example, 30 of 120 seconds gives 0.25. At zero or below it empties the slider once, then per
 * m_endState either swaps to the expired texts and skull sprite or destroys the whole object.
 */
using UnityEngine;
using I2.Loc;

public class ProgressMeter_TimeDown : MonoBehaviour
{
	public GameObject m_sprite_clock;
	public GameObject m_sprite_skull;
	public UILabel m_label_header;
	public UILabel m_label_timer;
	public UISlider m_meter;
	
	
	/// <summary>
	/// Latched at expiry so that the expiry work runs only once.
	/// </summary>
	bool m_expired;
	public float m_duration;	// Length of meter in seconds.
	public float m_secondsLeft;
	TimeDownEndStateID m_endState = TimeDownEndStateID.ShowExpired;
	
	void Update()
	{
		if( m_expired == true )
			return;
		
		if( m_secondsLeft <= 0f )
		{
			// Told to expire.
			m_expired = true;
			m_meter.value = 0f;
			
			if( m_endState == TimeDownEndStateID.ShowExpired )
				SetExpiredState();
			else
				Destroy( gameObject );
		}
		else
		{
			// Ticking down...
			m_label_timer.text = Timer.GetDisplayString( m_secondsLeft );	
			m_meter.value = m_secondsLeft / m_duration;
		}
	}
	
	void SetExpiredState()
	{
		m_label_header.text = I2.Loc.ScriptLocalization.Script.Expired;		// "Expired"
		m_label_timer.text = I2.Loc.ScriptLocalization.Script.ContentsPerished;	// "Contents Perished";
		m_sprite_clock.SetActive( false );
		m_sprite_skull.SetActive( true );
	}
}
