/*
 * Shows one entry in a "bring home" list and lets the player toggle it on or off, charging premium
 * currency on select and crediting it back on deselect. SetInfo fills the labels, icons, badges
 * and decorations from a match object definition, then hands off to SetVictoryChestInfo and
 * UpdateAffordability. Timed-unlock entries are treated as victory chests: when the chest
 * inventory has space they are collected at once and animated toward the HUD chest button.
 * Otherwise they are priced at their on-tap gem cost. Selection changes are reported to
 * Component_NGUI_BringHomeMenu, which keeps the selected count and refreshes every entry's
 * affordability.
 */
using BrataRen.MergeDragons;
using UnityEngine;
using System;
using BrataRen.MergeDragons.Components;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

public class Component_NGUI_BringHomeMenuItem : MonoBehaviour {
    
    #region Serialized Members

    public UIWidget m_widget;
    public UIButton m_button;
    public Component_NGUI_DrawnObjectIcon m_drawnMainIcon, m_drawnMainIconDuplicated;
    public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelDesc;
    public UILabel m_labelCost;
    public UILabel m_rarityLabel;
    public UILabel m_victoryChestTimedUnlock, m_labelVictoryChestCollected;
    /// <summary>
    /// Quantity shown as "x N"; the badge only appears when it is greater than 1.
    /// </summary>
    public int m_count = 1;
    public UILabel m_countLabel;
    public GameObject m_objCount;
    public UILabel m_dragonNameLabel;
    public UILabel m_labelFree;
    public UI2DSprite m_iconCheckMark;
    public GameObject m_singleStarDecoration, m_doubleStarDecoration, m_tripleStarDecoration, m_quadrupleStarDecoration, m_fiveStarDecoration;
    public GameObject m_rays, m_kalaNeeds, m_goalNeeds, m_lucky;

    #endregion

    #region NonSerialized Members
    [HideInInspector]
    public DrawnObject m_drawnObjectInstance;
    [HideInInspector]
    public MatchObjectDefinition m_drawnObjectDef;
    public bool m_free, m_selected;
    public bool m_victoryChestCollected;
    public bool m_isVictoryChest;

    /// <summary>
    /// Nothing in this class reassigns it, so every charge, credit, affordability check and
    /// currency icon here uses premium currency.
    /// </summary>
    private CurrencyID m_currencyType = CurrencyID.Premium;
    #endregion

    #region Event Handlers
    public void Event_Pressed()
    {
        // Select and deselect are mirror operations: the menu's selected count only moves by one
        // when the selection actually succeeds.
        if (m_selected)
        {
            DeselectThisItem();
            Component_NGUI_BringHomeMenu.UpdateNumSelected(-1);
        }
        else
        {
            if (TrySelectThisItem())
            {
                Component_NGUI_BringHomeMenu.UpdateNumSelected(1);
            }
        }

        // Selecting or deselecting changes the balance, so every entry in the menu must re-check
        // whether it is still affordable.
        Component_NGUI_BringHomeMenu.UpdateAffordabilityOfAllItems();
    }
    #endregion

    private void OnDestroy()
    {
        // Cancels every running LeanTween tween, not just this item's, so the auto-collect
        // callbacks cannot fire after the item is gone.
        LeanTween.cancelAll();
    }
    #region Helper Functions
    
    private bool TrySelectThisItem()
    {
        int cost = m_drawnObjectDef.TakeHomeCost;

        // Free entries are selectable at any balance. Paid entries are charged immediately, so the
        // balance always reflects the current selection.
        if (Currencies.CanAfford(m_currencyType, cost) || m_free)
        {
            m_selected = true;
            m_iconCheckMark.gameObject.SetActive(true);
            if (!m_free) Currencies.Charge(m_currencyType, cost);
            m_drawnMainIcon.Punch();
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ButtonClick1, 1);
            PlaySting();

            return true;
        }
        else
        {
            // The premium path shows the purchase prompt. Any other currency reaching here is
            // reported as an error, because UpdateAffordability should have disabled the button.
            if(m_currencyType == CurrencyID.Premium)
                Currencies.ShowNotEnoughPremiumCurrency(false);
            else
            {
                var objectName = m_drawnObjectInstance != null ? m_drawnObjectInstance.ToString() : m_drawnObjectDef.EnglishName;
                GuiManager.ErrorMessage(
                    "For some reason, this non-premium object was enabled in the Bring Home list when it was not affordable: " + objectName);
            }
            return false;
        }
    }

    private void PlaySting()
    {
        RarityID rarity = m_drawnObjectDef.Rarity.Rareness;

        // Common, Uncommon and Rare each get their own spend sound, and Epic through Mythical
        // share the top one. Any other rarity plays nothing.
        if (rarity == RarityID.Common)
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_SpendLow, 1);
            
        if (rarity == RarityID.Uncommon)
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_SpendMed, 1);
            
        if (rarity == RarityID.Rare)
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_SpendHigh, 1);
            
        if (rarity == RarityID.Epic  ||  rarity == RarityID.Legendary || rarity == RarityID.Mythical)
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_SpendEpic, 1);
    }

    private void DeselectThisItem()
    {
        int cost = m_drawnObjectDef.TakeHomeCost;
        m_selected = false;
        m_iconCheckMark.gameObject.SetActive(false);
        // Refunds exactly the TakeHomeCost that was charged on select. This relies on the cost not
        // changing between the two calls.
        if (!m_free) Currencies.Credit(m_currencyType, cost);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_ButtonUnClick1, 1);
    }

    public void AutoCollectVictoryChest()
    {
        // Adds the chest to the inventory before any animation runs, so the collection does not
        // depend on the tweens finishing.
        VictoryChestManager.AddNewChestToInventory(m_drawnObjectDef.PrefabName);
        m_drawnCurrencyIcon.gameObject.SetActive(false);
        m_labelCost.gameObject.SetActive(false);
        m_victoryChestCollected = true;
        // A duplicate icon is left in the slot while the main icon flies away. Its particle
        // systems are stripped so no effects are duplicated.
        DrawnObject drawnObjectInstance = DrawnObject.CreateIcon_ForNGUI(m_drawnObjectDef.Prefab, m_drawnMainIconDuplicated);
        m_drawnMainIconDuplicated.gameObject.SetActive(true);
        Globals.RemoveAllParticleSystemsFrom(m_drawnMainIconDuplicated.gameObject);
        
        // After a 1 s delay, lerps the main icon over 0.5 s from the slot toward the HUD chest
        // button's transform. The null check covers the item being destroyed mid-tween.
        LeanTween.value(0 , 1 , 0.5f).setOnUpdate(
            (float value) =>
            {
                if(!(m_drawnMainIcon == null || m_drawnMainIcon.gameObject == null))
                    m_drawnMainIcon.gameObject.transform.position = Vector3.Lerp(m_drawnMainIconDuplicated.gameObject.transform.position
                    , Component_NGUI_VictoryChestsEntryButton.GetChestTransform().position, value);
            }
        ).setDelay(1f).setEase(LeanTweenType.easeInOutQuad);

        // The scale tween shares the same 1 s delay and shrinks the icon to 0.2 over 0.3 s. When
        // it finishes, it hides the icon, punches the chest button, shows the collected label and
        // plays the hit sound.
        LeanTween.scale(m_drawnMainIcon.gameObject, 0.2f * Vector3.one, 0.3f).setDelay(1f).setOnComplete(
            () =>
            {
                if(!(m_drawnMainIcon == null || m_drawnMainIcon.gameObject == null))
                {
                    m_drawnMainIcon.gameObject.SetActive(false);
                    Tween.PunchScale(Component_NGUI_VictoryChestsEntryButton.GetChestTransform().gameObject, "Punch Chest");
                    m_labelVictoryChestCollected.gameObject.SetActive(true);
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChestHitsHUD, 1);
                }
            }
        );

    }

    public void SetInfo(MatchObjectDefinition def, bool free, int count)
    {
        // The null cast picks the four-argument overload; there is no instance, so no dragon name
        // can be shown.
        SetInfo((DrawnObject)null, def, free, count);
    }

    public void SetInfo(DrawnObject obj, bool free, int count)
    {
        // obj must be non-null because its Definition is read here.
        SetInfo(obj, obj.Definition, free, count);
    }

    public void SetInfo( DrawnObject obj, MatchObjectDefinition def, bool free, int count)
    {
        m_count = count;
        m_drawnObjectInstance = obj;
        m_drawnObjectDef = def;
        m_free = free;

        m_labelName.text = m_drawnObjectDef.Name;
        m_labelName.color = m_drawnObjectDef.Rarity.TextColor;
        m_labelName.effectColor = m_drawnObjectDef.Rarity.TextShadowColor;

        SetRarityLabel(m_drawnObjectDef.Rarity);

        // Star decorations are only switched on, never off. Common and None show none.
        if (m_drawnObjectDef.Rarity.Rareness == RarityID.Uncommon) m_singleStarDecoration.SetActive(true);
        else if (m_drawnObjectDef.Rarity.Rareness == RarityID.Rare) m_doubleStarDecoration.SetActive(true);
        else if (m_drawnObjectDef.Rarity.Rareness == RarityID.Epic) m_tripleStarDecoration.SetActive(true);
        else if (m_drawnObjectDef.Rarity.Rareness == RarityID.Legendary) m_quadrupleStarDecoration.SetActive(true);
        else if (m_drawnObjectDef.Rarity.Rareness == RarityID.Mythical) m_fiveStarDecoration.SetActive(true);

        m_labelLevel.text = m_drawnObjectDef.HasVisibleLevel ? I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_drawnObjectDef.VisibleLevel : string.Empty;
        m_labelDesc.text = m_drawnObjectDef.DescriptionShort_Base;
        m_labelCost.text = string.Format("{0:n0}", m_drawnObjectDef.TakeHomeCost); // comma formatting for thousands place.
        m_countLabel.text = "x " + m_count.ToString();
        // With count 1 the badge is hidden. With count 3 it shows "x 3".
        m_objCount.SetActive(m_count > 1);

        // The main icon must exist before SetVictoryChestInfo runs, because that method strips
        // particles from it.
        DrawnObject savedObject =     DrawnObject.CreateIcon_ForNGUI(m_drawnObjectDef.Prefab, m_drawnMainIcon);
        DrawnObject currencyObject =  DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_currencyType], m_drawnCurrencyIcon);
		// Relies on RarityID ordering: Rare and every later value get the rays.
		m_rays.SetActive(def.Rarity.Rareness >= RarityID.Rare);

        m_kalaNeeds.SetActive(false);
        m_goalNeeds.SetActive(false);

        // Runs after the cost label is written, so a victory chest can replace the label text or
        // hide it.
        SetVictoryChestInfo();

        MatchObjectDefinition kalaDef = null;
        // The daily-quest badge wins. The star-goal badge is only checked when the quest does not
        // ask for this item, and only for rarities below Rare.
        if (Game.Instance.DailyQuestManager.HasQuest())
            kalaDef = Game.Instance.DailyQuestManager.GetRequestedItemDefinition();
        if (kalaDef != null && kalaDef.Equals(m_drawnObjectDef))
            m_kalaNeeds.SetActive(true);
        else if(m_drawnObjectDef.Rarity.Rareness < RarityID.Rare)
        {
            LevelData data = LevelDataManager.LevelData["Level_Home"];
            if(data.ActiveStarGoals != null)
            {
                foreach (Goal goal in data.ActiveStarGoals)
                {
                    // Matches active home-level star goals by prefab name, ignoring goals of type
                    // Create.
                    if (goal.PrefabName != null && goal.PrefabName.Equals(m_drawnObjectDef.PrefabName) && goal.GoalType != GoalTypeID.Create)
                        m_goalNeeds.gameObject.SetActive(true);
                }
            }
        }

        if (m_free)
            m_labelFree.gameObject.SetActive(true);
        else
            m_labelFree.gameObject.SetActive(false);


        // The dragon's first name is shown only for a single monster instance that has a non-empty
        // first name.
        if (obj != null && obj.IsAMonster && obj.AsMonster.FirstName != string.Empty && m_count == 1)
        {
            m_dragonNameLabel.gameObject.SetActive(true);
            m_dragonNameLabel.text = obj.AsMonster.FirstName;
        }
        else
        {
            m_dragonNameLabel.gameObject.SetActive(false);
        }

        // Runs last so it sees any TakeHomeCost written by SetVictoryChestInfo.
        UpdateAffordability();
    }

    private void SetVictoryChestInfo()
    {
        m_labelVictoryChestCollected.gameObject.SetActive(false);
        // A TimedUnlockSeconds of -1 marks an ordinary item; any other value makes this entry a
        // victory chest.
        if (m_drawnObjectDef.TimedUnlockSeconds != -1)
        {
            m_isVictoryChest = true;
            Globals.RemoveAllParticleSystemsFrom(m_drawnMainIcon.gameObject);
            GetComponent<UIButton>().defaultColor = Color.white;
            if (VictoryChestManager.IsThereFreeSpace())
            {
                // Clears the click handlers so that tapping an auto-collected chest cannot select
                // it or charge for it.
                m_button.onClick.Clear();                
                AutoCollectVictoryChest();
            }
            m_rarityLabel.gameObject.SetActive(false);
            m_victoryChestTimedUnlock.gameObject.SetActive(true);
            m_victoryChestTimedUnlock.text = VictoryChestManager.FormatHours(TimeSpan.FromSeconds(m_drawnObjectDef.TimedUnlockSeconds));
            // 43200 seconds is 12 hours; chests at or above that show the lucky marker.
            if (m_drawnObjectDef.TimedUnlockSeconds >= 43200)
                m_lucky.SetActive(true);
            if(!VictoryChestManager.IsThereFreeSpace())
            {
                if(m_drawnObjectDef.OnTapGemCost != 0)
                {
                    m_labelCost.text = string.Format("{0:n0}", m_drawnObjectDef.OnTapGemCost);
                    // Writes the gem cost into the definition's TakeHomeCost so that selecting,
                    // deselecting and the affordability check all use that price.
                    m_drawnObjectDef.TakeHomeCost = m_drawnObjectDef.OnTapGemCost;
                }
            }
            else
            {
                m_labelCost.gameObject.SetActive(false);
            }
        }
    }

    private void SetRarityLabel(Rarity rarity)
    {
        if (rarity.Rareness == RarityID.None)
        {
            m_rarityLabel.gameObject.SetActive(false);
            return;
        }

        // Remove any currently-running focus pulse.
        if (rarity.Rareness == RarityID.Common || rarity.Rareness == RarityID.Uncommon)
        {
            var existingTween = m_rarityLabel.gameObject.GetComponent<Component_GameObjBaseAnimTween>();
            if (existingTween)
                Destroy(existingTween);
        }

        // Appends exclamation marks after the rarity name, counted as the rarity's enum value
        // minus two.
        m_rarityLabel.text = rarity.Name + Globals.GetRepeatedCharacterString('!', (int)rarity.Rareness - 2);
        m_rarityLabel.color = rarity.TextColor;
        m_rarityLabel.effectColor = rarity.TextShadowColor;
    }

    public void UpdateAffordability()
    {
        // Outside child mode, premium entries are never disabled here; an unaffordable tap instead
        // reaches the not-enough-premium prompt.
        if (m_currencyType == CurrencyID.Premium && !Game.ChildModeOn) return;

        if (m_free || Currencies.CanAfford(m_currencyType, m_drawnObjectDef.TakeHomeCost))
        {
            // Can afford
            if (m_button.isEnabled == false)
            {
                // The button and colour only change when the state flips, so repeated calls do
                // nothing while affordability stays the same.
                m_button.isEnabled = true;
                m_labelCost.color = Currencies.Color_CurrencyText;
            }
        }
        else
        {
            // Can't afford
            if (m_button.isEnabled)
            {
                m_button.isEnabled = false;
                m_labelCost.color = Currencies.Color_CurrencyTextUnaffordable;
            }
        }
    }

    #endregion
}
