/*
 * Keeps a static registry of help arrows so other code can show or hide an arrow by its
 * HelpArrowTypeID. Each arrow adds itself in Awake unless its type is None, and SceneExitCleanup
 * must empty the registry when a scene ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class BouncingArrow : MonoBehaviour
{
	public HelpArrowTypeID ArrowType;
	public GameObject ArrowObj;

	public static List<BouncingArrow> Arrows = new List<BouncingArrow>();

	// ======================================================= Awake
	void Awake()
	{
		if( ArrowType == HelpArrowTypeID.None )
		{
			GuiManager.ErrorMessage("Bouncing Arrow has a HelpArrowTypeID of NONE. This needs to be set to something meaningful in the editor. Arrow will be deleted." );
			// Destroy(this) removes only this component, so a misconfigured arrow never joins the
			// registry.
			Destroy( this );
			return;
		}
		
		Arrows.Add( this );
	}

	// ======================================================= Show / Hide
	public static void Enable( HelpArrowTypeID arrowType )
	{
		if( arrowType == HelpArrowTypeID.None )
		{
			return;
		}

		// Enable activates only the first registered arrow with a matching type, while Disable
		// hides every match.
		foreach( BouncingArrow arrow in Arrows ) 
		{
			if( arrow.ArrowType == arrowType )
			{
				arrow.ArrowObj.gameObject.SetActive( true );
				return;
			}
		}
	}

	public static void Disable( HelpArrowTypeID arrowType )
	{
		if( arrowType == HelpArrowTypeID.None )
		{
			GuiManager.ErrorMessage( "Cannot request to disable arrows of type NONE." );
			return;
		}

		foreach( BouncingArrow arrow in Arrows )
			if( arrow.ArrowType == arrowType )
				arrow.ArrowObj.gameObject.SetActive( false );
	}

	public static void SceneExitCleanup()
	{
		Arrows.Clear();
	}
}
