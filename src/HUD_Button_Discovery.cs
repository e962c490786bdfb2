/*
 * Backs the HUD button for new discoveries. Menu_ItemsDiscovered.TryItemDiscovered appends
 * definitions to a static queue, WantsToShow reports whether the button should appear, and Pressed
 * opens the discovery menu for the oldest entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_Button_Discovery : MonoBehaviour {
	
	// 1.0 -----------------------------------
	static List<MatchObjectDefinition>	DiscoveryList	{ get {return Menu_ItemsDiscovered.NewDiscoveryList;} }
	
	public static HUD_Button_Discovery Instance
	{
		get
		{
			// Returns null outside a level or home area, so callers such as DiscoveryButtonObj
			// must check for it.
			if( Game.Instance.CurrentLevel == null ) return null;
			if( !Game.InLevelOrHome ) return null;
			
			return Singleton<InLevel_UIEventHandler>.Instance.DiscoveryHudButton;
		}
	}
	
	public static GameObject DiscoveryButtonObj
	{
		get
		{
			if(Instance == null)	return null;
			
			return Instance.gameObject;
		}
	}
	
	
	public bool IsShowing{ get{ return this.gameObject.activeSelf; } }
	
	
	public void Pressed()
	{
		// If the queue is empty while the button shows, it logs an error and hides the button
		// instead of indexing an empty list.
		if( DiscoveryList.Count == 0 )
		{
			GuiManager.ErrorMessage("The Discovery button was showing, but the Discovery Queue is empty! Inconcievable!");
			gameObject.SetActive(false);
			return;
		}

		// The oldest entry is shown first; Pressed itself does not remove it from the queue.
		Singleton<InLevel_UIEventHandler>.Instance.DiscoveryMenu.ShowFor( DiscoveryList[0], DiscoveryMenuTypeID.Discovery );
	}
	
	
	public bool WantsToShow()
	{
		//make sure this button can't be turned on at the wrong time.
		if(Game.Instance.CurrentLevel == null || !Game.InLevelOrHome) return false;
		// The button may show only while the level is in the Playing state.
		if( Game.Instance.CurrentLevel.State != LevelStateID.Playing ) return false;
		
		return Menu_ItemsDiscovered.NewDiscoveryList.Count > 0;
	}
	// 1.0 -----------------------------------
}
