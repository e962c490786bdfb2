/*
 * One entry in the discoveries list, shown locked or unlocked according to the definition's
 * discovery state. SetInfo must run before Start, because Init reads the stored definition to draw
 * the icon, choose the level label and pick the locked or discovered view. An entry in the
 * just-discovered-and-unlockable state shows a tap prompt, rays and a pulsing bauble. Tapping it
 * reveals the item, marks both the entry and the definition discovered, and removes the definition
 * from the new-discoveries list; only then does it spawn a gem bonus on the board.
 */
using UnityEngine;

public class ScrollItem_ItemDiscovered : MonoBehaviour
{
    public GameObject m_lockedStateContainer;
    public GameObject m_unlockedStateContainer;
    public UIWidget m_drawnObjectOrderGuide_Shadow;
    public UIWidget m_drawnObjectOrderGuide_Main;


    public UIWidget m_particleBurstLocatorWidget;

    public Component_NGUI_DrawnObjectIcon m_drawnIcon_main;
    public UILabel m_labelName;
    public UILabel m_itemDesc;
    public UILabel m_labelLevel;
    public UILabel m_labelRarity;

    public UILabel m_questionMarks;
    public GameObject m_tapToUnlock;
    public GameObject m_arrow;
    public GameObject m_rays;
    public GameObject m_baubelIcon;
    public Component_GameObjBaseAnimTween m_baubelPulser;

    MatchObjectDefinition m_def;
    bool m_isLastInChain;

    public DiscoveryItemStateID m_discoveryState;

    /// <summary>
    /// Gem counts for each size, indexed by reward level 0 to 10, with ChainPosition clamped to 10;
    /// the three arrays line up by index.
    /// </summary>
    int[] k_gem1PerRewardLevel = new int[]{0, 1, 2, 3, 0, 4, 1, 3, 2, 5, 3};
    int[] k_gem2PerRewardLevel = new int[]{0, 0, 0, 0, 1, 0, 1, 1, 2, 1, 2};
    int[] k_gem3PerRewardLevel = new int[]{0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2};

    void Start()
    {
        Init();
        Debug.Log("11");
    }

	public void SetInfo(MatchObjectDefinition def, bool isLastInChain)
    {
        m_discoveryState = def.m_discoveryState;

        m_def = def;
        m_isLastInChain = isLastInChain;
    }

    void Init()
    {
        m_arrow.SetActive(m_isLastInChain == false);

        DrawnObject.CreateIcon_ForNGUI(m_def.Prefab, m_drawnIcon_main, false);

		// Eggs read as an egg. Items without a visible level show the hero-item text only past
		// chain position 4 and otherwise hide the label. All other items show the level word plus
		// the number.
		if(m_def.IsEgg)
		{
			m_labelLevel.enabled = true;
			m_labelLevel.text = I2.Loc.ScriptLocalization.Script.Egg;
		}
		else if(m_def.HasVisibleLevel == false)
        {
            if(m_def.ChainPosition > 4)
            {
                m_labelLevel.enabled = true;

                m_labelLevel.text = I2.Loc.ScriptLocalization.Script.HeroItem;
            }
            else
                m_labelLevel.enabled = false;
        }
        else
        {
            m_labelLevel.enabled = true;
            m_labelLevel.text = I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_def.VisibleLevel.ToString();
        }

        if(m_discoveryState == DiscoveryItemStateID.Discovered)
        {
            ShowAsDiscovered(false);
        }
        else
        {
            // Only the unlockable state swaps the question marks for the discovery text and turns
            // on the prompt, rays and pulse.
            if(m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable)
                m_questionMarks.text = I2.Loc.ScriptLocalization.Script.Discovery_YouDiscovered;

            m_tapToUnlock.SetActive(m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable);
            m_rays.SetActive(m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable);
            m_baubelPulser.enabled = (m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable);

            m_unlockedStateContainer.SetActive(false);
            m_lockedStateContainer.SetActive(true);
            m_labelRarity.gameObject.SetActive(false);
            m_drawnIcon_main.gameObject.SetActive(false);
            m_baubelIcon.gameObject.SetActive(true);
        }
    }

    void ShowAsDiscovered(bool withRays)
    {
        m_drawnIcon_main.gameObject.SetActive(true);
        m_tapToUnlock.SetActive(false);
        m_rays.SetActive(withRays);
        m_unlockedStateContainer.SetActive(true);
        m_lockedStateContainer.SetActive(false);
        m_labelRarity.gameObject.SetActive(true);

        m_labelName.text = m_def.Name;
        m_def.Rarity.FormatRarityLabel(m_labelRarity, "(" + m_def.Rarity.Name + ")" );

        string desc = m_def.DescriptionShort_Base;

        if(m_def.IsAMonsterDef)
        {
            // For dragons the short description is replaced rather than extended: it shows power
            // and, while new dragon sleeping is off, camp actions.
            desc = I2.Loc.ScriptLocalization.Script.DragonPower + ": [FFF858]" + m_def.AsMonsterDef.DragonPower + "[-]\n";

            if(BrataRen.MergeDragons.MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE == false)
            {
                desc += I2.Loc.ScriptLocalization.Script.CampActionsLabel + ": [EDAEFF]" + m_def.AsMonsterDef.WorkCapacity + "[-]";
            }
        }

        // The whole text is wrapped in one more NGUI colour tag, closed by [-].
        m_itemDesc.text = "[2B2B2B]" + desc + "[-]";

        Tween.PunchScale(m_drawnIcon_main.DrawnObj, "ObjectDiscover");
    }

    public void Event_Clicked()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("Discover", "Item");
        // Analytics is sent on every tap, but only an unlockable entry reacts; after unlocking its
        // state is Discovered, so later taps do nothing.
        if(m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable)
            TriggerUnlock();
    }

    void TriggerUnlock()
    {
        TryPlayAudioCueForDiscovery();

        m_drawnIcon_main.gameObject.SetActive(true);

        ShowAsDiscovered(true);

        // Make the last frame have particles, shown above the icon.
        Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_particleBurstLocatorWidget, m_rays);

        // Also set on the definition, so entries built from it later start as discovered.
        m_discoveryState = DiscoveryItemStateID.Discovered;
        m_def.m_discoveryState = DiscoveryItemStateID.Discovered;

        // The bonus and HUD refresh happen only when the definition was still listed as new;
        // otherwise an error is shown and no gems are given.
        if(Menu_ItemsDiscovered.NewDiscoveryList.Contains(m_def))
        {
            Menu_ItemsDiscovered.NewDiscoveryList.Remove(m_def);
            Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
            TryCreateDiscoveryBonus();
        }
        else
        {
            GuiManager.ErrorMessage("The New Discovery List doesn't have just-unlocked item it. NO WAY!");
        }
    }

    void TryPlayAudioCueForDiscovery()
    {
        // The unlock sound always plays; the reveal sound is limited by a timer shared through
        // Level across all entries.
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Unlock);

        // The first call plays the reveal and then creates the timer; later calls play it only
        // when the timer is done, resetting it each time.
        if(Level.TimeUntilCanReplayDiscoverySound == null || Level.TimeUntilCanReplayDiscoverySound.Done)
        {
            if(m_drawnIcon_main.DrawnObj.IsAMonster)
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_DiscoverNewDragonReveal);
            else
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_DiscoverNewObjectReveal);

            if(Level.TimeUntilCanReplayDiscoverySound != null)
                Level.TimeUntilCanReplayDiscoverySound.Reset();
        }

        if(Level.TimeUntilCanReplayDiscoverySound == null)
            Level.TimeUntilCanReplayDiscoverySound = new Timer(0f, 5f);
    }

    void TryCreateDiscoveryBonus()
    {
        // Gems of the three sizes, as many as the item's level in its chain gives; levels past the
        // arrays give what the last level gives.
        int rewardLevel = Mathf.Min(m_def.ChainPosition, k_gem1PerRewardLevel.Length - 1);
        // For example, ChainPosition 9 gives 5, 1 and 1 gems, and ChainPosition 14 clamps to 10
        // and gives 3, 2 and 2.
        int[] gemsPerSize = { k_gem1PerRewardLevel[rewardLevel], k_gem2PerRewardLevel[rewardLevel], k_gem3PerRewardLevel[rewardLevel] };
        for(int size = 0; size < gemsPerSize.Length; size++)
            for(int i = 0; i < gemsPerSize[size]; i++)
                DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(PrefabDB.kPrefabNames_Gems[size]), PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), false);
    }
}
