/*
 * Shows one of two chest sprites for the locked chest merge test: variant 0 enables the parent's
 * SpriteRenderer and hides this object's, and any other variant does the reverse. The choice is
 * applied in Start and again on the next two Update calls, then the component disables itself.
 */
using UnityEngine;

public class LockedChestTestGraphicSwap : MonoBehaviour 
{
	//variables
	SpriteRenderer originalArt;
	SpriteRenderer newArt;

	private int m_updatedFrames = 0;

	void Start () 
	{
		originalArt = transform.parent.GetComponent<SpriteRenderer>();
		newArt = GetComponent<SpriteRenderer>();
		
		// A missing renderer is only reported; SetChestGraphic skips null renderers, so the other
		// one is still toggled.
		if( originalArt == null )
			GuiManager.ErrorMessage("Could not get SpriteRenderer for a locked chest's original art in the Chest Merge A/B test, for test variant: "+BrataRen.MergeDragons.MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION+", chest: "+transform.parent.gameObject.name );
		
		if( newArt == null )
			GuiManager.ErrorMessage("Could not get SpriteRenderer for a locked chest's new art in the Chest Merge A/B test, for test variant: "+BrataRen.MergeDragons.MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION+", chest: "+transform.parent.gameObject.name );
	
		SetChestGraphic();
	}
	
	void SetChestGraphic()
	{
		if( BrataRen.MergeDragons.MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION==0 )
		{
			if( originalArt!=null )
				originalArt.enabled = true;
		
			if( newArt!=null )
				newArt.enabled = false;
		}
		else
		{
			if( originalArt!=null )
				originalArt.enabled = false;
		
			if( newArt!=null )
				newArt.enabled = true;
		}
	}

	void Update()
	{
		SetChestGraphic();
		
		//after a few frames, disable this script
		m_updatedFrames ++;
		// The counter reaches 2 on the second Update, which ends the reapplying.
		if( m_updatedFrames>1 )
			enabled = false;
}
}
