using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Viewer for the items in one discovery chain. It also keeps the queue of new discoveries that the
/// HUD button works through.
/// </summary>
public class Menu_ItemsDiscovered : MonoBehaviour
{
	static public		List<MatchObjectDefinition> NewDiscoveryList	= new List<MatchObjectDefinition>();

	public		Component_NGUI_UITransition						m_transitioner;
	public		UILabel											m_labelChain;
	
	public		UIGrid											m_grid;
	public		UIScrollView									m_scrollView;
	public		UIPanel											m_scrollViewClippingUIPanel; //the panel in charge of clipping this scroll view
	public		UICenterOnChild									m_centerOnChild;

	public		GameObject										m_headerDiscovery;
	public		GameObject										m_headerChainInfo;
	
	private		bool											m_needsLayoutRefresh = false;
	private		MatchObjectDefinition							m_itemToFocusOnDuringRefresh;
		List<ScrollItem_ItemDiscovered>GridChildren = new List<ScrollItem_ItemDiscovered>();
	// Hooks for mono
	void OnEnable()
	{
		Game.NumAndroidBackButtonHandlersShowing++;
	}

	void OnDisable()
	{
		if(Game.NumAndroidBackButtonHandlersShowing > 0)
			Game.NumAndroidBackButtonHandlersShowing--;
	}

	void Update()
	{
		if(m_needsLayoutRefresh)
		{
			m_needsLayoutRefresh = false;

			m_grid.Reposition();
		}
		else if(m_itemToFocusOnDuringRefresh != null)
		{
			//need to wait for the grid Reposition call to take effect - so this needs to be called next Update 
			FocusScrollViewOnItem( m_itemToFocusOnDuringRefresh );
			m_itemToFocusOnDuringRefresh = null;
		}

		if( Game.AndroidBackButtonOrESCPressed() )
		{
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;

			CloseAndClear();
		}
	}
	
	public static void TryItemDiscovered(DrawnObject obj)
	{
		if( Game.Instance.CurrentLevel == null )
			return;
		
		if( Game.Instance.CurrentLevel.State != LevelStateID.Playing )
			return;


		MatchObjectDefinition def = obj.Definition;
		
		if( !def.HasChain ) return;
		
		// Only items not yet discovered change state, so each item enters the queue at most once.
		if(def.m_discoveryState == DiscoveryItemStateID.NONE || def.m_discoveryState == DiscoveryItemStateID.Undiscovered)
			def.m_discoveryState = DiscoveryItemStateID.JustDiscoveredAndUnlockable;
		else
		{
			return;
		}

		


		string info					= ScriptLocalization.Script.Info_ObjectDiscovered;
		info						= info.Replace("{0}", obj.Definition.Name );
		FloatingText.CreateInfoText(info, InfoTextColorID.Green, obj);


		Singleton<AudioManager>.Instance.PlayAtGui(Singleton<AudioManager>.Instance.SFX_JustDiscoveredItem, Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButton.gameObject);
		

		// Nothing here removes entries; the HUD button always opens the first entry.
		NewDiscoveryList.Add( def );
		
		Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
	}


	// 1.0 -----------------------------------
	public void ShowFor( MatchObjectDefinition def, DiscoveryMenuTypeID menuType)
	{
		m_headerChainInfo.SetActive( menuType == DiscoveryMenuTypeID.ChainInfo);
		m_headerDiscovery.SetActive( menuType == DiscoveryMenuTypeID.Discovery );
	
		m_labelChain.text				= def.ChainName;
		
		AddAllItems(def);
		
		m_transitioner.Show();
	}
	
	public void CloseAndClear()
	{
		ClearAllItems();
		
		m_transitioner.Hide();
	}
	
	void ClearAllItems()
	{
		//turn on grid in case its off from last update (for reposition purposes)
		m_grid.enabled = true;
		
		foreach(ScrollItem_ItemDiscovered scriptRef in GridChildren)
		{
			// The item is detached before Destroy so the grid's next Reposition no longer counts
			// it.
			scriptRef.gameObject.transform.parent = null;			
			
			scriptRef.m_drawnIcon_main.DrawnObj.DestroyDrawnObject_UI_Icon();
			
			NGUITools.Destroy(scriptRef.gameObject);
		}
		
		GridChildren.Clear();
		
		m_needsLayoutRefresh = true;
	}
	
	void AddAllItems(MatchObjectDefinition discoveredItem)
	{
		//turn on grid in case its off from last update (for reposition purposes)
		m_grid.enabled = true;
		
		ScrollItem_ItemDiscovered script;
		GameObject obj;
		
		// The key is the English chain name, so the lookup does not depend on the chosen language.
		DiscoveryChain chain = DiscoveryChain.DiscoveryChains[ discoveredItem.EnglishChainName ];
		
		for(int i = 0; i < chain.ChainSize; i++)
		{
			bool isFinal = i == chain.ChainSize-1;
			
			obj = NGUITools.AddChild(m_grid.gameObject, PrefabDB.GetPrefab("NGUI_ItemDiscovered_Scroll_Item") );
			
			script = obj.GetComponent<ScrollItem_ItemDiscovered>();
			
			script.SetInfo(chain.Chain[i], isFinal);
			
			GridChildren.Add(script);
		}
		
		m_itemToFocusOnDuringRefresh = discoveredItem;
		m_needsLayoutRefresh = true;
	}
	
	//for 100% consistent results, this should come from Update, after the grid has reset to not be in the middle of animating and have everyone's final position
	void FocusScrollViewOnItem(MatchObjectDefinition focusOn)
	{
		// ChainPosition counts from 1, while GridChildren is indexed from 0 in chain order.
		// Example: position 3 is index 2.
		m_centerOnChild.CenterOn( GridChildren[ focusOn.ChainPosition-1 ].transform );

		// Turned off after centring so the user can drag the view freely.
		m_centerOnChild.enabled = false;
	}
	// 1.0 -----------------------------------
}
