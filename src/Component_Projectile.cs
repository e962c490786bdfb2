/*
 * Moves a projectile DrawnObject toward a target and damages the target on arrival. Init stores
 * the definition and the owner and must run before ShootAt. ShootAt checks the target, attaches a
 * Component_BurstToTarget to handle the movement, and plays the shoot sound. Update is skipped
 * while the simulation is paused; otherwise it watches for the target disappearing, the lifetime
 * timer finishing, or the burst reaching the target, and each of these ends in Kill. Every sound
 * slot prefers a bundle clip and falls back to a single clip.
 */
using UnityEngine;

public class Component_Projectile : MonoBehaviour
{
	DrawnObject m_owner;
	ProjectileDefinition m_projectileDef;

	DrawnObject m_target;
	bool m_targetSet;
	Component_BurstToTarget m_burstComponent;

	/// <summary>
	/// Ticked with Time.deltaTime only while a target is set and the simulation is running.
	/// </summary>
	Timer m_maxLifetime = new Timer(60);

	// ---------------------------------------------------------------------------------------
	
	public void Init(ProjectileDefinition projectileDef)
	{
		m_projectileDef = projectileDef;
		m_owner = GetComponent<DrawnObject>();
	}
	
	public void ShootAt(DrawnObject target)
	{
		m_target = target;

		// If the target is already gone, no movement component is added and the projectile object
		// is destroyed outright.
		if(!VerifyTarget())
		{
			Destroy(this.gameObject); // NOTE: maybe we shouldn't create it in the first place...
			return;
		}

		m_burstComponent = gameObject.AddComponent<Component_BurstToTarget>();
		// Movement is handed to the burst component, which starts from the current position and
		// uses the definition's MoveSpeed.
		m_burstComponent.Init(m_target.gameObject, transform.position, -0.2f, 0.2f, 100, m_projectileDef.MoveSpeed);

		// Update only starts moving the projectile and checking the target once this flag is set.
		m_targetSet = true;

		m_owner.ForceUpdateZ = true;

		// The shoot sound plays at the target's position, not at the projectile's.
		if (m_projectileDef.SFX_Bundle_Shoot != null)
			Singleton<AudioManager>.Instance.PlayAt(m_projectileDef.SFX_Bundle_Shoot, BundlePlayTypeID.Random, m_target.gameObject);
		else if (m_projectileDef.SFX_Shoot != null)
			Singleton<AudioManager>.Instance.PlayAt(m_projectileDef.SFX_Shoot, m_target.gameObject);
	}
	
	/// <summary>
	/// Plays the chamber sound and starts any in-chamber loop on this object, using the same
	/// bundle-first fallback for each.
	/// </summary>
	public void Chambered()
	{
		if (m_projectileDef.SFX_Bundle_Chamber != null)
			Singleton<AudioManager>.Instance.PlayAt(m_projectileDef.SFX_Bundle_Chamber, BundlePlayTypeID.Random, gameObject);
		else if (m_projectileDef.SFX_Chamber != null)
			Singleton<AudioManager>.Instance.PlayAt(m_projectileDef.SFX_Chamber, gameObject);

        if(m_projectileDef.SFX_Bundle_InChamberLoop != null)
            Singleton<AudioManager>.Instance.LoopAt(m_projectileDef.SFX_Bundle_InChamberLoop, gameObject, true);
        else if (m_projectileDef.SFX_InChamberLoop != null)
			Singleton<AudioManager>.Instance.LoopAt(m_projectileDef.SFX_InChamberLoop, gameObject, true);
	}

	// ---------------------------------------------------------------------------------------
	private void Update ()
	{
		if (Game.IsSimulationPaused ())
			return;

		if (m_targetSet)
			MoveToTarget();
	}
	
	// ---------------------------------------------------------------------------------------
	
	void MoveToTarget()
	{
		if(!VerifyTarget())
		{
			Kill();
			return;
		}

		m_maxLifetime.Update(Time.deltaTime);

		if(m_maxLifetime.Done)
			Kill();
		
		// ReachedTarget is checked every frame, but only after the target has been verified.
		if( m_burstComponent.ReachedTarget() )
		{
			HitTarget();
		}
	}
	
	void HitTarget()
	{
		// The hit effect is spawned at the target's DrawnObject position before damage is applied.
		Globals.CreateFromPrefabAt(m_projectileDef.HitParticleEffectPrefabName, m_target.DrawnObjectPosition);
		ObjectAnim.PlayObjectHitByProjectile(m_target);

		m_target.DoDamage(m_projectileDef.DamagePerHit);

		if (m_projectileDef.SFX_Bundle_HitTarget != null)
			Singleton<AudioManager>.Instance.PlayAt(m_projectileDef.SFX_Bundle_HitTarget, BundlePlayTypeID.Random, m_target.gameObject);
		else if(m_projectileDef.SFX_HitTarget != null)
			Singleton<AudioManager>.Instance.PlayAt(m_projectileDef.SFX_HitTarget, m_target.gameObject);

		Kill();
	}
	
	private bool VerifyTarget()
	{
		// DrawnObject is a mono behavior, so it will be seen as null if it's gameobject is null
		// (i.e. it got destroyed already)
		return m_target != null && m_target.gameObject != null;
	}
	
	private void Kill()
	{
		// Destroys the projectile through its DrawnObject with ReachedTarget as the reason,
		// whether it hit, lost its target or timed out.
		GetComponent<DrawnObject>().DestroyDrawnObject(DeathReasonID.ReachedTarget);
	}
}
