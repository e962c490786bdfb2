/*
 * Places a DrawnObject as a UI icon inside this object's box collider. AttachDrawnObject stores
 * the object and enables the component, after which Start or Update runs Init. Init anchors the
 * object's parent to this object's center, scales the object to fit the collider, recenters it on
 * its bounds, optionally drops it to the collider's bottom edge, and adds a render queue modifier
 * against m_drawInFrontOf. The bounds field is remeasured after each scale, so later steps use the
 * current size. Update makes the object visible once, after the first successful Init.
 */
using UnityEngine;

public class Component_NGUI_DrawnObjectIcon : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Multiplies the collider size to get the target box; 0.5 fits the icon into half the
    /// collider.
    /// </summary>
    public float m_scale = 1f;
    public UIWidget m_drawInFrontOf;

    DrawnObject m_drawnObject;
    UIAnchor m_anchor;
    bool m_alignToBottom = true;
    Bounds m_drawnObjectBounds;
    bool m_initializedVisibility;
    bool m_started;
    RenderQueueModifierID m_renderQueueModifier;

    public DrawnObject DrawnObj { get { return m_drawnObject; } }
    public bool HasDrawnObject { get { return m_drawnObject != null; } }
    public string PrefabNameOfDrawnObject { get { return m_drawnObject == null ? string.Empty : m_drawnObject.Definition.PrefabName; } }
    #endregion

    public void AttachDrawnObject(DrawnObject drawnObject, bool alignToBottom)
    {
        AttachDrawnObject(drawnObject, alignToBottom, RenderQueueModifierID.FRONT);
    }

    public void AttachDrawnObject(DrawnObject drawnObject, bool alignToBottom, RenderQueueModifierID renderQueueModifier)
    {
        // A previously attached object has its UI icon destroyed before it is replaced.
        if(m_drawnObject != null)
            m_drawnObject.DestroyDrawnObject_UI_Icon();
        m_drawnObject = drawnObject;
        m_alignToBottom = alignToBottom;
        // Clearing m_started makes Update rerun Init for the new object and keeps OnEnable from
        // punching before layout.
        m_started = false;
        m_initializedVisibility = false;
        m_renderQueueModifier = renderQueueModifier;

        enabled = true;  // this object starts disabled
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        if (!VerifyState())
            return;

        SetAnchor();

        m_drawnObjectBounds = Globals.GetTotalBounds(m_drawnObject.Root);
        ScaleToFitInTargetBounds();

        ShiftPositionToAccountForOffCenterPivot();
        Align();
        
        if (m_drawInFrontOf != null)
        {
            Component_RenderQueueModifier qm = m_drawnObject.Root.AddComponent<Component_RenderQueueModifier>();
            qm.Init(m_drawInFrontOf, m_renderQueueModifier);
        }
        else
            GuiManager.ErrorMessage("Could not find main widget on Component_NGUI_DrawnObjectIcon.");

        m_started = true;
    }

    void Update()
    {
        // Retries the layout every frame until it succeeds. If VerifyState keeps failing, the
        // error is logged each frame and nothing else is done.
        if(!m_started)
            Init();
        if(!m_started)
            return;

        if (!m_initializedVisibility)
        {
            Globals.SetVisibility(m_drawnObject.Root, VisibilityID.Visible);
            m_initializedVisibility = true;
        }
    }

    void OnEnable()
    {
        Punch();
    }

    public void Punch()
    {
        // The appear animation plays only after Init has finished, so the enable caused by
        // AttachDrawnObject does not animate, but later re-enables do.
        if(m_drawnObject != null && m_started)
            ObjectAnim.PlayNewUIIconObjectAppear(m_drawnObject.Root);
    }

    void SetAnchor()
    {
        // The anchor goes on the parent of the root, leaving the root's own localPosition free for
        // the centering and alignment offsets.
        m_anchor = m_drawnObject.Root.transform.parent.gameObject.AddComponent<UIAnchor>();
        m_anchor.uiCamera = GuiManager.UICamera;
        m_anchor.container = gameObject;
        m_anchor.side = UIAnchor.Side.Center;
    }

    void ScaleToFitInTargetBounds()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        Vector3 targetBounds = collider.size*m_scale;

        // Dividing by the UI root scale turns the world-space width into the collider's units.
        float drawnObjectsXBoundsInScreenPixels = m_drawnObjectBounds.size.x / GuiManager.k_NGUI_UIRootScale.x;
        // Example: an object 200 units wide against a 100-unit target gives a ratio of 2, which
        // halves the X and Y scale; Z is left unchanged.
        float xFitAdjustRatio = drawnObjectsXBoundsInScreenPixels / targetBounds.x;

        if (xFitAdjustRatio == 0)
        {
            GuiManager.ErrorMessage("Trying to initialize a DrawnObject Icon using a width of 0! That's bad. Object: " + m_drawnObject.name);
            // A ratio of 1 leaves the scale as it is instead of dividing by zero.
            xFitAdjustRatio = 1;
        }

        m_drawnObject.Root.transform.localScale = new Vector3(m_drawnObject.Root.transform.localScale.x / xFitAdjustRatio,
            m_drawnObject.Root.transform.localScale.y / xFitAdjustRatio,
            m_drawnObject.Root.transform.localScale.z);

        m_drawnObjectBounds = Globals.GetTotalBounds(m_drawnObject.Root);

        float drawnObjectsYBoundsInScreenPixels = m_drawnObjectBounds.size.y / GuiManager.k_NGUI_UIRootScale.y;
        float yFitAdjustRatio = drawnObjectsYBoundsInScreenPixels / targetBounds.y;

        // After the width is matched, a still-too-tall object is shrunk again by the height ratio,
        // so 150 against 100 divides by 1.5; shorter objects are not enlarged.
        if (yFitAdjustRatio > 1f)
        {
            m_drawnObject.Root.transform.localScale = new Vector3(m_drawnObject.Root.transform.localScale.x / yFitAdjustRatio,
            m_drawnObject.Root.transform.localScale.y / yFitAdjustRatio,
            m_drawnObject.Root.transform.localScale.z);
            m_drawnObjectBounds = Globals.GetTotalBounds(m_drawnObject.Root);    
        }
    }

    void ShiftPositionToAccountForOffCenterPivot()
    {
        // Moving the root by its pivot minus its bounds center puts the bounds center on the
        // anchor point; Z is reset to 0.
        Vector3 shiftPosition = m_drawnObject.Root.transform.position - m_drawnObjectBounds.center;
        m_drawnObject.Root.transform.localPosition = new Vector3(shiftPosition.x, shiftPosition.y, 0);
    }

    void Align()
    {
        if (!m_alignToBottom)
            return;

        Vector3 bounds = GetComponent<BoxCollider>().size;
        // Half the collider height is converted to world units by the UI root scale. The yShift
        // lowers the object by that amount minus half its own height, so the two bottom edges
        // meet.
        float distanceAwayFromEdgeInScreenPixels = (bounds.y / 2);
        distanceAwayFromEdgeInScreenPixels *= GuiManager.k_NGUI_UIRootScale.y;
        float halfDrawableBoundsHeightInScreenPixels = m_drawnObjectBounds.size.y / 2;
        float yShift = distanceAwayFromEdgeInScreenPixels - halfDrawableBoundsHeightInScreenPixels;
        m_drawnObject.Root.transform.localPosition = new Vector3(m_drawnObject.Root.transform.localPosition.x, m_drawnObject.Root.transform.localPosition.y - yShift, m_drawnObject.Root.transform.localPosition.z);
    }

    bool VerifyState()
    {
        if (m_drawnObject == null)
        {
            GuiManager.ErrorMessage("Trying to Attach a DrawnObject to UI, but the drawnObject is null for some reason. One cause for this is if this DrawnObjectIcon component runs Start() before something has a chance to attach a DrawnObject to it. Are you making sure this is not enabled before attaching the DrawnObject?\nOr maybe you parented a Component_NGUI_DrawnObjectIcon in the heirarchy beneath another one, which isn't supported.");
            return false;
        }

        if (m_drawnObject.State != MatchStateID.Icon)
        {
            GuiManager.ErrorMessage("Trying to Attach a DrawnObject to UI, but it isn't in the Icon state. Use DrawnObject.CreateIcon().");
            // An object in the wrong state is destroyed and dropped, so later retries report it as
            // null.
            m_drawnObject.DestroyDrawnObject();
            m_drawnObject = null;
            return false;
        }

        return true;
    }
}
