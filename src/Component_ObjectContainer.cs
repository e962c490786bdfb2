/*
 * Ties a child GameObject to the DrawnObject on its direct parent, registering itself as that
 * owner's ObjContainer in Awake. It shows or hides the wrapped m_object and ignores those requests
 * while m_object is unset.
 */
using UnityEngine;

public class Component_ObjectContainer : MonoBehaviour
{
	public GameObject m_object;
	public DrawnObject m_owner;

	void Awake()
	{
		// this.gameObject is itself not the DrawnObject or Component_ObjectContainer
		m_owner = gameObject.transform.parent.gameObject.GetComponent<DrawnObject>();
		if (m_owner != null)
			m_owner.ObjContainer = this;
		else
			GuiManager.ErrorMessage("Component_ObjectContainer is trying to find its DrawnObject but it cannot find it. Make sure this is exactly one step below the DrawnObject in the hierarchy, or update the functionality of how we search for the DrawnObject.");
	}
	/// <summary>
	/// Same effect as ActivateObject or DeactivateObject, picked by the flag.
	/// </summary>
	public void SetActive(bool active)
	{
		if (m_object != null)
			m_object.SetActive(active);
	}
	public void ActivateObject()
	{
		if( m_object != null )
			m_object.SetActive(true);
	}
	public void DeactivateObject()
	{
		if (m_object != null)
			m_object.SetActive(false);
	}
}
