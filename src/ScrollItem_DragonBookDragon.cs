/*
 * One dragon entry in the dragon book. SetInfo fills the labels from a Monster, then Start builds
 * the icon from the stored definition, so SetInfo must run first. Update scales the icon once by
 * dragon level and hides it outside a horizontal window. Taps hide the book and open an info,
 * rename or merge modal; closing the info modal or cancelling the merge shows the book again. A
 * merge gathers 3 or 5 mergeable dragons of one definition from the shared DrawnObjectLists and
 * starts the match from this entry's dragon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;

public class ScrollItem_DragonBookDragon : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_drawnIcon_dragon;
    public UILabel m_dragonName;

    public UILabel m_dragonPowerNumber;
    public UILabel m_dragonLevelNumber;

    public GameObject m_dragonPowerContainer;
    public GameObject m_mergeButton;
    public UILabel m_mergeButtonLabel;

    public UILabel  m_dragonStatus;

    DrawnObject m_dragonIconObj;

    /// <summary>
    /// Set on the first scaling attempt so the grandparent scale is multiplied only once rather
    /// than every frame.
    /// </summary>
    bool m_everSetDragonScale;

    Monster m_dragon;
    MonsterDefinition m_def;

    const float k_LEVEL_1_SCALE = 1.0f;
    const float k_LEVEL_2_SCALE = 1.2f;
    const float k_LEVEL_3_SCALE = 1.45f;
    const float k_LEVEL_4_SCALE = 1.65f;

    /// <summary>
    /// Judged by world x, so it follows where scrolling has moved the entry; for example, x = 3
    /// counts as off screen.
    /// </summary>
    public bool OnScreen        { get { return transform.position.x > -2.5f && transform.position.x < 2.5f; } }
    public float DeltaXFromCenter { get { return Mathf.Abs(transform.position.x); } }

    void Start()
    {
        Init();
    }

    public void SetInfo(Monster dragon)
    {
        m_dragon                    = dragon;
        m_def                       = dragon.MonsterDef;
        m_dragonName.text = dragon.FirstName;
        // An empty first name shows the no-name marker instead.
        if(m_dragonName.text == string.Empty)
            m_dragonName.text = Modal_SetDragonName.k_NO_NAME_FLAG;

        m_dragonLevelNumber.text = dragon.Definition.VisibleLevel.ToString();

        // With 3 or more mergeable dragons of this kind, the merge button replaces the power
        // readout, and its {N} becomes 3 or 5.
        int mergeNumber = GetMergeNumber0_3_5();
        if(mergeNumber > 0)
        {
            m_mergeButton.SetActive(true);
            m_dragonPowerContainer.SetActive(false);

            m_mergeButtonLabel.text = I2.Loc.ScriptLocalization.Script.MergeN;
            m_mergeButtonLabel.text = m_mergeButtonLabel.text.Replace("{N}", mergeNumber.ToString());
        }
        else
        {
            m_mergeButton.SetActive(false);
            m_dragonPowerContainer.SetActive(true);
            m_dragonPowerNumber.text = dragon.MonsterDef.DragonPower.ToString();
        }
        

        // The status label is written only for summoned dragons; otherwise it keeps whatever text
        // it already had.
        if(m_dragon.Summoned)
        {
            if (LevelDataManager.LevelData.ContainsKey(m_dragon.m_currentLevelID))
            {
                m_dragonStatus.text = "In " + LevelDataManager.LevelData[m_dragon.m_currentLevelID].NameOnMap;
            } else
            {
                m_dragonStatus.text = "444444";

            }
        }
    }

    void Init()
    {
        // Reads m_def, which only SetInfo assigns.
        m_dragonIconObj = DrawnObject.CreateIcon_ForNGUI(m_def.Prefab, m_drawnIcon_dragon, false);

        // We don't want the grass throwing the shadows around, and off to the side for no reason.
        ShadowCompanion[] shadows = m_dragonIconObj.transform.parent.parent.gameObject.GetComponentsInChildren<ShadowCompanion>(true);
        // Shadows are searched under the icon's grandparent, including inactive ones; finding none
        // is reported but does not stop the loop.
        if(shadows.Length == 0)
            GuiManager.ErrorMessage("Found no shadows");

        for(int i = 0; i < shadows.Length; i++)
            shadows[i].TurnOffShadow();
    }

    void Update()
    {
        if(!m_everSetDragonScale && m_dragonIconObj != null)
            SetDragonScaleBasedOnLevel();

        Update_DragonVisibility();
    }

    void Update_DragonVisibility()
    {
        // Runs every frame so entries scrolled out of the window stop drawing their icon.
        m_drawnIcon_dragon.gameObject.SetActive(OnScreen);
    }
    

    void SetDragonScaleBasedOnLevel()
    {
        // The flag is set before the Verify check, so a dragon that fails it is never retried.
        m_everSetDragonScale = true;

        if(!m_dragon.Verify())
            return;

        // Figure out how many parents up I have to go to get my base sprite to scale up correctly.
        Vector3 localScaleBeforeDragonScaling = m_dragonIconObj.transform.parent.parent.localScale;

        // Levels 7 to 10 reuse the multipliers of 1 to 4, and any other level keeps its scale.
        // Only x and y grow: a grandparent scale of (2, 2, 1) at level 3 becomes (2.9, 2.9, 1).
        int level = m_dragon.Definition.VisibleLevel;
        if(level == 1 || level ==7)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(localScaleBeforeDragonScaling.x * k_LEVEL_1_SCALE, localScaleBeforeDragonScaling.y * k_LEVEL_1_SCALE, localScaleBeforeDragonScaling.z);
        else if(level == 2 || level ==8)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(localScaleBeforeDragonScaling.x * k_LEVEL_2_SCALE, localScaleBeforeDragonScaling.y * k_LEVEL_2_SCALE, localScaleBeforeDragonScaling.z);
        else if(level == 3 || level ==9)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(localScaleBeforeDragonScaling.x * k_LEVEL_3_SCALE, localScaleBeforeDragonScaling.y * k_LEVEL_3_SCALE, localScaleBeforeDragonScaling.z);
        else if(level == 4 || level ==10)
            m_dragonIconObj.transform.parent.parent.localScale = new Vector3(localScaleBeforeDragonScaling.x * k_LEVEL_4_SCALE, localScaleBeforeDragonScaling.y * k_LEVEL_4_SCALE, localScaleBeforeDragonScaling.z);
    }

    public void Event_Clicked()
    {
        if(!m_dragon.Verify())
            return;

        // The book stays hidden while the info modal is up; ClosedDragonInfoModal restores it.
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(false);

        string descFormatted = string.Empty;
        // The bracketed hex codes are NGUI colour tags closed by [-]; afterwards the {0} in the
        // level text is replaced by the visible level.
        descFormatted += "[5959b5]" + I2.Loc.ScriptLocalization.Script.ObjectLevelLabel_WithNumber + "[-] (" + m_def.ChainName + ")\n";
        descFormatted = descFormatted.Replace("{0}", m_dragon.Definition.VisibleLevel.ToString());
        descFormatted += I2.Loc.ScriptLocalization.Script.DragonPower + ": [008040]" + m_def.DragonPower + "[-]\n"; 
        if(MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE == false)
        {
            descFormatted += I2.Loc.ScriptLocalization.Script.CampActionsLabel + ": [b02e36]" + m_def.WorkCapacity + "[-]";
        }

        GuiManager.ShowModal_1Button(m_dragon.FirstName, descFormatted, I2.Loc.ScriptLocalization.Script.Button_Okay, true, m_def.PrefabName, false, ClosedDragonInfoModal);
    }

    void ClosedDragonInfoModal()
    {
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(true);
    }

    public void Event_NameClicked()
    {
        if(m_dragon == null || m_dragon.Verify() == false)
            return;

        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(false);

        Singleton<InLevel_UIEventHandler>.Instance.ModalSetDragonName.ShowFor(m_dragon, this);
    }

    public void Event_MergeButtonClicked()
    {
        GGAnalyticsHelper.SendUIEvent("InGame", "Merge");

        if(DrawnObject.DrawnObjectLists.ContainsKey(m_def) == false)
            return;

        int mergeNum = GetMergeNumber0_3_5();
        int preferredMergeNum = 3;
        // Fewer than 3 mergeable dragons yields 0 here, so the book is closed and cleared instead
        // of asking for confirmation.
        if(mergeNum < 3)
        {
            Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.GetComponent<Menu_DragonBook>().CloseAndClear();
            return;
        }

        // With 5 or more the 5-merge is offered; for example, 4 mergeable dragons give a 3-merge.
        if(mergeNum >= 5)
            preferredMergeNum = 5;

        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(false);

        string title = I2.Loc.ScriptLocalization.Script.MergeN;
        title = title.Replace("{N}", preferredMergeNum.ToString());

        string confirmDescription = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmMerge_Body;
        confirmDescription = confirmDescription.Replace("{N}", preferredMergeNum.ToString());
        confirmDescription = confirmDescription.Replace("{PLURAL}", m_def.NamePlural);

        string yesConfirmText = I2.Loc.ScriptLocalization.Script.Button_Merge;
        // Confirm runs MergeConfirmed; cancel shows the book again through ClosedDragonInfoModal.
        GuiManager.ShowModal_2Button(title, confirmDescription, yesConfirmText, I2.Loc.ScriptLocalization.Script.Button_Cancel, MergeConfirmed, ClosedDragonInfoModal, null, true, true, m_def.PrefabName, false);
    }

    /// <summary>
    /// Counts the entries in this definition's list that pass IsMergeableFromDragonBookUI and
    /// rounds down to a merge size: 0–2 give 0, 3–4 give 3, 5 or more give 5. A list shorter than 3
    /// returns 0 without counting.
    /// </summary>
    int GetMergeNumber0_3_5()
    {
        if (m_def == null)
            return 0;
        if(DrawnObject.DrawnObjectLists.ContainsKey(m_def) == false)
            return 0;
        if(DrawnObject.DrawnObjectLists[m_def].Count < 3)
            return 0;

        List<DrawnObject> dragonOfThisType = DrawnObject.DrawnObjectLists[m_def];

        int numMergable = 0;
        foreach(Monster dragon in dragonOfThisType)
        {
            if(dragon.IsMergeableFromDragonBookUI())
                numMergable++;
        }

        if(numMergable >= 5)
            return 5;
        if(numMergable >= 3)
            return 3;
        return 0;
    }

    void MergeConfirmed()
    {
        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.gameObject.SetActive(true);

        Singleton<InLevel_UIEventHandler>.Instance.Modal_DragonBook.GetComponent<Menu_DragonBook>().CloseAndClear();

        List<DrawnObject> listOfDragonsToMerge = new List<DrawnObject>();
        // This entry's dragon always leads the list and counts toward the size, even though the
        // loop below skips it.
        listOfDragonsToMerge.Add(m_dragon);

        int requiredSize = GetMergeNumber0_3_5();

        foreach(Monster filterDragon in DrawnObject.DrawnObjectLists[m_def])
        {
            if(filterDragon == m_dragon)
                continue; // because we've already added it at the beginning

            if(filterDragon.IsMergeableFromDragonBookUI())
            {
                listOfDragonsToMerge.Add(filterDragon);

                // Each partner is also recorded on the lead dragon's MatchPartners, which is
                // created on first use.
                if(m_dragon.MatchPartners == null)
                    m_dragon.MatchPartners = new List<DrawnObject>();

                m_dragon.MatchPartners.Add(filterDragon);
            }

            // Stops once the list reaches the size, e.g. the lead plus 2 partners for a 3-merge.
            if(listOfDragonsToMerge.Count == requiredSize)
                break;
        }

        // Any other size is reported, and nothing is ejected or matched.
        if(listOfDragonsToMerge.Count != 3 && listOfDragonsToMerge.Count != 5)
        {
            GuiManager.ErrorMessage("List of dragons to match is not the right size to create a match of 3 or 5: " + listOfDragonsToMerge.Count);
            return;
        }

        for(int i = 0; i < listOfDragonsToMerge.Count; i++)
        {
            // Every dragon, the lead included, leaves its home before the match is triggered on
            // the lead.
            listOfDragonsToMerge[i].AsMonster.TryEjectFromHome();
        }

        m_dragon.TryActivateMatch();
    }
}
