/*
 * Shows or hides the active state and the tap arrow of a puzzle-event button every frame. The
 * button is active while the play area is free or a bomb booster is selected. With a bomb selected
 * the arrow always shows, and with a shovel or swapper it hides. Otherwise the arrow shows only
 * until it has been shown once by this component instance. Without a DrawnObject the component
 * disables itself in Awake.
 */
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using UnityEngine;

public class PuzzleEventMagicButton : Singleton<PuzzleEventMagicButton>
{
    public GameObject ActiveStateContainer;
    public GameObject TapArrow;

    private bool ShowedTapArrowThisSession;

    public DrawnObject m_drawnObject;

    // ---------------------------

    private void Awake()
    {
        m_drawnObject = GetComponent<DrawnObject>();

        if (m_drawnObject == null)
        {
            enabled = false;
            return;
        }
    }

    private void Start()
    {
        // Icon copies start inactive, but Update can still activate them on the next frame.
        if (m_drawnObject != null && m_drawnObject.IsIcon)
            SetInactiveVisuals();
    }
    // ---------------------------

    private void Update()
    {
        UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        if (GGScorePuzzleLevelController.Instance.IsPlayAreaFree() || GGBoostersController.Instance.IsBombSelected())
            SetActiveVisuals();
        else
            SetInactiveVisuals();
    }

    private void SetInactiveVisuals()
    {
        ActiveStateContainer.SetActive(false);
        TapArrow.SetActive(false);
    }

    private void SetActiveVisuals()
    {       
        ActiveStateContainer.SetActive(true);

        if (GGBoostersController.Instance.IsBombSelected())
            ShowArrow();
        else if (GGBoostersController.Instance.IsShovelSelected() || GGBoostersController.Instance.IsSwapperSelected())
            HideArrow();
        else if (!ShowedTapArrowThisSession)
            ShowArrow();
    }

    private void ShowArrow()
    {
        TapArrow.SetActive(true);
        // Set on every show, including bomb-driven ones, so a bomb display also uses up the
        // one-time hint.
        ShowedTapArrowThisSession = true;
    }

    private void HideArrow()
    {
        TapArrow.SetActive(false);
    }
}
