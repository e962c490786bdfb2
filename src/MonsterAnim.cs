/*
 * Static helpers that start and stop tween animations on monsters and other drawn objects: a
 * rocking harvest rotation, a shrink into a home with a punch on the home, and a bobbing build
 * motion. PlayHarvest and PlayBuild each have a matching Stop that finds the tween by the name its
 * Play used and then eases back to the original rotation or position. PlayBuild also turns off
 * Component_RotatesWithMovement, and StopBuild turns it back on.
 */
using UnityEngine;

public static class MonsterAnim
{
    #region constants and properties

    /// <summary>
    /// Duration in seconds of the shrink in PlayGoInside.
    /// </summary>
    public static float k_PlayGoInside_AnimTime = 0.5f;

    /// <summary>
    /// Shared by PlayBuild and StopBuild, so the stop call finds the tween the play call started.
    /// </summary>
    public const string k_BuildMonsterAnimName = "Build_MonsterAnim";

    #endregion

    #region struct interface

    /// <summary>
    /// The z rotation is cleared first so the rocking starts from level.
    /// </summary>
    public static void PlayHarvest(DrawnObject drawnObject)
    {
        // Get rid of the RotateWithMovement
        drawnObject.transform.eulerAngles = new Vector3(drawnObject.transform.eulerAngles.x, drawnObject.transform.eulerAngles.y, 0);

        // iTween on harvest name
        Tween.RotateByWithCallback(drawnObject, "Harvest_MonsterAnim", 0.35f, 45.0f, iTween.LoopType.pingPong, iTween.EaseType.easeOutQuad);
    }

    /// <summary>
    /// Must stop the tween by the same name PlayHarvest gave it.
    /// </summary>
    public static void StopHarvest(DrawnObject drawnObject)
    {
        // Stop iTween
        iTween.StopByName(drawnObject.gameObject, "Harvest_MonsterAnim");

        // Reset rotation
        Tween.EaseBackToOriginalRotation(drawnObject);
    }

    public static void PlayGoInside(Monster monster, Component_MonsterHome home)
    {
        if (home == null)
        {
            GuiManager.ErrorMessage("PlayGoInside(home) was passed a null home.");
            return;
        }

        // The scale factor comes from the monster relative to 0.5 and is passed to ScaleTo with a
        // target of 0.
        float animScale = Tween.GetRelativeScaleFactor(monster, 0.5f);

        // Animate scale down and home punch
        Tween.ScaleTo(monster, "Go Inside Home - Scale", k_PlayGoInside_AnimTime, 0.0f, animScale, iTween.LoopType.none);
        // The home's own object gets a short punch while the monster shrinks.
        Tween.PunchScale(home.m_drawnObject, "Go Inside Home - Home Punch", 0.1f, true);
    }

    public static void PlayBuild(DrawnObject drawnObject)
    {
        // Generate random x and y offsets
        float x = Globals.Random(-0.75f, 0.75f);
        // Without a RotatesWithMovement component, x ranges from -0.75 to 0.75 and y from 0.5 to
        // 0.7.
        float y = Globals.Random(0.5f, 0.7f);

        // Make sure they aren't moving left and right
        Component_RotatesWithMovement rotateWithMovement = drawnObject.GetComponent<Component_RotatesWithMovement>();
        // With one, x narrows to ±0.5 and is negated when facing Right; for example, a roll of 0.3
        // becomes -0.3.
        if (rotateWithMovement)
        {
            rotateWithMovement.Enabled = false;
            x = Globals.Random(-0.5f, 0.5f);
            if (rotateWithMovement.m_facing == FacingDirectionID.Right)
                x = -x;
        }

        // The throttle is cleared before the tween starts; the oncomplete handler named below is
        // called on the drawn object's GameObject.
        drawnObject.m_tweenBuildVFXThrottle = 0;
        iTween.MoveBy(
            drawnObject.LocalPositionAnimTarget,
            iTween.Hash(
                "name", k_BuildMonsterAnimName,
                "islocal", true,
                "time", 0.35f,
                "x", x,
                "y", y,
                "looptype", iTween.LoopType.pingPong,
                "EaseType", iTween.EaseType.easeOutQuad,
                "oncompletetarget", drawnObject.gameObject, "oncomplete", "TweenBuildOnUpdateCallback", "oncompleteparams", k_BuildMonsterAnimName
                )
        );
    }

    public static void StopBuild(DrawnObject drawnObject)
    {
        // The tween is stopped on LocalPositionAnimTarget, the same object PlayBuild moved, or the
        // named tween would not be found.
        iTween.StopByName(drawnObject.LocalPositionAnimTarget, k_BuildMonsterAnimName);
        Tween.EaseBackToOriginalPosition(drawnObject);

        Component_RotatesWithMovement rotateWithMovement = drawnObject.GetComponent<Component_RotatesWithMovement>();
        // Re-enables rotation that PlayBuild turned off.
        if (rotateWithMovement)
            rotateWithMovement.Enabled = true;
    }

    #endregion
}
