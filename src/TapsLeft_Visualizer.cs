using UnityEngine;
/// <summary>
/// This component goes is a child of drawn objects that want to be able to show the tapping progress of each tap in the time between.
/// Used primarily for rocks and crates, it determines how many taps the object has had and then creates and hides children in order
/// to display the tap progress. You should only have 1 of these at a time in an object.
/// </summary>
public class TapsLeft_Visualizer : MonoBehaviour {
	// The number of slots with a locator in it
	private int SlotCount;
	// The locator objects, if there is locator in a slots index it is assumed even if null. check #Cur or #Drawn
	private GameObject[] Locators;
	// Children may be on or off, but they still count as there for indexing and for verifying that something is in each slot.
	private DrawnObject[] CurrentIcons;

	// Which slots currently have an active icon, we index into Locators, CurrentIcons, and DrawnIcons all the same
	private bool[] DrawnIcons;
	
	// Fields and properties
	private DrawnObject m_drawnObject;
    /// <summary>
    /// Prefab for the icons, taken from the default loot of the tap behaviour.
    /// </summary>
    private GameObject m_drawnIconPrefab;

    // If TapAmountChanged is called before Start is called, we need to initialize there instead
    private bool m_initialized = false;
	
	#region Monobehavior Callbacks
    void Start()
    {
        if (m_initialized == false)
            Init();
    }

    /// <summary>
    /// Called either from Start or from TapAmountChanged if that comes before Start
    /// </summary>
    void Init()
    {
        m_initialized = true;

        // Init
        m_drawnObject = transform.parent.GetComponent<DrawnObject>();
        if (m_drawnObject == null)
        {
            KillSelf("TapsLeft_Visualizer was not a direct child of a DrawnObject. It needs to be. Suiciding now.");
            return;
        }

        // Each child is one slot; the slot count is fixed here, so children added later are never
        // used.
        Locators = Globals.GetChildren(gameObject);
        if (Locators == null)
        {
            KillSelf("TapsLeft_Visualizer has no children. It expects 1 or more child game objects to use as locators for the icons it will show.");
            return;
        }

        if (m_drawnObject.Definition.TapBehavior == null)
        {
            KillSelf("TapsLeft_Visualizer is part of a DrawnObject with no TapBehavior. Killing self.");
            return;
        }

        m_drawnIconPrefab = m_drawnObject.Definition.TapBehavior.CreateOnTap.GetDefaultLootPrefab();

        if (m_drawnIconPrefab == null)
        {
            KillSelf("TapsLeft_Visualizer is part of a DrawnObject with no DefaultLoot in a TapBehavior that we can use to create the DrawnIcon for the visuals.");
            return;
        }
        // Arrays stay null if any earlier check fails; OnDestroy then loops over SlotCount 0.
        SlotCount = Locators.Length;
        CurrentIcons = new DrawnObject[SlotCount];
        DrawnIcons = new bool[SlotCount];
    }

    /// <summary>
    /// Called when the root object changes the number of taps it has left. It decides to enable, create or disable icons as appropriatefrom this
    /// </summary>
    public void TapAmountChanged()
    {
        if (m_initialized == false)
            Init();

        int tapsLeftNow = m_drawnObject.m_tapsLeft;
        int numIconsActive = GetNumActiveIcons();
        // Only the difference is applied, so equal counts do nothing and existing icons keep their
        // slots.
        if (tapsLeftNow > numIconsActive)
            AddOrShowIcons(m_drawnObject.m_tapsLeft);
        else if (tapsLeftNow < numIconsActive)
            HideIcons(m_drawnObject.m_tapsLeft);
    }
    #endregion

    #region Adding Icons Methods
    private void AddOrShowIcons(int targetNum)
    {
        // Extra taps beyond the number of slots are not shown.
        if (targetNum > SlotCount)
            targetNum = SlotCount;

        // The count is recomputed after each add, so a failed add with all slots full cannot loop
        // forever.
        for (int numIconsActive = GetNumActiveIcons(); numIconsActive < targetNum && numIconsActive < CurrentIcons.Length; numIconsActive = GetNumActiveIcons())
        {
            AddOrShowIcon();
        }
    }
    private void AddOrShowIcon()
    {
        // The upper bound is SlotCount-1, given as inclusive here; the HideIcon check guards
        // against going past the end.
        int i = Globals.RandomInt(0, (SlotCount - 1));
        // If we never create icons that aren't drawn early on we're faster off not storing or calculating this since the same result when Icon is Null.
        if (CurrentIcons[i] == null)
            CreateIconInSlot(i);
        else if (DrawnIcons[i] == false)
            EnableIconInSlot(i);
        else
        {
            // If the random slot is busy, the first free slot in order is used instead.
            for (int j = 0; j < SlotCount; j++)
            {
                if (CurrentIcons[j] == null)
                {
                    CreateIconInSlot(j);
                    break;
                }
                else if (DrawnIcons[j] == false)
                {
                    EnableIconInSlot(j);
                    break;
                }
            }
        }
    }
    private void CreateIconInSlot(int slot)
    {
        DrawnObject DrawnIcon = DrawnObject.CreateIcon_ForInWorld(m_drawnIconPrefab);
        // The icon is sized to the width of the locator's 2D collider, so every locator needs a
        // BoxCollider2D.
        float copyOfSize = Locators[slot].GetComponent<BoxCollider2D>().bounds.size.x;
        DrawnIcon.SetLocalScaleToXOnLargestSide(copyOfSize);
        DrawnIcon.Root.transform.parent = Locators[slot].transform;
        // Negative z puts the icon in front of the locator.
        DrawnIcon.SetLocalRootPosition(0f, 0f, -0.1f);
        DrawnIcon.Root.transform.localRotation = Quaternion.identity;
        CurrentIcons[slot] = DrawnIcon;
        EnableIconInSlot(slot);
    }
    private void EnableIconInSlot(int slot)
    {
        DrawnIcons[slot] = true;
        CurrentIcons[slot].Root.gameObject.SetActive(true);
        ObjectAnim.PlayNewObjectAppear(CurrentIcons[slot], false);
        Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_ObjectGrowsOrMiscAppears, m_drawnObject.gameObject);
    }
    #endregion

    #region Removing Icons Methods
    private void HideIcons(int targetNum)
    {
        if (targetNum < 0)
            targetNum = 0;

        for (int numIconsActive = GetNumActiveIcons(); targetNum < numIconsActive; numIconsActive = GetNumActiveIcons())
        {
            HideIcon();
        }
    }
    private void HideIcon()
    {
        int i = Globals.RandomInt(0, (SlotCount - 1));
        // Destroying here does not end the loop in HideIcons, which keeps calling this while icons
        // are still shown.
        if ( i >= DrawnIcons.Length)
        {
            GuiManager.ErrorMessage("Error in TapsLeft_Visualizer::HideIcon(). Random did not return an expected value!");
            Destroy(this);
        }
        else if (DrawnIcons[i] == true)
            HideIconInSlot(i);
        else
        {
            for (int j = 0; j < SlotCount; j++)
            {
                if (DrawnIcons[j] == true)
                {
                    HideIconInSlot(j);
                    break;
                }
            }
        }
    }
    private void HideIconInSlot(int slot)
    {
        // Icons are hidden, not destroyed, so they can be shown again cheaply in the same slot.
        CurrentIcons[slot].Root.SetActive(false);
        DrawnIcons[slot] = false;
    }
    #endregion

    #region Misc Helper methods
    private int GetNumActiveIcons()
    {
    	int numInUse = 0;
        for (int i = 0; i < DrawnIcons.Length; i++)
        {
            if (DrawnIcons[i] == true)
                numInUse++;
        }
    	return numInUse;
    }

    private void KillSelf(string message)
    {
        GuiManager.ErrorMessage(message);
        enabled = false;
        Destroy(this);
    }

    private void OnDestroy()
    {
        // The icons live under the locators, not in the drawn object's hierarchy, so they are
        // cleaned up here.
        for (int i = 0; i < SlotCount; i++)
            if (CurrentIcons[i] != null)
                CurrentIcons[i].DestroyDrawnObject_UI_Icon();
    }

#endregion
}
