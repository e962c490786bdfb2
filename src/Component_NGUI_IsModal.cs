using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attach this script to any GameObject that represents a UI modal that causes the game to pause when it is visible.
/// </summary>
public class Component_NGUI_IsModal : MonoBehaviour
{
    /// <summary>
    /// Counts toward a world-map counter or the level's pauser set; OnDisable must undo the same
    /// branch, so Game.InWorld should not change while this is enabled.
    /// </summary>
    void OnEnable()
    {
        if(Game.InWorld)
        {
            Game.NumModalsShowingOnWorldMap++;
        }
        else
        {
            // With no current level nothing is tracked, and the matching Remove is likewise
            // skipped.
            if(Game.Instance.CurrentLevel != null) Game.Instance.CurrentLevel.ActivePausers.Add(this);
        }
    }


    void OnDisable()
    {
        if(Game.InWorld)
        {
            Game.NumModalsShowingOnWorldMap--;
        }
        else
        {
            if(Game.Instance.CurrentLevel != null) Game.Instance.CurrentLevel.ActivePausers.Remove(this);
        }
    }
}
