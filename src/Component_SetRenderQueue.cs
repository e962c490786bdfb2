/*
 * At start, gives this object's renderer its own copy of its shared material with a chosen render
 * queue, and destroys that copy when the object is destroyed.
 */
using UnityEngine;

public class Component_SetRenderQueue : MonoBehaviour
{
	// === Constants ==============================================================
	const int k_DEFAULT_RENDER_QUEUE = 3000;

	// === Members ================================================================
	Material m_material = null;

	// === Setup ==================================================================
	public int m_renderQueue = k_DEFAULT_RENDER_QUEUE;
	/// <summary>
	/// Init takes effect only if called before Start, where the value is applied.
	/// </summary>
	public void Init(int renderQueue)
	{	m_renderQueue = renderQueue;	}

	// === Monobehaviour Functions ================================================
	void Start()
	{
		// If there is no Renderer here, the particle system's renderer is tried, and nothing
		// happens if neither is found.
		var renderer = GetComponent<Renderer>();
		if(renderer == null)
		{
			var particle = GetComponent<ParticleSystem>();
			if(particle != null)
				renderer = particle.GetComponent<Renderer>();
		}

		if(renderer != null)
		{
			// Copying sharedMaterial keeps other renderers that share it on their own queue.
			m_material = new Material(renderer.sharedMaterial);
			m_material.renderQueue = m_renderQueue;
			renderer.material = m_material;
		}
	}

	void OnDestroy()
	{
		if(m_material != null)
			Destroy(m_material);
	}
}
