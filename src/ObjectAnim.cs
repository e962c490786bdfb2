using UnityEngine;

/// <summary>
/// The short animations board objects play at moments of their life: appearing, being grabbed,
/// tapped, hit, pushed, offered as a match partner, dying. Each Stop puts back what its Play
/// changed. All of them run through Tween, so they play out over frames.
/// </summary>
public static class ObjectAnim
{
	const float k_appearSeconds = 0.35f;
	const float k_appearStartShare = 0.2f;
	const float k_appearFromMatchStartShare = 0.05f;
	const float k_enemyAppearSeconds = 0.5f;
	const float k_cellAppearSeconds = 0.4f;
	const float k_uiIconAppearSeconds = 0.3f;

	const float k_grabbedSeconds = 0.35f;
	const float k_grabbedShare = 0.15f;
	const float k_spawnedSomethingSeconds = 0.5f;
	const float k_spawnedSomethingShare = 0.12f;

	const float k_jitterSeconds = 0.4f;
	const float k_jitterDistance = 0.08f;
	const float k_hitSeconds = 0.3f;
	const float k_hitDistance = 0.12f;
	const float k_boundarySeconds = 0.25f;
	const float k_boundaryDistance = 0.06f;
	const float k_recoilSeconds = 0.3f;
	const float k_recoilDistance = 0.1f;

	const float k_pulseSeconds = 0.4f;
	const float k_pulseShare = 0.08f;
	const float k_leanSeconds = 0.4f;
	const float k_leanDistance = 0.12f;
	const float k_pushedSeconds = 0.12f;
	const float k_pushedDistance = 0.05f;
	const float k_arrowBobSeconds = 0.5f;
	const float k_arrowBobHeight = 0.15f;
	const float k_dropSeconds = 0.3f;
	const float k_dropHop = 0.15f;

	public const string k_PotentialMatchOwnerAnim = "PotentialMatch_Owner";
	public const string k_PotentialMatchPartnerAnim = "PotentialMatch_Partner";
	public const string k_PushedAnim = "Pushed";

	#region Appearing

	public static void PlayNewObjectAppear( DrawnObject obj )
	{
		PlayNewObjectAppear( obj, false );
	}

	/// <summary>
	/// Grows the object to its present size; an object born from a match starts from almost
	/// nothing.
	/// </summary>
	public static void PlayNewObjectAppear( DrawnObject obj, bool createdFromMatch )
	{
		if( obj == null )
			return;

		Tween.ScaleUpFrom( obj.gameObject, "NewObjectAppear", k_appearSeconds, createdFromMatch ? k_appearFromMatchStartShare : k_appearStartShare );
	}

	public static void PlayNewEnemyAppear( DrawnObject enemy )
	{
		if( enemy == null )
			return;

		Tween.ScaleUpFrom( enemy.gameObject, "NewEnemyAppear", k_enemyAppearSeconds, 0f );
	}

	public static void PlayNewUIIconObjectAppear( GameObject iconRoot )
	{
		Tween.ScaleUpFrom( iconRoot, "NewUIIconAppear", k_uiIconAppearSeconds, k_appearStartShare );
	}

	/// <summary>
	/// A cell that comes out of the fog grows into place.
	/// </summary>
	public static void PlayCellAppears( int x, int y )
	{
		if( !Singleton<Board>.Exists )
			return;

		Cell cell = Singleton<Board>.Instance.GetCell( x, y, false, false );
		if( cell == null )
			return;

		Tween.ScaleUpFrom( cell.gameObject, "CellAppears", k_cellAppearSeconds, 0f );
	}

	public static void PlayGreenArrowAppear( DrawnObject arrow )
	{
		if( arrow == null )
			return;

		Tween.ScaleUpFrom( arrow.gameObject, "GreenArrowAppear", k_appearSeconds, 0f );
		Tween.MoveBy( arrow, "GreenArrowBob", k_arrowBobSeconds, 0f, k_arrowBobHeight, iTween.LoopType.pingPong, iTween.EaseType.easeOutQuad );
	}

	#endregion

	#region Feedback

	public static void PlayGrabbed( DrawnObject obj )
	{
		if( obj == null )
			return;

		Tween.PunchScale( obj, "Grabbed", k_grabbedSeconds, Mathf.Abs( obj.m_restingScale.x ) * k_grabbedShare );
	}

	public static void PlaySpawnedSomething( DrawnObject spawner )
	{
		if( spawner == null )
			return;

		Tween.PunchScale( spawner, "SpawnedSomething", k_spawnedSomethingSeconds, Mathf.Abs( spawner.m_restingScale.x ) * k_spawnedSomethingShare );
	}

	public static void PlayTapBehaviorJitter( DrawnObject obj )
	{
		Tween.PunchPosition( obj, "TapJitter", k_jitterSeconds, new Vector2( k_jitterDistance, 0f ) );
	}

	public static void PlayObjectHitByProjectile( DrawnObject obj )
	{
		Tween.PunchPosition( obj, "HitByProjectile", k_hitSeconds, new Vector2( k_hitDistance, k_hitDistance / 2f ) );
	}

	public static void PlayHitBoundary( DrawnObject obj )
	{
		Tween.PunchPosition( obj, "HitBoundary", k_boundarySeconds, new Vector2( k_boundaryDistance, k_boundaryDistance ) );
	}

	/// <summary>
	/// The shooter kicks back, away from its target.
	/// </summary>
	public static void PlayBeingFiredProjectile( DrawnObject shooter, DrawnObject target )
	{
		if( shooter == null )
			return;

		Vector2 away = Vector2.up;
		if( target != null )
		{
			away = shooter.Position2D - target.Position2D;
			away = ( away.sqrMagnitude > 0.0001f ) ? away.normalized : Vector2.up;
		}

		Tween.PunchPosition( shooter, "FiredProjectile", k_recoilSeconds, away * k_recoilDistance );
	}

	/// <summary>
	/// Shrinks the object away over the time it has left to die.
	/// </summary>
	public static void PlayDieFromTimeout( DrawnObject obj )
	{
		if( obj == null )
			return;

		Tween.ScaleTo( obj.gameObject, "DieFromTimeout", DrawnObject.k_timeToShrinkAndDie, 0f, 0f, iTween.LoopType.none );
	}

	#endregion

	#region Matching and pushing

	/// <summary>
	/// The object being placed pulses while its match partners are waiting.
	/// </summary>
	public static void PlayPotentialMatch_OnOwner( DrawnObject owner )
	{
		if( owner == null )
			return;

		Vector3 rest = owner.m_restingScale;
		float share = 1f + k_pulseShare;
		Tween.ScaleTo( owner.gameObject, k_PotentialMatchOwnerAnim, k_pulseSeconds, rest.x * share, rest.y * share, iTween.LoopType.pingPong );
	}

	public static void StopPotentialMatch_OnOwner( DrawnObject owner )
	{
		if( owner == null )
			return;

		Tween.EaseBackToOriginalScale( owner );
	}

	/// <summary>
	/// A match partner leans back and forth toward the object it would merge with.
	/// </summary>
	public static void PlayPotentialMatch( DrawnObject master, DrawnObject partner, MetaCell masterTargetMetaCell )
	{
		if( master == null || partner == null )
			return;

		Vector2 toward = master.Position2D - partner.Position2D;
		if( toward.sqrMagnitude < 0.0001f )
			return;

		toward = toward.normalized * k_leanDistance;
		Tween.MoveBy( partner, k_PotentialMatchPartnerAnim, k_leanSeconds, toward.x, toward.y, iTween.LoopType.pingPong, iTween.EaseType.easeOutQuad );
	}

	public static void StopPotentialMatch( DrawnObject partner )
	{
		if( partner == null )
			return;

		Tween.EaseBackToOriginalPosition( partner );
	}

	/// <summary>
	/// An object about to be pushed off its cell trembles until the push happens or is called off.
	/// </summary>
	public static void PlayPushed( DrawnObject pushed, MetaCell pushZone )
	{
		if( pushed == null )
			return;

		Tween.MoveBy( pushed, k_PushedAnim, k_pushedSeconds, k_pushedDistance, 0f, iTween.LoopType.pingPong, iTween.EaseType.easeOutQuad );
	}

	public static void StopPushed( DrawnObject pushed )
	{
		if( pushed == null )
			return;

		Tween.EaseBackToOriginalPosition( pushed );
	}

	#endregion

	#region Carrying

	/// <summary>
	/// A carried object lands on its cell: it hops and grows back to its resting size.
	/// </summary>
	public static void PlayDropFromCarry( DrawnObject obj, Vector2 landingPoint )
	{
		if( obj == null )
			return;

		PlayDropFromCarry_ScaleUpOnly( obj );
		Tween.PunchPosition( obj, "DropFromCarry_Hop", k_dropSeconds, new Vector2( 0f, k_dropHop ) );
	}

	public static void PlayDropFromCarry_ScaleUpOnly( DrawnObject obj )
	{
		if( obj == null )
			return;

		Tween.EaseBackToOriginalScale( obj );
	}

	#endregion
}
