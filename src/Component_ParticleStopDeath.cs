using UnityEngine;

// This attaches to a particle system attached to a drawn object and tells the particle system to stop when it dies.
public class Component_ParticleStopDeath : MonoBehaviour
{
	private bool m_stopped = false;
	
	// === Internal Stuff ===================================================================================
	private DrawnObject owner;
	// -- Functions --
	private void Start()
	{
		// The owner is the first DrawnObject found anywhere under the root of this hierarchy, not
		// only on a parent.
		owner = transform.root.GetComponentInChildren<DrawnObject>();
	}
	
	// === Monobehaviour Functions ================================================
	void Update ()
	{
		// The stop happens at most once, and every later frame returns early.
		if(m_stopped) return;

		// A missing or destroyed owner also stops the particles.
		if(owner == null || owner.IsDying())
		{
			var myParticles = GetComponent<ParticleSystem>();
			myParticles.Stop();
			m_stopped = true;
		}
	}
}
