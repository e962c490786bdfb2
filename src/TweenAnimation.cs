using UnityEngine;

/// <summary>
/// One running animation started by Tween: it sits on the animated object and, frame by frame
/// (Time.deltaTime), hands its eased progress to the function that sets the scale, position or
/// rotation. A tween without a loop removes itself when done; a ping-pong tween turns round at each
/// end until stopped. Only one tween per channel (scale, position, rotation) runs on a transform:
/// a new one stops the old one, which puts back the value it started from.
/// </summary>
public class TweenAnimation : MonoBehaviour
{
	public const int k_channelScale = 0;
	public const int k_channelPosition = 1;
	public const int k_channelRotation = 2;

	public string Name;
	public int Channel;
	public Transform Target;

	float m_seconds;
	float m_elapsed;
	bool m_forward = true;
	bool m_pingPong;
	bool m_stopped;

	System.Func<float, float> m_ease;
	System.Action<float> m_apply;
	System.Action m_restore;
	System.Action m_onCycleComplete;

	public bool Stopped { get { return m_stopped; } }

	/// <summary>
	/// Starts a tween on the target's object. apply gets the eased progress (0 at the start value,
	/// 1 at the end value); restore puts the start value back if the tween is stopped early, and
	/// onCycleComplete runs each time an end is reached.
	/// </summary>
	public static TweenAnimation Begin( Transform target, string name, int channel, float seconds, bool pingPong,
	                                    System.Func<float, float> ease, System.Action<float> apply,
	                                    System.Action restore, System.Action onCycleComplete )
	{
		StopChannel( target, channel, true );

		TweenAnimation anim = target.gameObject.AddComponent<TweenAnimation>();
		anim.Name = name;
		anim.Channel = channel;
		anim.Target = target;
		anim.m_seconds = seconds;
		anim.m_pingPong = pingPong;
		anim.m_ease = ease;
		anim.m_apply = apply;
		anim.m_restore = restore;
		anim.m_onCycleComplete = onCycleComplete;

		apply( ease( 0f ) );
		return anim;
	}

	/// <summary>
	/// Stops every tween running on the object; with a name, only those of that name.
	/// </summary>
	public static void StopAll( GameObject obj, string name, bool restore )
	{
		if( obj == null )
			return;

		foreach( TweenAnimation anim in obj.GetComponents<TweenAnimation>() )
			if( name == null || anim.Name == name )
				anim.Stop( restore );
	}

	public static void StopChannel( Transform target, int channel, bool restore )
	{
		if( target == null )
			return;

		foreach( TweenAnimation anim in target.gameObject.GetComponents<TweenAnimation>() )
			if( anim.Channel == channel && anim.Target == target )
				anim.Stop( restore );
	}

	public void Stop( bool restore )
	{
		if( m_stopped )
			return;

		m_stopped = true;
		if( restore && m_restore != null && Target != null )
			m_restore();

		enabled = false;
		Destroy( this );
	}

	void Update()
	{
		if( m_stopped )
			return;

		if( Target == null )
		{
			Stop( false );
			return;
		}

		m_elapsed += Time.deltaTime;
		float t = ( m_seconds > 0f ) ? Mathf.Clamp01( m_elapsed / m_seconds ) : 1f;
		m_apply( m_ease( m_forward ? t : 1f - t ) );

		if( t < 1f )
			return;

		if( m_onCycleComplete != null )
			m_onCycleComplete();

		// The callback may have stopped this tween.
		if( m_stopped )
			return;

		if( m_pingPong )
		{
			m_forward = !m_forward;
			m_elapsed = 0f;
		}
		else
		{
			m_stopped = true;
			enabled = false;
			Destroy( this );
		}
	}
}
