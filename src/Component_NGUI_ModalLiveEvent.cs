/*
 * Drives a live-event progress popup with three parts: a bar split evenly into one section per
 * tier, a reward disc for each tier, and a panel describing the selected reward. Setup must lay
 * out the dividers before the discs, because InitRewards places each disc from the dividers' world
 * positions. SetProgress fills the bar, marks the discs and stores the tier, so that Show can
 * reapply the same state when the popup opens. Show also records whether the popup is an entry
 * prompt, which decides whether the buttons only close it or also run the stored callbacks.
 */
using System.Linq;
using System;
using BrataRen.MergeDragons;
using UnityEngine;


public class Component_NGUI_ModalLiveEvent : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel buttonLabel;
    public UILabel timeLeftLabel;
    public UILabel progressLabel;

    public UILabel currentRewardNameLabel;
    public UILabel currentRewardDescLabel;

    public Component_NGUI_DrawnObjectIcon currentRewardImage;

    public UISprite resourceIcon;
    
    public UIWidget rewardsContainer;
    public UIWidget progressContainer;
    
    public UISprite progressFillImage;
    
    public UIWidget rewardDiscPrefab;
    public UIWidget arrowWidget;
    
    public GameObject progressDividerPrefab;

    public Component_NGUI_UITransition transitioner;

    public int rewarDiscSeparationWidth;

    protected Component_NGUI_LiveEvent_RewardDisc[] rewardDiscs;
    protected Component_NGUI_LiveEvent_RewardDisc_Slot[] rewardSlots;
    GameObject[] progressDividers;
    protected string[] rewardIds;
    private int[] tierSegments;
    /// <summary>
    /// Usable bar length: the container width minus a fixed inset of 26 units. Every divider and
    /// fill position is measured from the bar's left end at -progressFullWidth/2.
    /// </summary>
    protected int progressFullWidth;
    int resourceTotalRequired;
    /// <summary>
    /// Length of one tier's section of the bar. Each tier gets an equal section, whatever its
    /// resource size.
    /// </summary>
    protected float dividerDistance;
    int currentTier;
    bool isCurrentTierCompleted;
    bool isEntryPopup;
    System.Action cancelCallback;
    System.Action enterLevelCallback;
    
    /// <summary>
    /// Description colour for dragon, egg and storage rewards. All other rewards use their rarity
    /// colours.
    /// </summary>
    public static Color Color_Default = new Color(0.121f, 0.215f, 0.457f, 1.0f);

    void Awake()
    {
        // Set here so the width exists early. Init and the subclasses compute it again before
        // laying anything out.
        progressFullWidth = progressContainer.width-26;
    }
    
    public void Init(string eventName, long finishTime, string resourceId, string[] rewardIds, int[] tierSegments)
    {
        progressFullWidth = progressContainer.width-26;
        // Dividers come first because InitRewards reads their positions.
        InitProgressDividers(tierSegments);
        InitRewards(rewardIds);
        SetFinishTime(finishTime);
    
        titleLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Title, GGEventDefinition.EventName);
        
        resourceIcon.spriteName = resourceId;
    }
    
    protected void InitProgressDividers(int[] tierSegments, bool showDividers = true)
    {
        this.tierSegments = tierSegments;
        
        resourceTotalRequired = tierSegments.Sum();
        Vector2 initDividerPos = new Vector2(-progressFullWidth/2f, 0);
        
        // Example: a 400-unit bar with 4 tiers gives dividerDistance 100. The loop then places 3
        // dividers at local x -100, 0 and 100, one between each pair of neighbouring tiers.
        dividerDistance = ((float)progressFullWidth) / tierSegments.Length;

        progressDividers = new GameObject[tierSegments.Length-1];
        for(int i = 0; i < tierSegments.Length-1; i++)
        {
            GameObject g = Instantiate(progressDividerPrefab) as GameObject;
            g.transform.SetParent(progressContainer.transform);
            g.transform.localScale = Vector3.one;
            g.transform.localPosition = initDividerPos + new Vector2((i+1)*dividerDistance, 0);
            // Subclasses can pass false to hide the dividers while still using their positions to
            // place the discs.
            g.SetActive(showDividers);
            
            progressDividers[i] = g;
        }
    }
    
    protected void InitRewards(string[] rewardIds, bool addCallbacks = true, bool SetSlotDiscs = false)
    {
        this.rewardIds = rewardIds;
        int numRewards = rewardIds.Length;
        
        if(SetSlotDiscs)
            rewardSlots = new Component_NGUI_LiveEvent_RewardDisc_Slot[numRewards];
        
        rewardDiscs = new Component_NGUI_LiveEvent_RewardDisc[numRewards];
        // The spacing comes from the first two dividers in world space, so at least three tier
        // segments are needed for both indices to exist.
        float sep = progressDividers[1].transform.position.x - progressDividers[0].transform.position.x;
        for(int i = 0; i < numRewards; i++)
        {
            // A disc with no divider of its own sits one spacing past the last divider. With 4
            // rewards and 3 dividers, discs 0 to 2 sit on the dividers and disc 3 sits at the
            // bar's right end.
            float xPos = progressDividers[progressDividers.Length-1].transform.position.x + sep;
            if (i < progressDividers.Length)
                xPos = progressDividers[i].transform.position.x;
            
            GameObject rewardDiscGO = Instantiate(rewardDiscPrefab.gameObject) as GameObject;
            rewardDiscGO.transform.SetParent(rewardsContainer.transform);
            rewardDiscGO.transform.localScale = Vector3.one;
            // The world x is copied from the divider, then local y and z are reset so the disc
            // stays on the container's row.
            rewardDiscGO.transform.position = new Vector2(xPos,0);
            rewardDiscGO.transform.localPosition = new Vector3(rewardDiscGO.transform.localPosition.x, 0, 0);
            
            rewardDiscs[i] = rewardDiscGO.GetComponent<Component_NGUI_LiveEvent_RewardDisc>();
            if(SetSlotDiscs)
                rewardSlots[i] = rewardDiscGO.GetComponent<Component_NGUI_LiveEvent_RewardDisc_Slot>();
            
            // Subclasses pass false, so clicking their discs does not change the selected reward.
            if(addCallbacks)
                rewardDiscs[i].clickCallback += OnClickReward;

            Debug.Log("Reward Id: " + rewardIds[i]);
            // tier is the disc's index, which OnClickReward uses to look the reward id back up.
            rewardDiscs[i].tier = i;
            rewardDiscs[i].ShowUncompleted();
            rewardDiscs[i].RemoveHighlight();
            rewardDiscs[i].SetRewardIcon(rewardIds[i]);
        }
    }
    
    /// <summary>
    /// Shows the clicked disc's reward in the detail panel with a punch animation. It then moves
    /// the arrow above that disc, keeping the arrow's own height.
    /// </summary>
    void OnClickReward(Component_NGUI_LiveEvent_RewardDisc reward)
    {
        int tier = reward.tier;
        string rewardId = rewardIds[tier];
        MatchObjectDefinition mdObjDef = MatchObjectDefinition.Definitions[rewardId];
        
        SetSelectedRewardText(mdObjDef);
        
        currentRewardImage.enabled = true;
        var drawnPrefab = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), currentRewardImage);
        Tween.PunchScale(drawnPrefab, "Punch Event Reward");
        arrowWidget.transform.position = new Vector2(rewardDiscs[tier].transform.position.x, arrowWidget.transform.position.y);
    }
    
    /// <summary>
    /// Picks the description line by reward kind: dragons show their power, eggs and stone or coin
    /// storage show the short description, and anything else shows its rarity name in the rarity's
    /// colours.
    /// </summary>
    void SetSelectedRewardText(MatchObjectDefinition definition)
    {
        currentRewardNameLabel.text = definition.InfoPanelHeadlineText;
        
        if(definition.IsAMonsterDef)
        {
            currentRewardDescLabel.text = I2.Loc.ScriptLocalization.Script.DragonPower + ": " + definition.AsMonsterDef.DragonPower;
            currentRewardDescLabel.color = Color_Default;
            currentRewardDescLabel.effectColor = Color.white;
        }
        else if (definition.IsEgg || definition.HasCategory(CategoryID.StoneStorage) || definition.HasCategory(CategoryID.CoinStorage))
        {
            currentRewardDescLabel.text = definition.DescriptionShort_Base;
            currentRewardDescLabel.color = Color_Default;
            currentRewardDescLabel.effectColor = Color.white;
        }
        else
        {
            currentRewardDescLabel.text = definition.Rarity.Name;
            currentRewardDescLabel.color = definition.Rarity.TextColor;
            currentRewardDescLabel.effectColor = definition.Rarity.TextShadowColor;
        }
    }
    
    public void SetFinishTime(long finishTime)
    {
        // new TimeSpan(long) reads its argument as 100-nanosecond ticks, so finishTime is a
        // remaining duration in ticks, not a clock time.
        timeLeftLabel.text = GGEventDefinition.FormatTimeSpan(new TimeSpan(finishTime));
    }
    
    public void SetProgress(int currentTierIndex, int currentResourceAmount, int tierTargetResourceAmount)
    {
        currentTier = currentTierIndex;
        // A tier counts as completed only when the amounts match exactly; an amount above the
        // target counts as not completed.
        isCurrentTierCompleted = currentResourceAmount == tierTargetResourceAmount;
        progressLabel.text = String.Format("{0}/{1}",currentResourceAmount, tierTargetResourceAmount);
        // The fill covers whole sections for the finished tiers plus the filled fraction of the
        // current tier. Example: dividerDistance 100, tier 2 and 30/60 give 200 + 50 = 250.
        progressFillImage.width = Mathf.FloorToInt(dividerDistance*((float)currentTierIndex)+(((float)currentResourceAmount/tierTargetResourceAmount)*dividerDistance));
        // The fill sprite is centred on its position, so shifting it right by half its width keeps
        // its left edge at the start of the bar.
        progressFillImage.transform.localPosition = new Vector2(-progressFullWidth/2f + progressFillImage.width/ 2f, 0f);
        
        SetActiveReward(currentTier, isCurrentTierCompleted);
    }

    int GetTotalResourceUntilTier(int tier)
    {
        // Sums the first tier segments; segments [10, 20, 30] with tier 2 give 30.
        return tierSegments.Take(tier).Sum();
    }
    
    void SetActiveReward(int tier, bool isCurrentTierCompleted)
    {
        // If the tier is past the last reward, or its reward id has no definition, the panel,
        // arrow and discs are left unchanged.
        if (tier >= rewardIds.Length)
            return;
        
        string activeRewardId = rewardIds[tier];
        if (!MatchObjectDefinition.Definitions.ContainsKey(activeRewardId))
            return;
        
        MatchObjectDefinition mdObjDef = MatchObjectDefinition.Definitions[activeRewardId];
        
        SetSelectedRewardText(mdObjDef);
        
        currentRewardImage.enabled = true;
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(activeRewardId), currentRewardImage);
        arrowWidget.transform.position = new Vector2(rewardDiscs[tier].transform.position.x, arrowWidget.transform.position.y);
        
        for (int i = 0; i < rewardDiscs.Length; i++)
        {
            // Earlier tiers show as completed, and the current tier does too once it is full. Only
            // an unfinished current tier gets the highlight.
            if (i < tier || (i == tier && isCurrentTierCompleted == true))
                rewardDiscs[i].ShowCompleted();
            else
                rewardDiscs[i].ShowUncompleted();

            if(i == tier && !isCurrentTierCompleted)
                rewardDiscs[i].Highlight();
            else
                rewardDiscs[i].RemoveHighlight();
        }
    }
    
    public void Show(bool isEntryPopup, Action enterLevelCallback, Action cancelCallback)
    {
        this.isEntryPopup = isEntryPopup;
        this.cancelCallback = cancelCallback;
        this.enterLevelCallback = enterLevelCallback;
        
        if(isEntryPopup)
            buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Play;
        else
            buttonLabel.text = I2.Loc.ScriptLocalization.Script.Button_Okay;
        
        // Reapplies the tier and completion stored by the last SetProgress, so the panel is
        // correct when the popup opens.
        SetActiveReward(currentTier, isCurrentTierCompleted);
        transitioner.Show();
    }
    
    public void Hide()
    {
        transitioner.Hide();
    }

    /// <summary>
    /// In an entry popup this runs the enter callback without hiding the popup; otherwise the
    /// button just closes it.
    /// </summary>
    public void OnAffirmativeButtonClick()
    {
        if(!isEntryPopup)
            Hide();
        else if(enterLevelCallback != null)
            enterLevelCallback();
    }
    
    /// <summary>
    /// Cancel always hides the popup; an entry popup also runs the cancel callback afterwards.
    /// </summary>
    public void OnCancelButtonClick()
    {
        if(!isEntryPopup)
            Hide();
        else
        {
            Hide();
            if(cancelCallback != null)
                cancelCallback();
        }
    }
}
