using UnityEngine;

/// <summary>
/// Level goal panel showing the target object, how many are needed and its name. It is built once
/// on the first Show.
/// </summary>
public class Component_ToWinPanel : MonoBehaviour {

	public Component_NGUI_DrawnObjectIcon	m_drawnIcon_winObject;
	public UILabel							m_label_count;
	public UILabel							m_label_objectName;
	public Component_NGUI_UITransition		m_transitioner;

	private bool							m_initialized						= false;
	
	// 1.0 -----------------------------------
	public void Show()
	{
		BouncingArrow.Disable(HelpArrowTypeID.LevelWinGoal);
	
		TryInit();
		m_transitioner.Show();
	}
	
	public void Hide()
	{
		m_transitioner.HideWithParams(true);
	}
	
	
	//uses a flag to init, because for some reason, with the weird way this menu is disabled / re-enabled, Awake might happen BEFORE Level.Load
	//	even if this menu is turned on AFTER it should be
	void TryInit()
	{
		if(m_initialized)
			return;
		
		m_initialized = true;
		
		// A level with no win goal hides the panel for good, because m_initialized is already true
		// and the setup will not run again.
		if( !Game.Instance.CurrentLevel.Data.HasWinCondition )
		{
			gameObject.SetActive(false);
			GuiManager.ErrorMessage("To Win info panel trying to show, but this level has no win objective.");
			return;
		}

		DrawnObject target = DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab( Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName ), m_drawnIcon_winObject, false, true, RenderQueueModifierID.FRONT );
		if( target.IsABeing )  
		{
			if( target.transform.localScale.x > 0 ) //only assign if we haven't already.
				target.transform.localScale		= new Vector3(-1 * target.transform.localScale.x, target.transform.localScale.y, target.transform.localScale.z);
		}
		
		m_label_count.text						= Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabAmount.ToString();
		// This needs the prefab name to be a key in MatchObjectDefinition.Definitions, or the
		// lookup throws.
		m_label_objectName.text					= MatchObjectDefinition.Definitions[ Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabName ].Name;
	}
	// 1.0 -----------------------------------
}
