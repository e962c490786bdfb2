/*
 * Places an NGUI progress bar in the world above a target object and keeps it updated. Init
 * instantiates or adopts the bar, parents it under Board.InWorldUIRoot with a fixed scale, and
 * registers a delegate that fills the slider; that delegate runs once in Init and then every
 * Update. LateUpdate moves the bar to follow the target. An optional speed-up button child
 * forwards clicks to an action supplied by the owner. DetachProgressBar destroys both the bar and
 * this component, and Verify destroys the component once the bar or slider is gone.
 */
using UnityEngine;

/// <summary>
/// Global component for any object that needs to display a progress bar.
/// 
/// User can generate or use prefab and hand off control with Init()
/// Root is responsible to update and destroy progress bars.
/// </summary>
public class Component_ProgressMeter : MonoBehaviour, IDetachable
{
    /// <summary>
    /// Receives the bar's slider and the optional label, which stays null unless Init was asked to
    /// search for one.
    /// </summary>
    public delegate void Delegate_UpdateProgress(UISlider slider, UILabel label);
    public Delegate_UpdateProgress OnUpdateProgressRequest;

    /// <summary>
    /// Offsets the bar by -1 on z from the target.
    /// </summary>
    private static float k_meterZAddition = -1.0f;

    public static Vector3 k_NGUItoWorldProgressMeterScale = new Vector3(0.004166667f, 0.004166667f, 1f);

    // Member Variables
    public GameObject m_progressBar;
    public UISlider m_progressBarSlider;

    private GameObject m_positionRelativeTo;
    private float m_verticalDisplacement;
    private UILabel m_optionalLabelToUpdate;

    /// <summary>
    /// Holds the bar's position after each LateUpdate so UpdatePosition can skip an unchanged
    /// write.
    /// </summary>
    private Vector3 m_lastPosition = Vector3.zero;

    private System.Action m_Event_SpeedUpButtonClicked;
    private Component_SpeedUpButton m_speedUpComponent;

    // Monobehaviour
    private void Start()
    {
    }

    public void Init(GameObject positionRelativeTo, string barPrefabName, float verticalDisplacement, Delegate_UpdateProgress progressDelegate, bool searchForLabelToUpdate)
    {
        // Instantiates the named prefab from PrefabDB and hands it to the overload that adopts an
        // existing bar object.
        Init(positionRelativeTo, (GameObject)Object.Instantiate(PrefabDB.GetPrefab(barPrefabName)), verticalDisplacement, progressDelegate, searchForLabelToUpdate);
    }

    public void Init(GameObject positionRelativeTo, GameObject barObject, float verticalDisplacement, Delegate_UpdateProgress progressDelegate, bool searchForLabelToUpdate)
    {
        m_positionRelativeTo = positionRelativeTo;
        m_progressBar = barObject;
        // The bar is activated and its local transform reset under the in-world UI root before the
        // scale is applied.
        m_progressBar.SetActive(true);

        Transform barTransform = m_progressBar.transform;
        barTransform.parent = Board.InWorldUIRoot.transform;
        barTransform.localPosition = Vector3.zero;
        barTransform.localRotation = Quaternion.identity;
        barTransform.localScale = Vector3.one;
        barObject.layer = Board.InWorldUIRoot.layer;

        // Replaces the Vector3.one scale set just above with the fixed in-world scale.
        m_progressBar.transform.localScale = k_NGUItoWorldProgressMeterScale;

        m_progressBarSlider = m_progressBar.GetComponent<UISlider>();

        m_verticalDisplacement = verticalDisplacement;
        if (searchForLabelToUpdate == true)
            m_optionalLabelToUpdate = m_progressBar.GetComponentInChildren<UILabel>();

        // += adds to any earlier subscriber, so calling Init twice would invoke both delegates.
        OnUpdateProgressRequest += progressDelegate;
        // Fills the bar once right away, so it shows the correct value before the first Update.
        if (OnUpdateProgressRequest != null)
            OnUpdateProgressRequest(m_progressBarSlider, m_optionalLabelToUpdate);

        UpdatePosition();
    }

    // Public Interface
    public void DetachProgressBar()
    {
        // Repeat calls do nothing because m_progressBar is cleared below.
        if (m_progressBar == null)
            return;

        Destroy(m_progressBar);
        Destroy(this);
        // Destroy takes effect at the end of the frame: cleared now, Verify keeps this frame's
        // Update from calling back an owner that has already let go of its target.
        m_progressBar = null;
    }

    // IDetachable Interface
    public void Detach()
    {
        DetachProgressBar();
    }

    // Monobehaviour
    private void Update()
    {
        // Verify
        if (Verify() == false)
            return;

        // Update Slider
        if (OnUpdateProgressRequest == null)
            return;
        // Runs every frame, so the owner's callback sets the bar value continuously.
        OnUpdateProgressRequest(m_progressBarSlider, m_optionalLabelToUpdate);
    }

    private void LateUpdate()
    {
        // Verify
        if (Verify() == false)
            return;

        // Example: a target at (2, 1, 0) with a vertical displacement of 0.5 puts the bar at (2,
        // 1.8, -1).
        UpdatePosition();
        m_lastPosition = m_progressBar.transform.position;
    }

    // Private Interface
    private bool Verify()
    {
        // This also catches a bar that was destroyed from outside this component; the component
        // then removes itself.
        if (m_progressBar == null || m_progressBarSlider == null)
        {
            Destroy(this);
            return false;
        }

        return true;
    }

    private void UpdatePosition()
    {
        Vector3 newPosition = new Vector3(
            m_positionRelativeTo.transform.position.x,
            m_positionRelativeTo.transform.position.y + m_verticalDisplacement + 0.3f,
            m_positionRelativeTo.transform.position.z + k_meterZAddition);

        if (newPosition == m_lastPosition)
            return;

        m_progressBar.transform.position = newPosition;
    }

    public void TryInitSpeedUpButton(System.Action event_SpeedUpButtonClicked)
    {
        // Must be called after Init, because it searches the bar object that Init stored.
        m_speedUpComponent = m_progressBar.GetComponentInChildren<Component_SpeedUpButton>();
        if (m_speedUpComponent == null)
        {
            GuiManager.ErrorMessage("Calling Init for a speed up button on a progress meter that doesn't have a speed up button.");
            return;
        }

        // SpeedUpButtonClicked invokes this action; below, the button is hidden while no
        // "Level_Home" save file exists.
        m_Event_SpeedUpButtonClicked = event_SpeedUpButtonClicked;
        m_speedUpComponent.Init(this);

        // Hide speed up button for tutorial
        if (Level.LevelSaveFileExists("Level_Home") == false)
            m_speedUpComponent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when no action was registered.
    /// </summary>
    public void SpeedUpButtonClicked()
    {
        // Execute command
        if (m_Event_SpeedUpButtonClicked != null)
            m_Event_SpeedUpButtonClicked();
    }

    /// <summary>
    /// Hides the button; logs an error if TryInitSpeedUpButton never found one.
    /// </summary>
    public void ActivateSpeedUp()
    {
        if (m_speedUpComponent == null)
        {
            GuiManager.ErrorMessage("Could not find the speed up button when trying to hide it.");
            return;
        }

        m_speedUpComponent.gameObject.SetActive(false);
    }
}
