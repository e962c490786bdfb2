/*
 * At start, applies one sorting layer name and order to the renderer of each particle system on
 * this object or its children.
 */
using UnityEngine;

public class Component_ParticleSortingLayer : MonoBehaviour
{
	public int m_orderInLayer = 0;
	public string m_sortingLayerName = "Default";

	// Use this for initialization
	void Start ()
	{
		// The true argument includes inactive children.
		var particleSystem = GetComponentsInChildren<ParticleSystem>(true);
		if(particleSystem == null)
		{
			GuiManager.ErrorMessage("There is a Component_ParticleSortingLayer on "+this+" but no particle systems were found as children.");
			return;
		}

		foreach(var ps in particleSystem)
		{
			var pRenderer = ps.GetComponent<Renderer>();
			pRenderer.sortingLayerName = m_sortingLayerName;
			pRenderer.sortingOrder = m_orderInLayer;
		}
	}
}
