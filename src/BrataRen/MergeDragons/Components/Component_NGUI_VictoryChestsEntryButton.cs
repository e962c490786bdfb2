/*
 * Drives a HUD button for victory chests. Each chest slot has three sprites (ready, idle-locked,
 * unlocking), and a "new" or "ready" label reflects the state of all slots together. While a chest
 * unlocks, a timer label and slider show its progress. The button subscribes to
 * VictoryChestManager.UpdatedChests while enabled, but Update also recomputes the slots every
 * frame. Awake copies the instance into static fields so the static ShowChestHUD and
 * GetChestTransform can reach it, so those calls need an instance to have woken first.
 * Component_MaintainScale, also here, rescales its object every frame by the camera's zoom
 * counteraction factor.
 */
namespace BrataRen.MergeDragons.Components
{
    using global::BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
    using System.Collections.Generic;
    using UnityEngine;

    public class Component_NGUI_VictoryChestsEntryButton : MonoBehaviour
    {
        /// <summary>
        /// Added to the elapsed fraction so the slider is above zero from the first unlocking
        /// frame: a fraction of 0 gives 0.01, and 0.5 gives 0.51.
        /// </summary>
        private const float k_TimerSliderPrefillValue = 0.01f;

        public UISlider slider;
        /// <summary>
        /// Static and assigned in Awake, so with several instances it holds the component of the
        /// last one to wake.
        /// </summary>
        public static UIWidget widget;
        public UILabel labelTimer;
        public UILabel labelNew;
        public UILabel labelReady;
        public Component_NGUI_UITransition m_transitionerForModal;
        /// <summary>
        /// The three sprite lists are indexed by chest slot in UpdateStatus up to
        /// VictoryChestManager.chestCount, so each needs at least that many entries.
        /// </summary>
        public List<UISprite> m_victoryChestsReady = new List<UISprite>();
        public List<UISprite> m_victoryChestsIdleLocked = new List<UISprite>();
        public List<UISprite> m_victoryChests_Unlocking = new List<UISprite>();

        /// <summary>
        /// Null until some instance's Awake runs; the static methods dereference it without a
        /// check.
        /// </summary>
        private static GameObject thisGameObject;
        /// <summary>
        /// Remembers that a chest was unlocking on the previous frame, so the "timer hits zero"
        /// sound plays once, on the frame unlocking stops.
        /// </summary>
        private bool wasJustUnlocking = false;

        private void Awake()
        {
            thisGameObject = this.gameObject;
            widget = this.GetComponent<UIWidget>();
        }

        private void OnEnable()
        {
            // Deactivating here returns before subscribing; the OnDisable that follows then
            // removes a handler that was never added, which is a no-op for C# events.
            if (!VictoryChestManager.FeatureIsActive())
            {
                this.gameObject.SetActive(false);
                return;
            }

            VictoryChestManager.UpdatedChests += UpdateStatus;
            // Refreshes at once so the slots are right before any chest event fires.
            UpdateStatus();
        }
        private void OnDisable() => VictoryChestManager.UpdatedChests -= UpdateStatus;

        /// <summary>
        /// Gates Event_Pressed; ShowChestHUD(true) clears it and ShowChestHUD(false) sets it.
        /// </summary>
        private static bool isButtonActive = true;

        public static Transform GetChestTransform() => thisGameObject.transform;

        /// <summary>
        /// Manage here the general visibility of this button based on in-Level visibility and general availability.
        ///  By default, (shouldShowInLevel == false), the button should not be active in Level.
        /// </summary>
        public static void ShowChestHUD(bool shouldShowInLevel = false)
        {
            if (!VictoryChestManager.FeatureIsActive()) // --- >> PREMIUM : DISABLE completely here if the feature isn't active.
            {
                thisGameObject.SetActive(false);
                return;
            }

            // --- >> PREMIUM (inLevel): if not available, then don't show the button.
            bool showInLevel = shouldShowInLevel;
            if (!showInLevel && Game.InAwayLevel)
            {
                thisGameObject.SetActive(false);
                return;
            }

            // -- show and handle availability according to the ShowInLevel flag
            thisGameObject.gameObject.SetActive(true);
            // Three outcomes: (false, away level) hides; (false, elsewhere) shows and allows
            // presses; (true, anywhere) shows but sets this false so presses do nothing.
            isButtonActive = !showInLevel;
        }


        /// <summary>
        /// Updates the visual state of the chest slots and labels.
        /// </summary>
        private void UpdateStatus()
        {
            if (!VictoryChestManager.FeatureIsActive())
            {
                base.gameObject.SetActive(false); return;
            }
            else
            {
                bool hasChestsInCreating = false;
                bool hasChestsReady = false;
                bool hasChestIdle = false;
                // For each slot exactly one sprite, or none for an empty slot, ends up active.
                // Ready is tested before unlocking because both require m_hasStartedUnlocking.
                for (int i = 0; i < VictoryChestManager.chestCount; i++)
                {
                    VictoryChestVO ch = VictoryChestManager.chestsInventory[i];

                    if (ch.IsNotEmpty())
                    {
                        if (ch.m_hasStartedUnlocking && ch.IsReady()) // ready
                        {
                            m_victoryChestsReady[i].gameObject.SetActive(true);
                            m_victoryChestsIdleLocked[i].gameObject.SetActive(false);
                            m_victoryChests_Unlocking[i].gameObject.SetActive(false);

                            hasChestsReady = true;
                        }
                        else if (ch.m_hasStartedUnlocking) // unlocking
                        {
                            m_victoryChestsReady[i].gameObject.SetActive(false);
                            m_victoryChestsIdleLocked[i].gameObject.SetActive(false);
                            m_victoryChests_Unlocking[i].gameObject.SetActive(true);

                            hasChestsInCreating = true;
                        }
                        else // locked, not unlocking
                        {
                            m_victoryChestsReady[i].gameObject.SetActive(false);
                            m_victoryChestsIdleLocked[i].gameObject.SetActive(true);
                            m_victoryChests_Unlocking[i].gameObject.SetActive(false);

                            hasChestIdle = true;
                        }
                    }
                    else // none
                    {
                        m_victoryChestsReady[i].gameObject.SetActive(false);
                        m_victoryChestsIdleLocked[i].gameObject.SetActive(false);
                        m_victoryChests_Unlocking[i].gameObject.SetActive(false);
                    }
                }

                // Priority is unlocking, then ready, then idle: slots [ready, unlocking] show no
                // label, [ready, idle] show "ready", and [idle, empty] show "new".
                if (hasChestsInCreating)
                {
                    labelNew.gameObject.SetActive(false);
                    labelReady.gameObject.SetActive(false);
                }
                else if (hasChestsReady)
                {
                    labelNew.gameObject.SetActive(false);
                    labelReady.gameObject.SetActive(true);
                }
                else if (hasChestIdle)
                {
                    labelNew.gameObject.SetActive(true);
                    labelReady.gameObject.SetActive(false);
                }
                else
                {
                    labelNew.gameObject.SetActive(false);
                    labelReady.gameObject.SetActive(false);
                }

                return;
            }
        }

        /// <summary>
        /// Determine what happens when the button is pressed
        /// </summary>
        public void Event_Pressed()
        {
            // Presses are ignored after ShowChestHUD(true), even though the button is visible.
            if (isButtonActive)
                this.m_transitionerForModal.Show();
        }

        private void Update()
        {
            // Runs every frame on top of the event subscription, so slot sprites follow chest
            // state even without an UpdatedChests event.
            UpdateStatus();

            if (VictoryChestManager.IsUnlockingInProgress())
            {
                this.slider.gameObject.SetActive(true);

                VictoryChestVO unlockingChest = VictoryChestManager.GetChestCurrentlyUnlocking();
                this.labelTimer.text = unlockingChest.GetFormattedTimeRemaining();
                // Example: halfway through unlocking, the slider value is 0.01 + 0.5 = 0.51.
                this.slider.value = k_TimerSliderPrefillValue + (float)unlockingChest.GetElapsedTimeFraction();
                this.wasJustUnlocking = true;
            }
            else
            {
                this.slider.gameObject.SetActive(false);
                // Clears the timer and resets the slider so stale values don't show when unlocking
                // resumes.
                this.labelTimer.text = string.Empty;
                this.slider.value = 0f;

                if (this.wasJustUnlocking)
                {
                    this.wasJustUnlocking = false;
                    // Plays only on the first frame after unlocking ends, because wasJustUnlocking
                    // is cleared first.
                    AudioManager.Instance.Play(AudioManager.Instance.SFX_VictoryChest_TimerHitsZero);
                }
            }
        }
    }
}

/// <summary>
/// Captures the starting scale once and, after other updates each frame, sets the scale to that
/// captured value times CameraManager.Instance.ZoomCounteractionScale. Because it multiplies the
/// stored value and not the current scale, the factor never compounds across frames.
/// </summary>
public class Component_MaintainScale : UnityEngine.MonoBehaviour
{
    private UnityEngine.Vector3 m_originalScale;

    void Start()
    {
        m_originalScale = transform.localScale;
    }

    void LateUpdate()
    {
        transform.localScale = m_originalScale * CameraManager.Instance.ZoomCounteractionScale;
    }

    // Use this to change the original scale we're maintaining.
    public void SetNewScale(UnityEngine.Vector3 newScale)
    {
        // Takes effect on the next LateUpdate; a call made before Start is overwritten when Start
        // captures the current scale.
        m_originalScale = newScale;
    }
}
