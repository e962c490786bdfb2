/*
 * Shows a row of star icons on a world-map location. On Start it finds the WorldMapLocation parent
 * and reads its active level data. For home areas it removes itself. Otherwise it creates one star
 * pair per star goal, or three for challenges, centers the pairs horizontally, and fills the pairs
 * the player has earned. UpdateFillOfStarPairs is public, so the fill can be redrawn later.
 */
using UnityEngine;
using System.Collections.Generic;

public class Component_MapStarSet : MonoBehaviour
{
    WorldMapLocation m_worldMapLocation;
    LevelData m_levelData;
    /// <summary>
    /// Starts the pairs from empty, all the way up to full.
    /// </summary>
    List<Component_MapStarPair> m_starPairs;

    void Start()
    {
        // Destroy is deferred to the end of the frame, so Start keeps running after a failed
        // lookup. m_levelData then stays null, which the next check catches.
        LockInParentMapLocation();
        if (m_levelData == null)
            return;
        if (m_levelData.IsAHomeArea)
        {
            this.enabled = false;
            Destroy(this);
        }
        else
        {
            InitStarPairs();
            UpdateFillOfStarPairs();
        }
    }

    void LockInParentMapLocation()
    {
        if (transform.parent == null)
        {
            GuiManager.ErrorMessage("Component_MapStarSet seems to have no parent! It should be attached to a WorldMapLocation.");
            Destroy(this);
            return;
        }

        m_worldMapLocation = transform.parent.GetComponent<WorldMapLocation>();
        if (m_worldMapLocation == null)
        {
            GuiManager.ErrorMessage("Component_MapStarSet needs to be an immediate child of a WorldMapLocation.");
            Destroy(this);
            return;
        }

        m_levelData = m_worldMapLocation.ActiveLevelData;
    }

    public void UpdateFillOfStarPairs()
    {
        Component_MapStarPair pair = null;

        // Pair i is filled when DisplayStars is greater than i. For example, with 2 of 3 stars,
        // pairs 0 and 1 are filled and pair 2 stays empty.
        int starCount = (m_levelData.IsChallenge) ? 3 : m_levelData.ActiveStarGoals.Count;
        for (int i = 0; i < starCount; i++)
        {
            pair = m_starPairs[i];
            pair.SetStarFill(m_levelData.DisplayStars > i);
        }
    }

    void InitStarPairs()
    {
        int starCount = (m_levelData.IsChallenge) ? 3 : m_levelData.ActiveStarGoals.Count;

        // With zero stars, Destroy is deferred. The fill update that follows in Start then loops
        // zero times.
        if (starCount == 0 || m_levelData.IsAHomeArea)
        {
            Destroy(this);
            return;
        }

        m_starPairs = new List<Component_MapStarPair>();
        Component_MapStarPair thisPair = null;

        // instantiate from prefab and parent under transform
        for (int i = 0; i < starCount; i++)
        {
            GameObject newInstance = Globals.CreateFromPrefab("MapLevel_StarPair");
            newInstance.transform.parent = this.transform;

            thisPair = newInstance.GetComponent<Component_MapStarPair>();
            m_starPairs.Add(thisPair);
        }

        // width adjusting so we fit on our point on the map
        Renderer unfilledStarRenderer = thisPair.Star_Unfilled.GetComponent<Renderer>();
        float starWidth = unfilledStarRenderer.bounds.size.x;
        // Despite its name, this holds half a star's width, which shifts each pair from its left
        // edge to its center.
        float starWidthPerUnit = starWidth / 2.0f;

        float totalWidth = (starWidth * starCount);
        float curPositionAdjustment = -(totalWidth / 2.0f);

        float widthScale = m_worldMapLocation.gameObject.transform.localScale.x;

        for (int i = 0; i < starCount; i++)
        {
            thisPair = m_starPairs[i];
            // Trace with three stars of width 1: the total is 3 and the start is -1.5, giving
            // centers of -1, 0 and 1. Each is divided by the map location's x scale, so a scale of
            // 2 places them at -0.5, 0 and 0.5.
            thisPair.transform.localPosition = new Vector3((curPositionAdjustment + starWidthPerUnit) / widthScale, 0, thisPair.transform.localPosition.z);
            curPositionAdjustment += starWidth;
        }
    }
}
