/*
 * Modal that shows the mystic cloud lock and how it is unlocked. Show and Hide go through a
 * transition component that Show finds and caches. Start fills two icon slots from named prefabs.
 */
using UnityEngine;

public class Modal_MysticCloudLock : MonoBehaviour
{

	public Component_NGUI_DrawnObjectIcon	m_drawnIcon_lock;
	public Component_NGUI_DrawnObjectIcon	m_drawnIcon_howTo;

/* -------------------------------------------------------------------------------- */
	Component_NGUI_UITransition m_transitioner;
/* -------------------------------------------------------------------------------- */
	public void Show()
	{
		if( m_transitioner == null ) m_transitioner = GetComponent<Component_NGUI_UITransition>();
		m_transitioner.Show();
	}
	public void Hide()
	{
		m_transitioner.Hide();
	}
/* -------------------------------------------------------------------------------- */
	private void Start()
	{
		// Each icon is created only if its slot has no drawn object yet.
		if( m_drawnIcon_lock.HasDrawnObject == false )
		{	DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab("MysticCloud_LockAndCloudsImage"), m_drawnIcon_lock, false ); }

		if( m_drawnIcon_howTo.HasDrawnObject == false )
		{	DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab("MysticCloud_HowToUnlock"), m_drawnIcon_howTo, false ); }
	}
}
