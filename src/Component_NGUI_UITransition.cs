/*
 * Fades this object's UIWidget in and out with a per-frame state machine. The states run
 * FullyHidden, optional delay, TransitionIn, FullyVisible, optional delay, TransitionOut and back
 * to FullyHidden, which also deactivates the object. Show and the Hide methods only change the
 * state and reset timers. Update advances the timers by Time.deltaTime and sets the widget alpha
 * from them. Init runs on the first Show or Hide and builds the timers from the serialized
 * durations.
 */
using UnityEngine;

public partial class Component_NGUI_UITransition : MonoBehaviour
{
    #region VARIABLES
    public float m_transInSeconds = 0.05f;
    public float m_transOutSeconds = 0.05f;
    public float m_delayTransInBySeconds = 0.0f;
    public float m_delayTransOutBySeconds = 0.0f;
    /// <summary>
    /// When set, reaching FullyVisible calls Hide on the next Update. The widget then fades in,
    /// waits out the out delay and fades out on its own.
    /// </summary>
    public bool m_triggerTransOutAfterTransIn;
    public YesNoUnsetID PlayPageSounds;
    
    UIStateTransitionID m_state = UIStateTransitionID.FullyHidden;

    Timer m_delayBeforeTransitionIn;
    Timer m_delayBeforeTransitionOut;
    Timer m_transitionInTime;
    Timer m_transitionOutTime;

    UIWidget UI_Container;

    bool m_initialized;
    

    /// <summary>
    /// Example: 0.05 in, 0.05 out and no delays give 0.1 seconds.
    /// </summary>
    public float TotalTransTime { get { return m_transInSeconds + m_delayTransInBySeconds + m_transOutSeconds + m_delayTransOutBySeconds; } }
    public float TotalTransInTime { get { return m_transInSeconds + m_delayTransInBySeconds; } }
    public float TotalTransOutTime { get { return m_transOutSeconds + m_delayTransOutBySeconds; } }
    public bool IsShowing { get { return m_state == UIStateTransitionID.TransitionIn || m_state == UIStateTransitionID.FullyVisible; } }
    /// <summary>
    /// Delay timers exist only when their delay is above zero, so null means there is no delay
    /// stage.
    /// </summary>
    bool UseDelay_TransitionIn { get { return m_delayBeforeTransitionIn != null; } }
    bool UseDelay_TransitionOut { get { return m_delayBeforeTransitionOut != null; } }
    #endregion

    void Init()
    {
        UI_Container = GetComponent<UIWidget>();
        if (UI_Container == null)
        {
            GuiManager.ErrorMessage("Component_NGUI_Transition could not find a UI Widget on the object that it's attached to: " + gameObject);
            // Without a widget the component removes itself, and m_initialized stays false.
            Destroy(this);
            return;
        }

        // The widget starts at alpha 0, so the first fade-in rises from fully transparent.
        UI_Container.alpha = 0f;

        m_initialized = true;

        m_transitionInTime = new Timer(m_transInSeconds);
        m_transitionOutTime = new Timer(m_transOutSeconds);

        if (m_delayTransInBySeconds > 0)
            m_delayBeforeTransitionIn = new Timer(m_delayTransInBySeconds);
        if (m_delayTransOutBySeconds > 0)
            m_delayBeforeTransitionOut = new Timer(m_delayTransOutBySeconds);
    }

    void Update()
    {
        if (m_state == UIStateTransitionID.DelayBeforeTransitionIn)
        {
            m_delayBeforeTransitionIn.Update(Time.deltaTime);
            if (m_delayBeforeTransitionIn.Done)
            {
                m_state = UIStateTransitionID.TransitionIn;
                m_transitionInTime.Reset();
            }
        }
        else if (m_state == UIStateTransitionID.TransitionIn)
        {
            m_transitionInTime.Update(Time.deltaTime);
            if (m_transitionInTime.Done)
            {
                UI_Container.alpha = 1f;
                m_state = UIStateTransitionID.FullyVisible;
            }
            else
                UI_Container.alpha = m_transitionInTime.PercentElapsed;
        }
        else if (m_state == UIStateTransitionID.FullyVisible)
        {
            if(m_triggerTransOutAfterTransIn)
                Hide();
        }
        else if (m_state == UIStateTransitionID.DelayBeforeTransitionOut)
        {
            m_delayBeforeTransitionOut.Update(Time.deltaTime);
            if (m_delayBeforeTransitionOut.Done)
            {
                m_state = UIStateTransitionID.TransitionOut;
                m_transitionOutTime.Reset();
            }
        }
        else if (m_state == UIStateTransitionID.TransitionOut)
        {
            m_transitionOutTime.Update(Time.deltaTime);
            if (m_transitionOutTime.Done)
            {
                UI_Container.alpha = 0f;
                m_state = UIStateTransitionID.FullyHidden;

                // Hiding ends by deactivating the object, which Show reactivates.
                UI_Container.gameObject.SetActive(false);
            }
            else
                UI_Container.alpha = m_transitionOutTime.PercentLeft;
        }
    }

    public void Show()
    {
        if (PlayPageSounds == YesNoUnsetID.No)
        {
            Show(false);
            Debug.Log("MergeDragon Component_NGUI_UITransition false");
        }
        else
        {
            Show(true);
            Debug.Log("MergeDragon Component_NGUI_UITransition true");
        }
    }

    public void Show(bool playOpenPageSound)
    {
        if (!m_initialized)
            Init();

        if (!UI_Container.gameObject.activeSelf)
            UI_Container.gameObject.SetActive(true);

        // Showing during the out delay cancels it. Showing mid fade-out turns it into a fade-in,
        // restarting the in timer from the fraction the out timer had elapsed.
        if (m_state == UIStateTransitionID.DelayBeforeTransitionOut)
            m_state = UIStateTransitionID.FullyVisible;
        else if (m_state == UIStateTransitionID.TransitionOut)
        {
            m_state = UIStateTransitionID.TransitionIn;
            m_transitionInTime.ResetToPercent(m_transitionOutTime.PercentElapsed);
        }
        else if (m_state == UIStateTransitionID.FullyHidden)
        {
            // Only a fully hidden widget starts a fresh fade-in and plays the open sound; calling
            // Show while already showing changes nothing.
            if (UseDelay_TransitionIn)
            {
                m_state = UIStateTransitionID.DelayBeforeTransitionIn;
                m_delayBeforeTransitionIn.Reset();
            }
            else
            {
                m_state = UIStateTransitionID.TransitionIn;
                m_transitionInTime.Reset();
            }

            if(playOpenPageSound)
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random);
        }
    }

    public void Hide()
    {
        // As with Show, only an explicit No silences the page sound.
        HideWithParams(PlayPageSounds != YesNoUnsetID.No);
    }

    public void HideWithParams(bool playCloseSound)
    {
        HideWithParamsEx(playCloseSound, false);
    }

    public void HideImmediate()
    {
        // Unlike Hide, only an explicit Yes enables the sound here. The default skipAutoTransDelay
        // of true also cuts a pending out delay short.
        bool doSound = PlayPageSounds == YesNoUnsetID.Yes;
        HideWithParamsEx(doSound);
    }

    public void HideWithParamsEx(bool playCloseSound, bool skipAutoTransDelay=true)
    {
        if (!m_initialized)
            Init();

        // Hiding during the in delay jumps straight to FullyHidden without touching alpha or
        // deactivating the object. Hiding mid fade-in turns it into a fade-out from the matching
        // point.
        if (m_state == UIStateTransitionID.DelayBeforeTransitionIn)
            m_state = UIStateTransitionID.FullyHidden;
        else if (m_state == UIStateTransitionID.TransitionIn)
        {
            m_state = UIStateTransitionID.TransitionOut;
            m_transitionOutTime.ResetToPercent(m_transitionInTime.PercentElapsed);
        }
        else if (m_state == UIStateTransitionID.FullyVisible)
        {
            if (UseDelay_TransitionOut)
            {
                m_state = UIStateTransitionID.DelayBeforeTransitionOut;
                m_delayBeforeTransitionOut.Reset();
            }
            else
            {
                m_state = UIStateTransitionID.TransitionOut;
                m_transitionOutTime.Reset();
            }

            if (!playCloseSound || !m_triggerTransOutAfterTransIn)
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound[2], 1f);
        }
        else if (m_state == UIStateTransitionID.DelayBeforeTransitionOut)
        {
            // HideWithParams passes false here, so an ordinary Hide lets a running out delay
            // finish.
            if (skipAutoTransDelay)
            {
                m_delayBeforeTransitionOut.Reset();
                m_state = UIStateTransitionID.TransitionOut;
            }
        }
    }
}
