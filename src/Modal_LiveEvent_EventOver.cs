/*
 * Provides two end-of-event offers built on the live-event popup. The first shows how far the
 * player got and sells the next unreached reward, priced by the points still missing. The second
 * lets the player pay for spins that mark up to three of the completed tiers; collecting then
 * grants the marked tiers' rewards. Both offers read the thresholds as running totals, find the
 * first tier not yet reached and pass it to SetProgress. Granted items go into the saved
 * bring-home rewards and are announced in one-button modals.
 */
using System;
using System.Linq;
using BrataRen.MergeDragons;
using UnityEngine;
using System.Collections.Generic;


public class Component_NGUI_ModalLiveEvent_EventOver : Component_NGUI_ModalLiveEvent
{
    public UISprite ProgressFillPreviewImage;
    public UILabel EventOverItemDescription;
    public UILabel ButtonDescription;
    string rewardId;
    int purchaseCost;
    bool hasItemBeenAwarded;
    int pointsToNextItem;
    SaveData_Event eventSaveData;
    int fractionalProgressInTier;
    string eventName;

    public void InitEventEnd(SaveData_Event eventSaveData)
    {
        InitEventEnd(eventSaveData.m_eventName, eventSaveData.m_rewardIds, eventSaveData.m_rewardProgressThresholds, eventSaveData.m_eventProgress);
        // Stored after the layout is done; AwardExtraReward later raises this object's progress.
        this.eventSaveData = eventSaveData;
    }
    
    private void InitEventEnd(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
    {
        progressFullWidth = progressContainer.width-26;
        InitProgressDividers(tierSegments);
        InitRewards(rewardIds,false);
    
        titleLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Title, eventName);
        resourceIcon.gameObject.SetActive(false);

        this.eventName = eventName;

        // tier stays -1 when progress has reached the last threshold. Callers must therefore pass
        // progress below it, or rewardIds[tier] throws.
        int tier = -1;
        int progressRequired = 0;
        int currentProgress = 0;
        for (int i = 0; i < tierSegments.Length; i++)
        {
            if(eventProgress < tierSegments[i])
            {
                tier= i;
                // The thresholds are cumulative. With [100, 250, 450] and progress 180: tier is 1,
                // progressBefore is 100, progressRequired is 150 and currentProgress is 80.
                int progressBefore = i != 0 ? tierSegments[i - 1] : 0;
                progressRequired = tierSegments[i] - progressBefore;
                currentProgress = eventProgress - progressBefore;
                break;
            }
        }
        
        SetProgress(tier, currentProgress, progressRequired);
        // With the numbers above, 70 points are missing.
        pointsToNextItem = progressRequired - currentProgress;
        // This is integer division, so 80/150 yields 0.
        fractionalProgressInTier = currentProgress/progressRequired;
        // The preview bar is filled to the end of the current tier.
        ProgressFillPreviewImage.width = Mathf.FloorToInt(dividerDistance*(tier+1));
        ProgressFillPreviewImage.transform.localPosition = new Vector2(-progressFullWidth / 2f + ProgressFillPreviewImage.width / 2f, 0f);
        
        rewardId = rewardIds[tier];
        MatchObjectDefinition mdObjDef = MatchObjectDefinition.Definitions[rewardId];
        EventOverItemDescription.text = string.Format(I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer1, mdObjDef.Name);
        // The cost scales with the missing points and is rounded up to whole premium currency.
        purchaseCost = Mathf.CeilToInt((progressRequired - currentProgress)*MDConsts.GEM_COST_PER_EVENT_CURRENCY_EVENT_OVER_OFFER);
        ButtonDescription.text = string.Format("{0}", purchaseCost);

        hasItemBeenAwarded = false;
    }
    
    public void OnPurchaseClicked()
    {
        // Only one purchase is allowed per popup.
        if (hasItemBeenAwarded)
            return;
        
        if (!Currencies.CanAfford(CurrencyID.Premium, purchaseCost))
        {
            Currencies.ShowNotEnoughPremiumCurrency(false);
            return;
        }
        
        Currencies.Charge(CurrencyID.Premium, purchaseCost);
        // The charge is taken before the award. The flag set afterwards blocks a second purchase
        // and later makes HidePopup send the player home.
        AwardExtraReward();
        hasItemBeenAwarded = true;
        GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.EVENT_FINAL_ITEM, eventName, null, -1, purchaseCost);
    }
    
    public void OnCloseClicked()
    {
        // Closing asks for confirmation first, passing HidePopup as the modal's callback.
        GuiManager.ShowModal_2Button(GGEventDefinition.EventName, I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Confirm_Exit, I2.Loc.ScriptLocalization.Script.Button_Okay, I2.Loc.ScriptLocalization.Script.Button_Cancel, HidePopup);
    }

    private void HidePopup()
    {
        MatchObjectDefinition mdObjDef = MatchObjectDefinition.Definitions[rewardId];
        GGAnalyticsHelper.SendEventOverPopupEvent(hasItemBeenAwarded.ToString(), mdObjDef, 0,
            fractionalProgressInTier.ToString(), purchaseCost.ToString());

        transitioner.Hide();
        // Returns the player home after a purchase, or whenever the player is in a
        // resource-collection event area.
        if (hasItemBeenAwarded || Game.InAnEventArea_Type1_ResourceCollection)
            Game.Instance.Request_LoadHome();
    }
    
    private void AwardExtraReward()
    {
        SaveLoad.AddItemToSavedBringHomeRewards(rewardId);

        MatchObjectDefinition mdObjDef = MatchObjectDefinition.Definitions[rewardId];

        // Adding one more than the missing points pushes progress past the threshold: 180 + 71 =
        // 251, which is beyond 250.
        eventSaveData.m_eventProgress += pointsToNextItem+1;
        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        
        // This reward modal also closes the offer, through HidePopup.
        GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Event_Reward_Title, string.Format(I2.Loc.ScriptLocalization.Script.Event_Reward_Description, 1, mdObjDef.Name), I2.Loc.ScriptLocalization.Script.Button_Okay, true, rewardId,true, HidePopup);
    }
}


/// <summary>
/// The end-of-event spin offer. Each paid spin marks up to three completed tiers, and collecting
/// grants the marked tiers' rewards.
/// </summary>
public class Component_NGUI_ModalLiveEvent_DoubleItems : Component_NGUI_ModalLiveEvent
{
    public UILabel EventOverItemDescription;
    public UILabel ButtonDescription;
    int purchaseCost;
    bool hasItemBeenAwarded;
    /// <summary>
    /// One flag per reached tier, true where a spin marked it. It stays null until the first spin.
    /// </summary>
    bool[] doublingVector;
    /// <summary>
    /// Number of slots still animating; each slot's finish callback counts it down.
    /// </summary>
    int numSlotsSpinning;
    int levelReached;
    int spinCount;
    public GameObject CollectButton;
    public Transform LeftButtonPosition;
    public Transform PurchaseButtonTransform;
    public GameObject RespinText;
    public GameObject CTAText;
    /// <summary>
    /// Set once collection starts. AreSlotsSpinning treats it as busy, so no further spin or
    /// collect is accepted.
    /// </summary>
    bool prizeCollected = false;
    Queue<string> prizes;
    string eventName;
    
    public void InitDoubleItems(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
    {
        CollectButton.SetActive(false);
        CTAText.SetActive(true);
        RespinText.SetActive(false);
        spinCount = 0;
        progressFullWidth = progressContainer.width-26;
        this.eventName = eventName;
        InitProgressDividers(tierSegments, false);
        InitRewards(rewardIds, false, true);
    
        titleLabel.text = I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Title;
        resourceIcon.gameObject.SetActive(false);

        // Defaults to the tier count, so progress past every threshold means all tiers were
        // reached. levelReached then holds the number of completed tiers.
        int tier = tierSegments.Length;
        int progressRequired = 0;
        int currentProgress = 0;
        for (int i = 0; i < tierSegments.Length; i++)
        {
            if(eventProgress < tierSegments[i])
            {
                tier= i;
                int progressBefore = i != 0 ? tierSegments[i - 1] : 0;
                progressRequired = tierSegments[i] - progressBefore;
                currentProgress = eventProgress - progressBefore;
                break;
            }
        }
        
        SetProgress(tier, currentProgress, progressRequired);
        levelReached = tier;
        
        purchaseCost = GetNextPurchaseCost();
        ButtonDescription.text = string.Format("{0}", purchaseCost);

        hasItemBeenAwarded = false;

        // Slots for unreached tiers are hidden, and every disc is reset to uncompleted after
        // SetProgress has marked them.
        for (int i = levelReached; i < rewardSlots.Length; i++)
            rewardSlots[i].gameObject.SetActive(false);

        foreach (var reward in rewardDiscs)
            reward.ShowUncompleted();

        // Shifts the row right by 73.75 for each hidden slot; 5 slots with 3 reached move it by
        // 147.5.
        float offset = 73.75f * (rewardSlots.Length - levelReached);
        rewardsContainer.transform.localPosition += offset * Vector3.right;
    }
    
    int GetNextPurchaseCost()
    {
        // spinCount is clamped to the last entry. With three costs, every spin from the third on
        // costs the last entry.
        return MDConsts.EVENT_DOUBLE_SPIN_COSTS[Mathf.Min(MDConsts.EVENT_DOUBLE_SPIN_COSTS.Length - 1, spinCount)];
    }

    void SpinWheel()
    {
        numSlotsSpinning = levelReached;
        doublingVector = GenerateDoublingVector();
        for (int i = 0; i < levelReached; i++)
        {
            // Marked slots get multiplier 0 and all other slots get 1.
            int rewardMultiplier = (doublingVector[i] ? 0 : 1);
            rewardSlots[i].SpinTheWheel(rewardMultiplier, SlotFinishedSpinning, i);
        }
    }

    void SlotFinishedSpinning()
    {
        numSlotsSpinning--;
    }

    bool AreSlotsSpinning()
    {
        return numSlotsSpinning > 0 || prizeCollected;
    }

    bool[] GenerateDoublingVector()
    {
        bool[] vector = new bool[levelReached];

        List<int> numbers = new List<int>();
        // Draws distinct indices, retrying on duplicates, until min(3, levelReached) are found.
        // With levelReached 5 it marks three of 0 to 4; with 0 it marks none.
        while (numbers.Count < Mathf.Min(3, levelReached))
        {
            int trial = UnityEngine.Random.Range(0, levelReached);
            if (!numbers.Contains(trial))
                numbers.Add(trial);
        }

        for (int i = 0; i < levelReached; i++)
        {
            vector[i] = numbers.Contains(i);
        }

        return vector;
    }

    public void OnPurchaseClicked()
    {

        if (AreSlotsSpinning())
            return;

        if (!Currencies.CanAfford(CurrencyID.Premium, purchaseCost))
        {
            Currencies.ShowNotEnoughPremiumCurrency(false);
            return;
        }

        // The first paid spin is reported as a spin. Later ones are reported as respins, together
        // with the tiers currently marked.
        if (spinCount == 0)
        {
            GGAnalyticsHelper.SendEventOverDoubleEvent("spin", null, levelReached, spinCount, purchaseCost.ToString());
            GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.SPIN, eventName, null, -1, purchaseCost);
        }
        else
        {
            GGAnalyticsHelper.SendEventOverDoubleEvent("respin", GetCurrentObjectIndices(), levelReached, spinCount, purchaseCost.ToString());
            GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.RESPIN, eventName, null, -1, purchaseCost);
        }
        Currencies.Charge(CurrencyID.Premium, purchaseCost);

        SpinWheel();
        spinCount++;
        // spinCount is raised before these calls, so the collect button appears after the first
        // spin and the next price comes from the next table entry.
        CheckToShowCollectButton();

        purchaseCost = GetNextPurchaseCost();
        ButtonDescription.text = string.Format("{0}", purchaseCost);
    }

    void CheckToShowCollectButton()
    {
        // Runs only on the first spin. It moves the purchase button to the left position next to
        // the now visible collect button and swaps the prompt text.
        if (spinCount == 1)
        {
            CollectButton.SetActive(true);
            PurchaseButtonTransform.position = LeftButtonPosition.position;
            CTAText.SetActive(false);
            RespinText.SetActive(true);
        }
    }

    public void OnCollectClicked()
    {
        if (AreSlotsSpinning())
            return;

        // doublingVector exists only after a spin, and both the collect button and the close path
        // reach here only after one.
        prizes = new Queue<string>(3);
        for (int i = 0; i < doublingVector.Length; i++)
        {
            if (doublingVector[i])
                prizes.Enqueue(rewardIds[i]);
        }
        ShowNextRewardOrHidePopup();
        // Set after the first reward modal opens, which blocks repeat collects while the chain
        // runs.
        prizeCollected = true;
        GGAnalyticsHelper.SendEventOverDoubleEvent("collect", GetCurrentObjectIndices(), levelReached, spinCount, purchaseCost.ToString());
    }

    int[] GetCurrentObjectIndices()
    {
        List<int> indices = new List<int>();
        for (int i = 0; i < doublingVector.Length; i++)
            if (doublingVector[i])
                indices.Add(i);
        return indices.ToArray();
    }

    public void OnCloseClicked()
    {
        GuiManager.ShowModal_2Button(GGEventDefinition.EventName, I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Confirm_Exit, I2.Loc.ScriptLocalization.Script.Button_Okay, I2.Loc.ScriptLocalization.Script.Button_Cancel, OnPopupCloseConfirm);
    }

    void OnPopupCloseConfirm()
    {
        // After a paid spin, confirming the close collects the marked rewards instead of dropping
        // them.
        if (spinCount > 0)
        {
            OnCollectClicked();
        }
        else
        {
            HidePopup();
            GGAnalyticsHelper.SendEventOverDoubleEvent("reject", null, levelReached, spinCount, purchaseCost.ToString());
        }
    }

    void HidePopup()
    {
        transitioner.Hide();
    }

    /// <summary>
    /// Each reward modal's button calls back here, so rewards are shown one at a time and the popup
    /// hides after the last one. If nothing was marked, the popup hides at once.
    /// </summary>
    private void ShowNextRewardOrHidePopup()
    {
        if (prizes.Count == 0)
        {
            HidePopup();
        }
        else
        {
            AwardExtraReward(prizes.Dequeue());
        }
    }

    private void AwardExtraReward(string extraRewardId)
    {
        SaveLoad.AddItemToSavedBringHomeRewards(extraRewardId);

        MatchObjectDefinition mdObjDef = MatchObjectDefinition.Definitions[extraRewardId];

        GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Event_Reward_Title, string.Format(I2.Loc.ScriptLocalization.Script.Event_Reward_Description, 1, mdObjDef.Name), I2.Loc.ScriptLocalization.Script.Button_Okay, true, extraRewardId, true, ShowNextRewardOrHidePopup);
    }
}
