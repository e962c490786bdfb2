using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collection book of every creature, sorted, laid out in a scrolling grid; it reopens centred near
/// the creature that was closest to the centre when it was last closed.
/// </summary>
public class Menu_DragonBook : MonoBehaviour {

	public Component_NGUI_UITransition m_transitioner;

	public		UIGrid					m_grid;
	public		UIScrollView			m_scrollView;
	public		UIPanel					m_scrollViewClippingUIPanel;
	public		UICenterOnChild			m_centerOnChild;
	public		GameObject				m_headerTitle;
	public		GameObject				m_headerDragonPower;
	public		UILabel					m_dragonPowerNumber;
	public		UILabel					m_dragonDiscoveredCount;

	private		bool					m_needsLayoutRefresh	= false;
				List<ScrollItem_DragonBookDragon> GridChildren	= new List<ScrollItem_DragonBookDragon>();
				/// <summary>
				/// Sort order to centre on at the next Show. Starts at int.MinValue, so on the
				/// first open the item with the lowest sort order wins.
				/// </summary>
				int						m_repositionSortOrder	= int.MinValue;




	// 1.0 -----------------------------------
	void Awake()
	{
		// Stays off until dragons are added, so the empty grid is not centred before it has any
		// children.
		m_centerOnChild.enabled = false;
	}
	
	public static bool ShouldDragonBookButtonBeVisible
	{
		get
		{
			// Hidden outside a home area, or while total dragon power is below 5.
			if(	!Game.InAHomeArea || 
				Monster.TotalDragonPower < 5) return false;
			
			return true;
		}
	}
	
	public static void DragonBookButtonPressed()
	{
		if(!Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.activeSelf) //if it is already active, then this event handler is being pinged via Android Back Button being pressed
			Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.Show();
	}

	void OnEnable()
	{
		// Every open back-button handler adds one here; OnDisable removes it and never lets the
		// count drop below zero.
		Game.NumAndroidBackButtonHandlersShowing++;
	}

	void OnDisable()
	{
		if(Game.NumAndroidBackButtonHandlersShowing > 0)
			Game.NumAndroidBackButtonHandlersShowing--;
	}

	public void Show()
	{
		// The header labels are filled before the grid is built, so the transition shows both
		// already filled.
		SetInfo();
		AddAllDragons();
		m_transitioner.Show();
	}
	
	void Update()
	{
		//this is done because after grid repositions, we want to re-center on the focused item.
		if( m_needsLayoutRefresh )
		{
			m_needsLayoutRefresh = false;

			m_grid.Reposition();
			// This runs one frame after the grid was rebuilt, so Reposition has given the children
			// their final positions before centring.
			TryReposition();
		}

		if( Game.AndroidBackButtonOrESCPressed() )
		{
			// A simulated back press is cleared here so it closes only this one dialog.
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			CloseAndClear();
		}
	}

	void SetInfo()
	{
		m_dragonPowerNumber.text 		= Monster.TotalDragonPower.ToString();
		m_dragonDiscoveredCount.text 	= Monster.GetTotalDragonsDiscovered().ToString();
	}

	void AddAllDragons()
	{
		//turn on grid in case its off from last update (for reposition purposes)
		m_grid.enabled = true;

		ScrollItem_DragonBookDragon script;
		GameObject obj = null;
	
		// The list is copied so sorting does not reorder Monster.Monsters itself.
		List<Monster> SortedMonsters = new List<Monster>(Monster.Monsters);
		
		SortedMonsters.Sort();
		
		for( int i = 0; i < SortedMonsters.Count; i++ )
		{
			obj = NGUITools.AddChild(m_grid.gameObject, PrefabDB.GetPrefab("NGUI_DragonBook_ScrollItem"));

			script = obj.GetComponent<ScrollItem_DragonBookDragon>();
			
			script.SetInfo( SortedMonsters[i] );
			
			GridChildren.Add(script);
		}

		m_needsLayoutRefresh	= true;
		m_centerOnChild.enabled = true;
	}

	public void CloseAndClear()
	{
		// This must run before ClearAllItems, which empties GridChildren and so loses each item's
		// offset from centre.
		SetUpRepositionForNextOpen();

		ClearAllItems();
		m_transitioner.Hide();
	}




	void SetUpRepositionForNextOpen()
	{
		//turn on centerOnChild, in case its off from the previous time the window was closed
		m_centerOnChild.enabled = true;
		
		
		// The loop keeps the lowest DeltaXFromCenter. If there are no children, sortOrder stays
		// int.MaxValue.
		float currentClosestToCenter = float.MaxValue;
		
		//determine which child we should reposition to at next Show
		int sortOrder = int.MaxValue;
		foreach (ScrollItem_DragonBookDragon itemScript in GridChildren)
		{
			if( itemScript.DeltaXFromCenter < currentClosestToCenter )
			{
				currentClosestToCenter = itemScript.DeltaXFromCenter;
				sortOrder = itemScript.m_drawnIcon_dragon.DrawnObj.Definition.CollectionBookSortOrder;
			}
		}
		
		m_repositionSortOrder = sortOrder;
	}

	void TryReposition()
	{
		ScrollItem_DragonBookDragon scriptClosestToFocusItem = null;
		long closestDelta = long.MaxValue;

		foreach (ScrollItem_DragonBookDragon itemScript in GridChildren)
		{
			if(itemScript.m_drawnIcon_dragon.DrawnObj == null)
			{
				// This stops the whole search at the first item with no drawn object, so items
				// after it are never considered.
				break;
			}

			MatchObjectDefinition def = itemScript.m_drawnIcon_dragon.DrawnObj.Definition;

			// Example: target 12 with items 10 and 13 gives deltas 2 and 1, so item 13 is centred.
			long delta = System.Math.Abs((long)def.CollectionBookSortOrder - m_repositionSortOrder);

			if(delta < closestDelta)
			{
				closestDelta = delta;
				scriptClosestToFocusItem = itemScript;
			}
		}

		//find the transform with the closest sort order and CenterOn to it
		if(scriptClosestToFocusItem != null)
			m_centerOnChild.CenterOn( scriptClosestToFocusItem.transform );

		//turn off centerOnChild (so the user can drag the view) -
		//	it needs to be active here for the CenterOn call to work (CenterOn is a public so we can use it, it is NOT a trigger)
		m_centerOnChild.enabled = false;
	}

	void ClearAllItems()
	{
		//turn on grid in case its off from last update (for reposition purposes)
		m_grid.enabled = true;
		
		foreach (ScrollItem_DragonBookDragon scriptRef in GridChildren)
		{
			// The item is detached first so the grid stops counting it straight away, because
			// NGUITools.Destroy may not take effect until the end of the frame.
			scriptRef.gameObject.transform.parent = null;
			
			scriptRef.m_drawnIcon_dragon.DrawnObj.DestroyDrawnObject_UI_Icon();

			NGUITools.Destroy(scriptRef.gameObject);
		}
		
		GridChildren.Clear();

		m_needsLayoutRefresh = true;
	}


	/// <summary>
	/// Only monster create and destroy events update the badge. It can also turn the button on once
	/// the visibility rule is met.
	/// </summary>
	public static void TryUpdateDragonBookPIP(DrawnObject thingCreatedOrDestroyed)
	{
		if(!thingCreatedOrDestroyed.Definition.IsAMonsterDef)
			return;

		if(!Singleton<InLevel_UIEventHandler>.Instance.Obj_DragonBookButton.activeSelf)
		{
			if (ShouldDragonBookButtonBeVisible)
				Singleton<InLevel_UIEventHandler>.Instance.Obj_DragonBookButton.SetActive(true);
			else
				return; //don't try to activate the pip if the button isn't showing.
		}
		
		ForceUpdatePIPCount();
	}

	public static void ForceUpdatePIPCount()
	{
		int numMergables = Monster.CountMergesForDragonBookPIP();

		Singleton<InLevel_UIEventHandler>.Instance.Label_DragonBook_PipCount.text 	= numMergables.ToString();
		// The badge is hidden when the count is zero, but its label still gets the number.
		Singleton<InLevel_UIEventHandler>.Instance.DragonBook_Pip.SetActive(numMergables > 0);
	}
	// 1.0 -----------------------------------
}
