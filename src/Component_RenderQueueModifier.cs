using UnityEngine;

/// <summary>
/// Alters the RenderQueue of any graphics (LookParticles) that are being attached to the _DrawnObjects.
/// </summary>
public class Component_RenderQueueModifier : MonoBehaviour
{	
	public UIWidget m_relativeWidget;
	public RenderQueueModifierID m_renderModifierType;

	Renderer[] _renderers;
	int _lastQueue = 0;


	public void Init(UIWidget widgetToSortRelativeTo, RenderQueueModifierID renderModifier)
	{
		m_relativeWidget = widgetToSortRelativeTo;
		m_renderModifierType = renderModifier;
	}

	// Use this for initialization
	void Start ()
	{
		// Includes inactive children, but is collected once, so renderers added later are not
		// adjusted.
		_renderers = gameObject.GetComponentsInChildren<Renderer>(true);
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		if (gameObject == null) return; // shell destroyed?
		if (m_relativeWidget == null || m_relativeWidget.drawCall == null) return;

		int relativeQueue = m_relativeWidget.drawCall.renderQueue;

		// The _DrawnObjects typically are IN FRONT of the _UI, so it makes sense for this to default to being BEHIND the relative widget.
		relativeQueue += (m_renderModifierType == RenderQueueModifierID.FRONT) ? -1 : 1;

		// Materials are only touched when the widget's queue actually changes.
		if (_lastQueue != relativeQueue)
		{
			_lastQueue = relativeQueue;
			
			for (int i = 0; i < _renderers.Length; ++i)
			{
				if (_renderers[i] == null) continue;
				
				// Reading material gives each renderer its own instance, so the shared material is
				// left unchanged.
				_renderers[i].material.renderQueue = _lastQueue;
			}
		}
	}

	public static void SetSortingLayerOnAll(GameObject root, string sortingLayerName) 
	{
		Globals.SetSortingLayerOnAll( root, sortingLayerName, true );
	}
}
