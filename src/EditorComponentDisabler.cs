/*
 * Destroys each listed component once at Start, then removes itself; a null or empty list shows an
 * error and only removes itself.
 */
using UnityEngine;
using System.Collections.Generic;


internal class EditorComponentDisabler : MonoBehaviour {
	public List<Component> m_componentsToDisable;

	void Start()
	{
		if (m_componentsToDisable == null || m_componentsToDisable.Count == 0)
		{
			GuiManager.ErrorMessage("EditorComponentDisabler had no component to disable.");
			Destroy(this);
			return;
		}
		
		DisableComponents();

		Destroy(this);
	}
	
	void DisableComponents()
	{
		foreach (Component component in m_componentsToDisable)
			Destroy(component);
	}
}
