/*
 * Runs a firing loop with three states, Off, Reloading and RoundChambered, for an owner object.
 * Callers add and remove targets; while any exist, a projectile object is spawned and parented to
 * the launcher, waits out the fire timer, then is unparented and shot at a random target.
 * Multishot definitions fire several rounds per cycle, separated by a shorter delay, before the
 * reload timer runs. When the target list empties, the state returns to Off and any chambered
 * round is destroyed. Init must run before the first Update, because the timers are created there.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used by cannons and similar objects.
/// </summary>
public class Component_ProjectileLauncher : MonoBehaviour
{
    public ProjectileDefinition m_projectileDef;
    public DrawnObject m_owner;

    private ProjectileLauncherStateID m_state;

    /// <summary>
    /// Delay before a chambered round fires; within a burst only the first shot waits on it.
    /// </summary>
    private Timer m_shotTimer;

    private Timer m_multiBulletTimer;
    /// <summary>
    /// Shots remaining in the current burst; refilled to BulletsPerShot after each reload.
    /// </summary>
    private int m_rapidFireBulletsLeft;

    private Timer m_reloadTimer;

    /// <summary>
    /// The round currently held at the launcher; set by TryChamberARound and cleared when it is
    /// fired or destroyed.
    /// </summary>
    private DrawnObject m_chamberedShot;

    public List<DrawnObject> m_targets = new List<DrawnObject>();

    /// <summary>
    /// Chooses which timer gates the next shot: the multi-bullet delay inside a burst, otherwise
    /// the fire timer.
    /// </summary>
    private bool m_inMiddleOfMultiShot = false;

    // Public Interface

    public bool HasTargets { get { return m_targets.Count > 0; } }

    public void Init(DrawnObject drawnObject)
    {
        m_owner = drawnObject;
        m_projectileDef = drawnObject.Definition.ProjectileDef_BasicAttack;

        // All timers are created here, so Init is required before the launcher can run.
        m_shotTimer = new Timer(m_projectileDef.SecondsToFireRange);
        m_reloadTimer = new Timer(m_projectileDef.SecondsToReload);

        if (m_projectileDef.HasMultishot == true)
        {
            m_multiBulletTimer = new Timer(m_projectileDef.MultishotDelay);
            m_rapidFireBulletsLeft = m_projectileDef.BulletsPerShot;
        }
    }

    public void StartShootingAt(DrawnObject target)
    {
        // Duplicates are rejected, so one StopShootingAt call fully removes a target.
        if (m_targets.Contains(target))
        {
            GuiManager.ErrorMessage("Trying to target something that's already a target: " + target);
            return;
        }

        m_targets.Add(target);
    }

    public void StopShootingAt(DrawnObject target)
    {
        // Removing the last target sends the launcher back to Off.
        m_targets.Remove(target);
        CheckForNoTargets();
    }

    public void StopShooting()
    {
        m_targets.Clear();
        CheckForNoTargets();
    }

    private void Update()
    {
        if (Game.IsSimulationPaused())
            return;

        // Nothing runs while the simulation is paused, so no timer advances.
        if (m_state == ProjectileLauncherStateID.Off)
            Update_Off();
        else if (m_state == ProjectileLauncherStateID.Reloading)
            Update_Reloading();
        else if (m_state == ProjectileLauncherStateID.RoundChambered)
            Update_RoundChambered();
        else
            GuiManager.ErrorMessage("Unhandled state in ProjectileLauncher: " + m_state);
    }

    private void Update_Off()
    {
        if (HasTargets == true)
            TryChamberARound();
    }

    private void Update_Reloading()
    {
        m_reloadTimer.Update(Time.deltaTime);

        if (m_reloadTimer.Going == true)
            return;

        // When the reload finishes, a new round is chambered and the burst count is refilled.
        TryChamberARound();
        m_state = ProjectileLauncherStateID.RoundChambered;

        if (m_projectileDef.HasMultishot == true)
        {
            m_rapidFireBulletsLeft = m_projectileDef.BulletsPerShot;
            m_inMiddleOfMultiShot = false;
        }
    }

    private void Update_RoundChambered()
    {
        // Root is being reset to 0.0 every frame. This fixed a problem with Component_RotatesWithMovement

        if (m_chamberedShot.X != 0.0f || m_chamberedShot.Y != 0.0f)
            m_chamberedShot.SetLocalRootPosition(0.0f, 0.0f); 
        

        // Shoot
        if (m_inMiddleOfMultiShot == true)
        {
            // Inside a burst only the multi-bullet timer is advanced; the fire timer waits.
            m_multiBulletTimer.Update(Time.deltaTime);
            if (m_multiBulletTimer.Going == true)
                return;
        }
        else
        {
            m_shotTimer.Update(Time.deltaTime);
            if (m_shotTimer.Going == true)
                return;
        }

        // Fires once the active timer has finished.
        FireChamberedShot();

        // Rapid Fire Pulses
        if (m_projectileDef.HasMultishot == true && m_rapidFireBulletsLeft > 1)
        {
            // Example with BulletsPerShot 3: the first shot takes the count from 3 to 2, the
            // second from 2 to 1, and the third sees 1 and goes to reload, so three shots are
            // fired in all.
            m_rapidFireBulletsLeft--;
            m_inMiddleOfMultiShot = true;

            TryChamberARound();
            m_multiBulletTimer.Reset();
        }
        else
        {
            // The fire timer is reset too, so the next cycle waits for the reload and then the
            // full fire delay.
            m_state = ProjectileLauncherStateID.Reloading;
            m_reloadTimer.Reset();

            m_shotTimer.Reset();
        }
    }

    private void TryChamberARound() 
    {
        // If a round is already held, only the state is corrected and nothing is spawned.
        if (m_chamberedShot != null)
        {
            GuiManager.ErrorMessage("Trying to chamber a round in ProjectileLauncher when there was already one chambered.");
            m_state = ProjectileLauncherStateID.RoundChambered;
            return;
        }

        // Spawn ammo
        m_chamberedShot = DrawnObject.Create(PrefabDB.GetPrefab(m_projectileDef.PrefabName), null, -0.5f);
        
        // Setup projectile script (for damage and other related data
        Component_Projectile projectile = m_chamberedShot.GetComponent<Component_Projectile>();
        if (projectile == null)
        {
            GuiManager.ErrorMessage("Projectile prefab needs a Component_Projectile component added to it: " + m_projectileDef.PrefabName);
            m_targets.Clear();
            return;
        }

        projectile.Init(m_projectileDef);

        // Parent to our root
        m_chamberedShot.Root.transform.parent = this.transform;
        // The round sits at the launcher's origin until it is fired.
        m_chamberedShot.SetLocalRootPosition(Vector3.zero);
        m_state = ProjectileLauncherStateID.RoundChambered;

        // The projectile is told it is chambered only after it has been initialised and parented.
        projectile.Chambered();
    }

    private void CheckForNoTargets()
    {
        if (HasTargets == true)
            return;

        // The state returns to Off on every call that finds no targets, even when no round is
        // held.
        m_state = ProjectileLauncherStateID.Off;

        if (m_chamberedShot == null)
            return;

        // A round that was never fired is destroyed with the PurposeFulfilled reason.
        m_chamberedShot.DestroyDrawnObject(DeathReasonID.PurposeFulfilled);
        m_chamberedShot = null;
    }

    private void FireChamberedShot()
    {
        // Detach from our root
        m_chamberedShot.Root.transform.parent = null;

        // Select targets
        DrawnObject target = Globals.RandomElement<DrawnObject>(m_targets);
        // A chosen target that no longer exists is removed, and the method returns without
        // shooting.
        if (VerifyTarget(target) == false)
            return;

        // Shoot
        if (m_chamberedShot != null && m_chamberedShot.gameObject != null)
        {
            Component_Projectile projectile = m_chamberedShot.GetComponent<Component_Projectile>();
            if (projectile != null)
            {
                projectile.ShootAt(target);
                ObjectAnim.PlayBeingFiredProjectile(m_owner, target);
            }
        }

        // Release Control
        m_chamberedShot = null;
    }

    private bool VerifyTarget(DrawnObject target)
    {
        // Unity's overloaded null check also treats a destroyed object as null.
        if (target == null || target.gameObject == null)
        {
            m_targets.Remove(target);
            CheckForNoTargets();
            return false;
        }

        return true;
    }
}
