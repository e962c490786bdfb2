using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class GuiManager : Singleton<GuiManager> {

    // For NGUI
    public const string k_SortingLayer_UI = "Screen UI"; // String is important for the layer names as they're set per project; might change in the future
    public const string k_SortingLayer_Default = "Default";

    /// <summary>
    /// This is static, so the bonus sound mode is shared by every instance and stays on until the
    /// score stops changing.
    /// </summary>
    private static bool s_currentlyTickingBonusPoints = false;
    /// <summary>
    /// With 25 steps, a gap of 1000 closes by 40 per frame at first, and each step shrinks as the
    /// gap shrinks.
    /// </summary>
    private const int k_numUINumberSteps = 25;
    /// <summary>
    /// With 2 steps, a drop from 500 to 100 moves by 200 and then by 100, and so on, so decreases
    /// settle quickly.
    /// </summary>
    private const int k_numUINumberStepsForNegativeDeltas = 2;  // try to behave linearly within this many steps for negative deltas

    /// <summary>
    /// 0.001388889 is about 1/720. GuiPixelsToScreenPixels multiplies by this same value.
    /// </summary>
    public static Vector3 k_NGUI_UIRootScale = new Vector3( 0.001388889f, 0.001388889f, 1f ); // NGUI UIRoot scale must be this, and cannot be set to any additional value


    #region Public Accessors

    public static bool Aspect16x9
    {
        get { return GameLoader.UseAspect16x9; }
    }

    public static bool Aspect4x3
    {
        get { return GameLoader.UseAspect4x3; }
    }

    public static float DPI
    {
        get { return Screen.dpi; }
    }

    private static GameObject s_uiRoot;
    /// <summary>
    /// Get the UIRoot prefab that's currently in the scene.
    /// </summary>
    public static GameObject UIRoot
    {
        get
        {
            // The lookup runs again whenever the cache is null, including after the old root is
            // destroyed, because Unity's null check treats destroyed objects as null.
            if (s_uiRoot == null)
            {
                UIRoot root = FindObjectOfType( typeof ( UIRoot ) ) as UIRoot;
                s_uiRoot = root != null ? root.gameObject : null;
                if (s_uiRoot == null)
                    Debug.LogError("An instance of UIRoot is needed in the scene, but there is none.");
            }
            return s_uiRoot;
        }
    }

    private static Camera m_uiCamera;
    /// <summary>
    /// Gets the cached UICamera object for the scene
    /// </summary>
    public static Camera UICamera
    {
        get
        {
            if (m_uiCamera == null)
            {
                // This needs UIRoot, so a scene without UIRoot fails here with a null reference
                // after the error above is logged.
                m_uiCamera = UIRoot.GetComponentInChildren<Camera>();
                if (m_uiCamera == null)
                    Debug.LogError("An instance of Camera under UIRoot is needed in the scene, but there is none.");
            }

            return m_uiCamera;
        }
    }

    #endregion
    #region Update, Tick, and Draw

    void OnGUI()
    {
        ShowAnyMessages();
    }

    void Update()
    {
        if (Game.GameState == GameStateID.InLevel)
        {
            Update_InLevelUI();
        }

        // Modals are pumped every frame whatever the game state, so dialogs queued outside a level
        // still appear.
        Update_ShowAnyModals();
    }

    private void Update_InLevelUI()
    {
        Update_Points();
    }

    private void Update_Points()
    {
        // Update the timer (so we get nice effect of incrementing up to the "real score")
        if (!UpdateUINumberIncrementally(InLevel_UIEventHandler.Instance.ScoreLabel_PointsAmount, Game.Instance.CurrentLevel.Points, "Points")) // if the points display didn't need reconfiguring, don't worry about it
        {
            // When the label already matches the score, the bonus mode is turned off. The next
            // tick-up then uses the normal path until SwapToBonusPointSoundAndVFX is called again.
            s_currentlyTickingBonusPoints = false;
            return;
        }

        // Play SFX each time tick
        // Determine FX position
        if (s_currentlyTickingBonusPoints)
        {
            // The bonus sound plays on every frame the label changes, placed at the score target
            // converted into gameplay world space.
            Vector3 scoreScreenPos = GuiManager.GetWorldPositionOfGUI(InLevel_UIEventHandler.Instance.ScorePointsFlyTarget.gameObject);
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_Points_MeterTickUp_Bonus, scoreScreenPos, 1f);
        }
    }

    public void SwapToBonusPointSoundAndVFX()
    {
        s_currentlyTickingBonusPoints = true;
    }

    // Use this version in lieu of the setting the new value directly. It will create a neat-o effect
    // of scaling up until you've reached your goal. It modifies the label directly.
    public bool UpdateUINumberIncrementally( UILabel numberLabel, int targetAmount, string nameOfLabelDebug, bool decreaseStepsForNegativeDeltas )
    {
        int numberOfStepsToUse = k_numUINumberSteps;

        if( decreaseStepsForNegativeDeltas)
        {
            int currentAmount = 0;

            // The label is parsed as written, with thousands separators in invariant culture,
            // because the label is formatted with n0.
            if( !int.TryParse( numberLabel.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out currentAmount ) )
            {
                GuiManager.ErrorMessage("Error trying to convert " + nameOfLabelDebug + " number label to an int: " + numberLabel.text );
                return false;
            }

            // An equal value also takes the short step count, but the inner overload returns false
            // for equal values anyway.
            if( targetAmount <= currentAmount )
            {
                numberOfStepsToUse = k_numUINumberStepsForNegativeDeltas;
            }
        }

        return UpdateUINumberIncrementally( numberLabel, targetAmount, nameOfLabelDebug, numberOfStepsToUse );
    }


    // Use this version in lieu of the setting the new value directly. It will create a neat-o effect
    // of scaling up until you've reached your goal. It modifies the label directly.
    public bool UpdateUINumberIncrementally( UILabel numberLabel, int targetAmount, string nameOfLabelDebug )
    {
        return UpdateUINumberIncrementally( numberLabel, targetAmount, nameOfLabelDebug, k_numUINumberSteps );
    }

    // Semi-evil... In order to avoid infinite ints on the screen, we're only going to update a by a fraction each
    // time. If you pass in a target amount that is a million points different, it will take a very long time to update
    // but it will be able to display any reasonable amount without the jump to an infinite number being displayed.
    public bool UpdateUINumberIncrementally(UILabel numberLabel, int targetAmount, string nameOfLabelDebug, int numberOfSteps)
    {
        string currentAmount = numberLabel.text;

        // Remove any comma delimiters they're using, and parse.
        int currentAmountParsed = 0;
        // If the label holds any text that is not a number, it is never updated and false is
        // returned every frame. The error is still reported once, because repeated identical
        // messages are suppressed.
        if( !int.TryParse( currentAmount, NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out currentAmountParsed ) )
        {
            GuiManager.ErrorMessage("Error trying to convert " + nameOfLabelDebug + " number label to an int: " + currentAmount );
            return false;
        }

        // Returning false means nothing changed, and callers use that to know the count has
        // finished.
        if (targetAmount == currentAmountParsed)
            return false;

        // The subtraction can overflow if the target and the label are near opposite int limits.
        int keepDiff = targetAmount - currentAmountParsed;
        int direction = keepDiff >= 0 ? 1 : -1;
        keepDiff = Math.Abs( keepDiff );
        // Integer division makes each step a fraction of what remains, so the approach slows
        // toward the end. A gap of 30 with 25 steps moves 1, and then 1 at a time.
        int deltaAmount = keepDiff / numberOfSteps; // However, add a direction to the delta when we change currentAmountParsed, below:

        // Forcing at least 1 makes sure that small gaps still reach the target instead of stalling
        // at a step of 0.
        if( deltaAmount == 0) // Even if the difference is smaller than numberOfSteps, let the number update anyway to get the unary
        {
            deltaAmount = 1;
        }

        deltaAmount *= direction;
        currentAmountParsed += deltaAmount;

        // n0 uses the invariant culture, so the invariant parse above can read the separator
        // on the next update.
        numberLabel.text = string.Format(CultureInfo.InvariantCulture, "{0:n0}", currentAmountParsed);
        return true;
    }

    #endregion

    #region Debug Code

    // Messages are temporary one-off debug messages.
    private static Queue<DevMessage> MessageQueue = new Queue<DevMessage>();

    /// <summary>
    /// Once this is turned off it stays off for the rest of the session. Messages keep queuing, but
    /// they are never drawn and they no longer block modals.
    /// </summary>
    private static bool s_errorsEnabled = true;

    // Full screen, important messages the player should know about.
    public static Queue<ModalDialogDefinition> ModalDialogs = new Queue<ModalDialogDefinition>();
    public static GameObject m_currentModal = null;

    private void ShowAnyMessages()
    {
        if (MessageQueue.Count == 0)
            return;

        if (!s_errorsEnabled)
            return;

        GUILayout.BeginArea( GetScreenSpaceRectOfSize( 500, 400 ) );

        // The button comes before the text, so after a dequeue the next message shows in the same
        // frame, or nothing shows if the queue is now empty.
        if (GUILayout.Button( "Okay" ) )
                MessageQueue.Dequeue();

        if ( MessageQueue.Count > 0)
                GUILayout.TextArea(MessageQueue.Peek().Message);

        if (GUILayout.Button("Disable Errors"))
                s_errorsEnabled = false;

        GUILayout.EndArea();
    }

    public void SceneChangeCleanup()
    {
        // Only modals are cleared. Debug messages survive scene changes.
        ModalDialogs.Clear();
        // The reference is dropped without destroying the object, so a modal still showing is no
        // longer tracked and the next one can open.
        m_currentModal = null;
    }

    public static void ShowModal_1Button( string headerText, string bodyText )
    {
        ShowModal_1Button( headerText, bodyText, I2.Loc.ScriptLocalization.Script.Button_Okay, true);
    }

    public static void ShowModal_1Button( string headerText, string bodyText, string closeButtonText )
    {
        ShowModal_1Button( headerText, bodyText, closeButtonText, true);
    }

    public static void ShowModal_1Button( string headerText, string bodyText, string closeButtonText, bool obscureScreen )
    {
        ShowModal_1Button( headerText, bodyText, closeButtonText, obscureScreen, null);
    }

    public static void ShowModal_1Button( string headerText, string bodyText, string closeButtonText, bool obscureScreen, System.Action modalClosedCallback )
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_Simple1Button( headerText, bodyText, closeButtonText, obscureScreen, modalClosedCallback );
        ModalDialogs.Enqueue( modalDefinition );
    }

    /// <summary>
    /// Displays a header, body text, one button with a transparent cutout on where a particular gameobject is in screen space, and execute a callback when it's closed.
    /// Optionally accepts a prefab name to be instantiated at the focal point.
    /// </summary>
    public static void ShowModal_1Button( string headerText, string bodyText, string closeButtonText, bool obscureScreen, string focalObjectPrefabName,
                                          bool useRaysForFocalObj, System.Action modalClosedCallback = null )
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_Simple1Button( headerText, bodyText, closeButtonText, obscureScreen,
                                                                                            focalObjectPrefabName, useRaysForFocalObj, modalClosedCallback, null, null );
        ModalDialogs.Enqueue( modalDefinition );
    }

    /// <summary>
    /// Displays a header, body text, one button with a transparent cutout on where a particular gameobject is in screen space, call a callback when it's closed, and when you cancel out.
    /// Optionally accepts a prefab name to be instantiated at the focal point.
    /// </summary>
    public static void ShowModal_1Button( string headerText, string bodyText, string closeButtonText, bool obscureScreen, string focalObjectPrefabName,
                                          bool useRaysForFocalObj, System.Action modalClosedCallback, System.Action button1Callback, System.Action cancelledOutCallback )
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_Simple1Button( headerText, bodyText,
                                                                                            closeButtonText, obscureScreen, focalObjectPrefabName, useRaysForFocalObj,
                                                                                            modalClosedCallback, button1Callback, cancelledOutCallback );
        ModalDialogs.Enqueue( modalDefinition );
    }

    public static void ShowModal_2Button( string headerText, string bodyText, string actionButtonText, bool obscureScreen, System.Action actionButtonCallback )
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_Simple2Button( headerText, bodyText, actionButtonText, obscureScreen, actionButtonCallback);
        ModalDialogs.Enqueue( modalDefinition );
    }

    public static void ShowModal_2Button( string headerText, string bodyText, string greenButtonText,
                                          string redButtonText, System.Action greenButtonCallback,
                                          System.Action redButtonCallback, System.Action closedCallback,
                                          bool closeWithExternalTap, bool obscureScreen )
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_Simple2Button( headerText, bodyText, greenButtonText,
                                                                                            redButtonText, greenButtonCallback,
                                                                                            redButtonCallback, closedCallback,
                                                                                            closeWithExternalTap, obscureScreen );
        ModalDialogs.Enqueue( modalDefinition );
    }


    public static void ShowModal_2Button( string headerText, string bodyText, string greenButtonText,
                                             string redButtonText, System.Action greenButtonCallback,
                                             System.Action redButtonCallback = null, System.Action closedCallback = null,
                                             bool closeWithExternalTap = true, bool obscureScreen = true,
                                             string focalObjectPrefabName = "", bool showSpinningRaysForFocalObject = false )
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_Simple2Button( headerText, bodyText, greenButtonText,
                                                                                             redButtonText, greenButtonCallback,
                                                                                             redButtonCallback, closedCallback,
                                                                                             closeWithExternalTap, obscureScreen,
                                                                                             focalObjectPrefabName, showSpinningRaysForFocalObject);
        ModalDialogs.Enqueue( modalDefinition );
    }


    public static void ShowModal_PurchaseConfirmation( string headerText, string bodyText, CurrencyID currencyType, int cost, bool obscureScreen,
                                                       System.Action event_playerConfirmed, System.Action event_playerCancelled = null,
                                                       string focalObjectPrefabName = "", bool useRaysForFocalObj = false)
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_PurchaseConfirmation( headerText, bodyText,
                                                                                                    currencyType, cost, obscureScreen, 
                                                                                                    focalObjectPrefabName, useRaysForFocalObj,
                                                                                                    event_playerConfirmed, event_playerCancelled );
        ModalDialogs.Enqueue( modalDefinition );
    }

    public static void ShowModal_StarterPackPurchaseConfirmation( string headerText, string bodyText, string localizedCost, bool obscureScreen,
                                                       System.Action event_playerConfirmed, System.Action event_playerCancelled,
                                                       string focalObjectPrefabName = "", bool useRaysForFocalObj = false)
    {
        ModalDialogDefinition modalDefinition = ModalDialogDefinition.GetNew_StarterPackPurchaseConfirmation( headerText, bodyText,
                                                                                                              localizedCost, obscureScreen, 
                                                                                                              focalObjectPrefabName, useRaysForFocalObj,
                                                                                                              event_playerConfirmed, event_playerCancelled );
        ModalDialogs.Enqueue( modalDefinition );
    }

    private void Update_ShowAnyModals()
    {
        // Show any messages; forget about any modals (that's just for dev errors)
        if ( MessageQueue.Count > 0 && s_errorsEnabled )
            return;

        if ( ModalDialogs.Count == 0 )
            return;

        // Only one modal is shown at a time. The next one waits until m_currentModal is cleared
        // elsewhere.
        if ( m_currentModal != null)
        {
            return;
        }

        ModalDialogDefinition nextModal = ModalDialogs.Dequeue();
        m_currentModal = nextModal.ShowModal();

        // Play sfx new modal appearing
        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound, BundlePlayTypeID.Random );
    }

    /// <summary>
    /// A message without a stack trace overlaid on the screen.
    /// </summary>
    /// <param name="message"></param>
    public static void Message(string message)
    {
        // Outside debug builds, every message and error is dropped and not even printed.
        if (Debug.isDebugBuild)
            ErrorMessage(message, false);
    }

    /// <summary>
    /// An error report with a stack trace overlaid on the screen.
    /// </summary>
    /// <param name="message"></param>
    public static void ErrorMessage(string message)
    {
        if (Debug.isDebugBuild)
            ErrorMessage(message, true);
    }

    /// <summary>
    /// An error report with an optional stack trace overlaid on the screen.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="showTrace"></param>
    public static void ErrorMessage(string message, bool showTrace)
    {
        if (Debug.isDebugBuild)
        {
            DevMessage devMessage = new DevMessage( message, showTrace );
            EnqueueMessage( devMessage );

            print(devMessage.Message);
        }
    }

    /// <summary>
    /// Displays an exception with a stack trace overlaid on the screen.
    /// </summary>
    /// <param name="e"></param>
    public static void ErrorMessage(Exception e)
    {
        if (Debug.isDebugBuild)
        {
            DevMessage devMessage = new DevMessage( e );
            EnqueueMessage( devMessage );

            print(devMessage.Message);
        }
    }

    /// <summary>
    /// Displays an exception as well as a running stack trace overlaid on the screen.
    /// </summary>
    /// <param name="e"></param>
    /// <param name="message"></param>
    public static void ErrorMessage(Exception e, string message)
    {
        if (Debug.isDebugBuild)
        {
            DevMessage devMessage = new DevMessage( e, message ); // parses down the given e and message into a string
            EnqueueMessage( devMessage );

            print(devMessage.Message);
        }
    }

    private static void EnqueueMessage( DevMessage message )
    {
        if (Debug.isDebugBuild)
        {
            // The duplicate check is a linear scan using DevMessage.Equals. It only looks at
            // messages still queued, so the same error can come back after it has been dismissed.
            foreach ( DevMessage queuedMessage in MessageQueue )
            {
                if ( queuedMessage.Equals( message ) )
                {
                    // Identical error received; supress it.
                    return;
                }
            }

            MessageQueue.Enqueue( message );
        }
    }

    #endregion
    #region Experimental 3D UI stuff

    /// <summary>
    /// Stretches a backdrop sprite across the whole screen.  Useful for those big dark
    /// backdrops for title overlays, where you can't see the playfield behind it.
    /// </summary>
    public static void StretchBackdropSpriteAcrossScreen(UISprite backdrop, Transform transformToAnchorTo)
    {
        backdrop.leftAnchor.target = transformToAnchorTo;
        backdrop.rightAnchor.target = transformToAnchorTo;
        backdrop.topAnchor.target = transformToAnchorTo;
        backdrop.bottomAnchor.target = transformToAnchorTo;

        // A 5-pixel overhang on each side hides the edges at the screen borders.
        backdrop.leftAnchor.Set(0f, -5f);
        backdrop.rightAnchor.Set(1f, 5f);
        backdrop.topAnchor.Set(1f, 5f);
        backdrop.bottomAnchor.Set(0f, -5f);

        // Both calls are needed: the reset picks up the new targets, and the update applies the
        // new positions right away instead of waiting for the next anchor pass.
        backdrop.ResetAnchors();
        backdrop.UpdateAnchors();
    }

    /// <summary>
    /// From a ratio using 0,0 in the bottom left corner and 1,1 in the top right corner,
    /// return a rect representing the screen space borders of that screen.
    /// </summary>
    /// <param name="ratioStartX"></param>
    /// <param name="ratioStartY"></param>
    /// <param name="ratioEndX"></param>
    /// <param name="ratioEndY"></param>
    /// <returns></returns>
    public static Rect GetScreenSpaceRectByRatio(float ratioStartX, float ratioStartY,
                                                 float ratioEndX, float ratioEndY)
    {
        // Values are cut off to ints, so fractional pixels are dropped. A ratio of 0.5 on a
        // 1001-pixel width starts at 500.
        int startX = (int) ((float) Screen.width * ratioStartX);
        int startY = (int) ((float) Screen.height * ratioStartY);

        int width = (int) ((ratioEndX - ratioStartX) * (float) Screen.width);
        int height = (int) ((ratioEndY - ratioStartY) * (float) Screen.height);

        return new Rect( startX, startY, width, height );
    }

    /// <summary>
    /// Gets the point in world space that is in the middle of the screen.
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetScreenCenterInWorldSpace()
    {
        // z is 0, so for a perspective camera this gives the camera's own position instead of a
        // point in the scene.
        Vector3 v = new Vector3( (float)Screen.width / 2f, (float)Screen.height / 2f, 0f );
        return CameraManager.Camera.ScreenToWorldPoint( v );
    }

    public static Vector3 GetScreenCenterInScreenSpace()
    {
        return new Vector3( (float)Screen.width / 2f, (float)Screen.height / 2f, 0f );
    }

    /// <summary>
    /// From a ratio using 0,0 in the bottom left corner and 1,1 in the top right corner,
    /// return a rect representing the world space location and size for that screen space
    /// </summary>
    /// <param name="ratioStartX"></param>
    /// <param name="ratioStartY"></param>
    /// <param name="ratioEndX"></param>
    /// <param name="ratioEndY"></param>
    /// <returns></returns>
    public static Rect GetWorldSpaceRectOfScreenByRatio(float ratioStartX, float ratioStartY,
                                                        float ratioEndX, float ratioEndY)
    {
        // We have to call ScreenSpaceRectByRatio first, because it uses system screen resolutions to define a Rect.
        // This Rect is unused, but stores the ratio'd-in screen resolution results before we suspect them to the camera.
        // See Unity docs for more info re: ScreenToWorldPoint!  Fun times!

        Rect rect1 = GetScreenSpaceRectByRatio(ratioStartX, ratioStartY, ratioEndX, ratioEndY);

        // Top-left and bottom-right corners are converted. The returned height is usually
        // negative, because world y rises as screen y rises.
        Vector3 xy1 = CameraManager.Camera.ScreenToWorldPoint(new Vector3(rect1.xMin, rect1.yMax, 0f));
        Vector3 xy2 = CameraManager.Camera.ScreenToWorldPoint(new Vector3(rect1.xMax, rect1.yMin, 0f));

        return new Rect( xy1.x, xy1.y, xy2.x - xy1.x, xy2.y - xy1.y);
    }

    /// <summary>
    /// Generate a rect from a target pixel width and height, in screen space.
    /// </summary>
    /// <param name="pixelWidth"></param>
    /// <param name="pixelHeight"></param>
    /// <returns></returns>
    public static Rect GetScreenSpaceRectOfSize(int pixelWidth, int pixelHeight)
    {
        // bottom
        int yMin = (Screen.height - pixelHeight) / 2;

        // left edge
        int xMin = (Screen.width - pixelWidth) / 2;

        // Clamping keeps an oversized area on screen from the top-left, but the width and height
        // are kept, so the area can still run off the far edge.
        if (yMin < 0)
            yMin = 0;
        if (xMin < 0)
            xMin = 0;

        return new Rect(xMin, yMin, pixelWidth, pixelHeight);
    }

    /// <summary>
    /// Find the position of a NGUI object in screen space.
    /// The screen's z is set to 0 for these calculations and the real screen position is returned at the same Z coordinate as the GUI object.
    /// </summary>
    public static Vector3 GetWorldPositionOfGUI(GameObject GuiObject)
    {
        // The point is projected through the UI camera and then back through the gameplay camera.
        // The screen z from the UI camera is reused as the depth for the second camera.
        Vector3 position = UICamera.WorldToScreenPoint(GuiObject.transform.position);
        return CameraManager.Camera.ScreenToWorldPoint(position);
    }

    public static float GuiPixelsToScreenPixels(int guiPixels)
    {
        // The idea here is that UI_VFX's VFX layer is drawn by Camera b/c it is on the same layer as other UI components.
        // It also needs to match NGUI output exactly because it is drawn on the same scale & plane as other UI iamges.
        // Position is relatively simple here but it does require the input guiPixels to be viable for UICamera.
        //
        // An important note here, that it does not take into account anything special about screen ratios.

        Vector3 scale = UICamera.WorldToScreenPoint( new Vector3 ( guiPixels, 0f, 0f ) );
        // x is the screen-space x of a point guiPixels units along the UI camera's x axis, scaled
        // by the root factor. The camera's own offset is included, so the result is not a pure
        // length.
        return scale.x * GuiManager.k_NGUI_UIRootScale.x; // scales how it would be from the UICamera to how it would be in 3D space
    }

    /// <summary>
    /// Scale a gui element to the screen's projection and dynamic UIRoot scale.
    /// This is useful when setting up VFX that relies partially on 3D world space, and partly NGUI.
    /// </summary>
    public static Vector3 GetUIParticleWorldSpacePositionOfGUI(GameObject GuiObject)
    {
        Vector3 position = UICamera.WorldToScreenPoint(GuiObject.transform.position);
        // This is the same projection as GetWorldPositionOfGUI, but it lands in the UI VFX
        // camera's space so particles line up with the interface.
        return CameraManager.UIVFX_Camera.ScreenToWorldPoint(position);
    }
    #endregion
}
