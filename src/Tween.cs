using UnityEngine;

/// <summary>
/// Named animations on objects, played out over frames by TweenAnimation. On a DrawnObject, scale
/// and rotation act on the object itself (around its resting scale and original rotation) and
/// movement acts on its PosAnimTarget (around its original local position), so the logic that
/// moves the Root is never fought. Camera shakes and fades go to the CameraManager.
/// </summary>
public static class Tween
{
	const float k_defaultPunchSeconds = 1f;
	/// <summary>
	/// A punch without an amount grows the object by this share of its scale.
	/// </summary>
	const float k_defaultPunchShare = 0.25f;
	const float k_easeBackSeconds = 0.25f;

	const float k_shakeAmount = 0.15f;
	const float k_shakeSeconds = 0.5f;
	const float k_verticalImpactAmount = 0.12f;
	const float k_verticalImpactSeconds = 0.3f;
	const float k_defeatedShakeAmount = 0.3f;
	const float k_defeatedShakeSeconds = 1.5f;

	#region Punch

	public static void PunchScale( GameObject target, string name )
	{
		PunchScale( target, name, k_defaultPunchSeconds );
	}

	public static void PunchScale( GameObject target, string name, float seconds )
	{
		if( target == null )
			return;
		PunchScale( target, name, seconds, Mathf.Abs( target.transform.localScale.x ) * k_defaultPunchShare );
	}

	/// <summary>
	/// Swells the scale by up to amount and lets it spring back to where it was, within seconds.
	/// </summary>
	public static void PunchScale( GameObject target, string name, float seconds, float amount )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelScale, true );
		Vector3 baseScale = t.localScale;
		PunchScaleAround( t, name, seconds, amount, baseScale );
	}

	public static void PunchScale( DrawnObject target, string name )
	{
		if( target == null )
			return;
		PunchScale( target, name, k_defaultPunchSeconds, Mathf.Abs( target.m_restingScale.x ) * k_defaultPunchShare );
	}

	public static void PunchScale( DrawnObject target, string name, float seconds, float amount )
	{
		if( target == null )
			return;
		PunchScaleAround( target.transform, name, seconds, amount, target.m_restingScale );
	}

	/// <summary>
	/// A short punch of the given share of the resting scale (or of that many units without
	/// scaleByRestingScale).
	/// </summary>
	public static void PunchScale( DrawnObject target, string name, float amount, bool scaleByRestingScale )
	{
		if( target == null )
			return;
		float units = scaleByRestingScale ? amount * Mathf.Abs( target.m_restingScale.x ) : amount;
		PunchScaleAround( target.transform, name, k_defaultPunchSeconds / 2f, units, target.m_restingScale );
	}

	/// <summary>
	/// Shakes the local position by up to offset and lets it settle back, within seconds.
	/// </summary>
	public static void PunchPosition( DrawnObject target, string name, float seconds, Vector2 offset )
	{
		if( target == null || target.LocalPositionAnimTarget == null )
			return;

		Transform t = target.LocalPositionAnimTarget.transform;
		Vector3 origin = target.m_originalPosition;
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelPosition, seconds, false, Linear,
			delegate( float p ) {
				float wave = PunchCurve( p );
				t.localPosition = new Vector3( origin.x + offset.x * wave, origin.y + offset.y * wave, origin.z );
			},
			delegate { t.localPosition = origin; },
			delegate { t.localPosition = origin; } );
	}

	static void PunchScaleAround( Transform t, string name, float seconds, float amount, Vector3 baseScale )
	{
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelScale, seconds, false, Linear,
			delegate( float p ) {
				float grow = amount * PunchCurve( p );
				t.localScale = new Vector3( baseScale.x + Mathf.Sign( baseScale.x ) * grow, baseScale.y + Mathf.Sign( baseScale.y ) * grow, baseScale.z );
			},
			delegate { t.localScale = baseScale; },
			delegate { t.localScale = baseScale; } );
	}

	/// <summary>
	/// A decaying spring: 0 at both ends, first swing outward.
	/// </summary>
	static float PunchCurve( float p )
	{
		if( p <= 0f || p >= 1f )
			return 0f;

		const float period = 0.3f;
		return Mathf.Pow( 2f, -10f * p ) * Mathf.Sin( p * ( 2f * Mathf.PI ) / period );
	}

	#endregion

	#region Scale, move, rotate

	/// <summary>
	/// Scales x and y to the given values (z unchanged).
	/// </summary>
	public static void ScaleTo( GameObject target, string name, float seconds, float x, float y, iTween.LoopType loopType )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelScale, true );
		Vector3 from = t.localScale;
		Vector3 to = new Vector3( x, y, from.z );
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelScale, seconds, loopType == iTween.LoopType.pingPong, Linear,
			delegate( float p ) { t.localScale = Vector3.Lerp( from, to, p ); },
			null, null );
	}

	public static void ScaleTo( DrawnObject target, string name, float seconds, float x, float y, iTween.LoopType loopType )
	{
		if( target == null )
			return;
		ScaleTo( target.gameObject, name, seconds, x, y, loopType );
	}

	/// <summary>
	/// Grows the object from startShare of its current scale back to that scale, overshooting a
	/// little on the way.
	/// </summary>
	public static void ScaleUpFrom( GameObject target, string name, float seconds, float startShare )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelScale, true );
		Vector3 full = t.localScale;
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelScale, seconds, false, EaseOutBack,
			delegate( float p ) {
				float share = startShare + ( 1f - startShare ) * p;
				t.localScale = new Vector3( full.x * share, full.y * share, full.z );
			},
			delegate { t.localScale = full; },
			null );
	}

	/// <summary>
	/// Moves the local position by (x, y).
	/// </summary>
	public static void MoveBy( GameObject target, string name, float seconds, float x, float y, iTween.LoopType loopType, iTween.EaseType easeType )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelPosition, true );
		Vector3 from = t.localPosition;
		Vector3 to = new Vector3( from.x + x, from.y + y, from.z );
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelPosition, seconds, loopType == iTween.LoopType.pingPong, GetEase( easeType ),
			delegate( float p ) { t.localPosition = Vector3.Lerp( from, to, p ); },
			null, null );
	}

	/// <summary>
	/// Moves a DrawnObject's picture by (x, y) away from its original local position.
	/// </summary>
	public static void MoveBy( DrawnObject target, string name, float seconds, float x, float y, iTween.LoopType loopType, iTween.EaseType easeType )
	{
		if( target == null || target.LocalPositionAnimTarget == null )
			return;

		Transform t = target.LocalPositionAnimTarget.transform;
		Vector3 origin = target.m_originalPosition;
		Vector3 to = new Vector3( origin.x + x, origin.y + y, origin.z );
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelPosition, seconds, loopType == iTween.LoopType.pingPong, GetEase( easeType ),
			delegate( float p ) { t.localPosition = Vector3.Lerp( origin, to, p ); },
			delegate { t.localPosition = origin; },
			null );
	}

	/// <summary>
	/// Rotates about z by degrees from the original rotation. Each time an end is reached, the
	/// object's TweenRotateByOnCompleteCallback gets the animation's name.
	/// </summary>
	public static void RotateByWithCallback( DrawnObject target, string name, float seconds, float degrees, iTween.LoopType loopType, iTween.EaseType easeType )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		Quaternion origin = target.m_originalRotation;
		TweenAnimation.Begin( t, name, TweenAnimation.k_channelRotation, seconds, loopType == iTween.LoopType.pingPong, GetEase( easeType ),
			delegate( float p ) { t.localRotation = origin * Quaternion.Euler( 0f, 0f, degrees * p ); },
			delegate { t.localRotation = origin; },
			delegate { target.TweenRotateByOnCompleteCallback( name ); } );
	}

	#endregion

	#region Ease back

	public static void EaseBackToOriginalScale( DrawnObject target )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelScale, false );
		Vector3 from = t.localScale;
		Vector3 to = target.m_restingScale;
		TweenAnimation.Begin( t, "EaseBackToOriginalScale", TweenAnimation.k_channelScale, k_easeBackSeconds, false, EaseOutQuad,
			delegate( float p ) { t.localScale = Vector3.Lerp( from, to, p ); },
			delegate { t.localScale = to; },
			null );
	}

	public static void EaseBackToOriginalPosition( DrawnObject target )
	{
		if( target == null || target.LocalPositionAnimTarget == null )
			return;

		Transform t = target.LocalPositionAnimTarget.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelPosition, false );
		Vector3 from = t.localPosition;
		Vector3 to = target.m_originalPosition;
		TweenAnimation.Begin( t, "EaseBackToOriginalPosition", TweenAnimation.k_channelPosition, k_easeBackSeconds, false, EaseOutQuad,
			delegate( float p ) { t.localPosition = Vector3.Lerp( from, to, p ); },
			delegate { t.localPosition = to; },
			null );
	}

	public static void EaseBackToOriginalRotation( DrawnObject target )
	{
		if( target == null )
			return;

		Transform t = target.transform;
		TweenAnimation.StopChannel( t, TweenAnimation.k_channelRotation, false );
		Quaternion from = t.localRotation;
		Quaternion to = target.m_originalRotation;
		TweenAnimation.Begin( t, "EaseBackToOriginalRotation", TweenAnimation.k_channelRotation, k_easeBackSeconds, false, EaseOutQuad,
			delegate( float p ) { t.localRotation = Quaternion.Slerp( from, to, p ); },
			delegate { t.localRotation = to; },
			null );
	}

	/// <summary>
	/// The object's current x scale times factor, so a shrink to it ends at that share of the
	/// object's present size.
	/// </summary>
	public static float GetRelativeScaleFactor( DrawnObject target, float factor )
	{
		return Mathf.Abs( target.transform.localScale.x ) * factor;
	}

	/// <summary>
	/// Stops every tween on the object and on its picture, leaving them where they are.
	/// </summary>
	public static void StopTweensOn( DrawnObject target )
	{
		if( target == null )
			return;

		TweenAnimation.StopAll( target.gameObject, null, false );
		if( target.LocalPositionAnimTarget != null )
			TweenAnimation.StopAll( target.LocalPositionAnimTarget, null, false );
	}

	public static void StopTweensOn( GameObject target )
	{
		TweenAnimation.StopAll( target, null, false );
	}

	#endregion

	#region Camera

	public static void ShakeCamera()
	{
		ShakeCamera( k_shakeAmount, k_shakeSeconds );
	}

	public static void ShakeCamera( float amountMultiplier )
	{
		ShakeCamera( k_shakeAmount * amountMultiplier, k_shakeSeconds );
	}

	public static void ShakeCamera( float amount, float seconds )
	{
		if( CameraManager.Exists )
			CameraManager.Instance.Shake( amount, seconds, false );
	}

	/// <summary>
	/// A short up-and-down jolt, as of something heavy landing.
	/// </summary>
	public static void ShakeCamera_VerticalImpact()
	{
		if( CameraManager.Exists )
			CameraManager.Instance.Shake( k_verticalImpactAmount, k_verticalImpactSeconds, true );
	}

	public static void ShakeCamera_Defeated()
	{
		if( CameraManager.Exists )
			CameraManager.Instance.Shake( k_defeatedShakeAmount, k_defeatedShakeSeconds, false );
	}

	public static void FadeCameraOut( float seconds )
	{
		if( CameraManager.Exists )
			CameraManager.Instance.FadeOut( seconds );
	}

	#endregion

	#region Easing

	static float Linear( float p ) { return p; }
	static float EaseOutQuad( float p ) { return 1f - ( 1f - p ) * ( 1f - p ); }
	static float EaseOutQuint( float p ) { return 1f - Mathf.Pow( 1f - p, 5f ); }

	static float EaseOutBack( float p )
	{
		const float overshoot = 1.70158f;
		float q = p - 1f;
		return q * q * ( ( overshoot + 1f ) * q + overshoot ) + 1f;
	}

	static System.Func<float, float> GetEase( iTween.EaseType easeType )
	{
		if( easeType == iTween.EaseType.easeOutQuad )
			return EaseOutQuad;
		if( easeType == iTween.EaseType.easeOutQuint )
			return EaseOutQuint;
		return Linear;
	}

	#endregion
}
