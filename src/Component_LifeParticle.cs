/*
 * Drives a healing projectile that flies through Component_BurstToTarget toward either the weakest
 * enemy or a nearby dead cell that still needs healing. Start picks the first target. Each Update
 * retargets if that target became invalid, and on arrival the particle damages the enemy or heals
 * the cell, then marks itself dying. If neither kind of target exists, the particle dies at once
 * and awards its strength as points.
 */
using UnityEngine;
using System.Collections.Generic;

public class Component_LifeParticle : MonoBehaviour 
{
	/// <summary>
	/// This many closest dead cells are offered to the weighted random pick.
	/// </summary>
	public const int k_numTargetsToChooseFrom = 3;

	Cell m_targetTile;
	Enemy m_targetEnemy;
	/// <summary>
	/// KillSelf sets this, and from then on Update does nothing.
	/// </summary>
	bool m_die;

	DrawnObject m_drawnObject;
	Component_BurstToTarget m_componentBurstToTarget;

	/// <summary>
	/// VerifyEnemyTarget runs first and clears a dead enemy reference as a side effect, so this
	/// check also resets that state.
	/// </summary>
	bool HasValidTarget
	{
		get
		{
			return VerifyEnemyTarget() || VerifyTileTarget();
		}
	}

	GameObject TargetGameObject
	{
		get
		{
			if (VerifyEnemyTarget()) return m_targetEnemy.gameObject;
			if (VerifyTileTarget()) return m_targetTile.gameObject;
			return null;
		}
	}

	void Start()
	{
		m_drawnObject = GetComponent<DrawnObject>();
		m_componentBurstToTarget = GetComponent<Component_BurstToTarget>();
		if (m_componentBurstToTarget == null)
		{
			GuiManager.ErrorMessage("Life particle created with no Burst to Target component.");
			m_drawnObject.DestroyDrawnObject(DeathReasonID.Error);
		}
		ChooseNewTarget();
		// ChooseNewTarget has already called SetNewTarget or killed the particle. Init then starts
		// the flight from the current position, while with no target the burst component is
		// removed.
		if (HasValidTarget) m_componentBurstToTarget.Init(TargetGameObject, transform.position);
		else Destroy(m_componentBurstToTarget);
	}

	void ChooseNewTarget()
	{
		// Coin flip for target type
		if (Globals.CoinFlip())
		{
			// Each branch falls back to the other target kind, so the particle ends up without a
			// target only when neither kind is available.
			ChooseNewTarget_Enemy();
			if (!VerifyEnemyTarget()) ChooseNewTarget_Tile();
		}
		else
		{
			ChooseNewTarget_Tile();
			if (!VerifyTileTarget()) ChooseNewTarget_Enemy();
		}

		if (HasValidTarget) m_componentBurstToTarget.SetNewTarget(TargetGameObject);
		else
		{
			KillSelf();
			DropPoints();
		}
	}

	void ChooseNewTarget_Enemy()
	{
		m_targetEnemy = Enemy.GetEnemyWithLeastLife();
	}

	void ChooseNewTarget_Tile()
	{
		List<Cell> closestTiles = Singleton<Board>.Instance.GetDeadCellsClosestTo(m_drawnObject.Position2D, k_numTargetsToChooseFrom, DeadCellSearchID.NeedsHealing);
		// With no candidate cells, m_targetTile is left unchanged.
		if (closestTiles == null || closestTiles.Count == 0) return;

		Dictionary<Cell, float> tileWeights = new Dictionary<Cell, float>();

		// Get max distance
		float maxDistance = 0;
		foreach (Cell currentTile in closestTiles)
		{
			float currentDistance = Vector2.Distance(m_drawnObject.Position2D, currentTile.Center);

			if (currentDistance > maxDistance) maxDistance = currentDistance;
		}
		// Adding 1 keeps the farthest cell's weight at 1 rather than 0. For example, distances 2,
		// 4 and 5 give maxDistance 6 and weights 4, 2 and 1.
		maxDistance += 1;

		// Assign weights - closer cells and less dead cells weigh more.
		foreach (Cell currentTile in closestTiles)
		{
			float distance = Vector2.Distance(m_drawnObject.Position2D, currentTile.Center);
			float weight = maxDistance - distance;

			int deathLevel = currentTile.DeathComponent.DeadLevel.Level;
			// The level guard avoids dividing by zero. A level-2 cell with weight 4 drops to 1.
			if (deathLevel > 0) weight /= (deathLevel*deathLevel);

			tileWeights.Add(currentTile, weight);
		}

		// Pick a winner!
		m_targetTile = Globals.RandomElementWeighted(tileWeights);
	}

	void DropPoints()
	{
		// Strength is truncated to an int, so a strength of 2.7 awards 2 points.
		int pointsGained = (int)m_drawnObject.Strength;
		FloatingText.CreateObjectMatchedPointsText(pointsGained, Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs[0], m_drawnObject);
		Game.Instance.CurrentLevel.UpdatePointsCount(pointsGained);
	}

	void Update()
	{
		if (m_die) return;
		CheckForNewTargets();
		if (CheckIfTargetReached()) HitTarget();
	}

	bool CheckIfTargetReached()
	{
		// Arrival counts when the burst component reports it, or when the particle already
		// overlaps the enemy or lies inside the target cell.
		if (m_componentBurstToTarget.ReachedTarget()) return true;

		if (VerifyEnemyTarget()) return m_drawnObject.Intersects(m_targetEnemy);
		if (VerifyTileTarget()) return m_targetTile.ContainsPoint(m_drawnObject.Root.transform.position);
		return false;
	}

	void CheckForNewTargets()
	{
		// See if our current target is still valid (Was targeting enemy; maybe enemy died.) If not, assign a new target:
		if (!VerifyTileTarget() && !VerifyEnemyTarget()) ChooseNewTarget();
	}

	bool VerifyTileTarget()
	{
		if (m_targetTile == null) return false;
		Component_FilledWithDeath fillComponent = m_targetTile.GetComponent<Component_FilledWithDeath>();
		// A cell stays a valid target only while its Component_FilledWithDeath reports that it
		// needs more healing.
		if (fillComponent == null || !fillComponent.NeedsMoreHealing) return false;
		return true;
	}

	bool VerifyEnemyTarget()
	{
		if (m_targetEnemy == null || !m_targetEnemy.Verify() || m_targetEnemy.Killed)
		{
			// Clearing the reference makes TargetGameObject and later checks fall through to the
			// tile target.
			m_targetEnemy = null;
			return false;
		}
		return true;
	}

	void HitTarget()
	{
		// Play Sound Effect
		Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Bundle_LifeParticleHit, BundlePlayTypeID.Random, transform.position, 1.0f);

		// Apply hit to the target
		if (VerifyEnemyTarget())
		{
			HitTarget_Enemy();

			KillSelf();
		}
		else if (VerifyTileTarget())
		{
			HitTarget_Tile();

			KillSelf();
		}
	}

	void KillSelf()
	{
		// If DrawnObject refuses the dying state, the particle is destroyed outright. m_die is set
		// either way, so Update stops.
		if (!m_drawnObject.TrySetToSetToDying(DeathReasonID.ReachedTarget))
		{
			GuiManager.ErrorMessage("Tried to set a life particle to dying, but it was not allowed by DrawnObject.");
			m_drawnObject.DestroyDrawnObject(DeathReasonID.ReachedTarget);
		}

		m_die = true;
	}

	void HitTarget_Enemy()
	{
		// FX
		Globals.CreateFromPrefabAt("ParticleRoot_LifeParticleHitEnemy", m_targetEnemy.DrawnObjectPosition);
		ObjectAnim.PlayObjectHitByProjectile(m_targetEnemy);

		// Apply damage
		m_targetEnemy.DoDamage(m_drawnObject.Strength);
	}

	void HitTarget_Tile()
	{
		Component_FilledWithDeath fillComponent = m_targetTile.GetComponent<Component_FilledWithDeath>();
		if (fillComponent == null) return;

		fillComponent.HitByLifeParticle(m_drawnObject.Strength, m_drawnObject.Definition.ItemLevel);
	}
}
