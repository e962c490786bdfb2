/*
 * Reward spinner shown after a competition level, with a standard wheel built from the level score
 * and a premium wheel. Each spin charges premium currency at a price that rises with the number of
 * spins on that wheel. Landing on slot 0 of the standard wheel slides the premium wheel into view
 * and switches spinning to it. Collect saves the landed reward and opens a "you won" modal. When
 * that modal exits, it opens the set-name modal if the first score-puzzle level has never been
 * played, and otherwise completes the level. _isLocked blocks input while tweens run and after a
 * collect.
 */
using System.Collections;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Component_NGUI_ModalStickyRewards : MonoBehaviour
{
    public Transform LeftButtonPosition;
    public Transform SpinButton;
    public Transform CollectButton;
    public Transform StandardWheel;
    public Transform PremiumWheel;
    public UILabel ButtonDescription;
    public UILabel Title;
    public Component_NGUI_StickyRewards_Item RewardItemPrefab;
    public Component_NGUI_StickyRewards_Item RewardItemPrefabPremium;
    public Transform StandardSpinnerContainer;
    public Transform PremiumSpinnerContainer;
    public GameObject PreviewWindow;
    public GameObject PreviewButton;
    public Transform RightTransform;
    public Transform CenterTransform;
    public Transform LeftTransform;
    public UILabel SpinnerCTA;

    /// <summary>
    /// Distance, in local units, from a wheel's centre to each reward disc.
    /// </summary>
    private const float radius = 380f;
    /// <summary>
    /// Index of the slot the last spin landed on; -1 means nothing has landed since Init or since
    /// switching wheels, which disables Collect.
    /// </summary>
    private int _result = -1;
    /// <summary>
    /// Slot 0 of the standard array stays null, because InitWheel creates no disc there; code that
    /// touches standard discs checks for an index above 0.
    /// </summary>
    private Component_NGUI_StickyRewards_Item[] rewardDiscsStandard;
    private Component_NGUI_StickyRewards_Item[] rewardDiscsPremium;
    private string[] standardRewards;
    private string[] premiumRewards;
    private bool _isLocked;
    private bool _isPremiumWheel;
    /// <summary>
    /// Spin counts per wheel, used to index the cost tables; the second one is used once
    /// _isPremiumWheel is set.
    /// </summary>
    private int _numSpinsWheel1;
    private int _numSpinsWheel2;
    private int purchaseCost;
    private bool _isPreviewWindowActive;
    /// <summary>
    /// Once set, this stays true through a standard spin, which is forced onto slot 0, and is
    /// cleared only by the premium spin that is forced onto RIGGED_VICTORY_SLOT.
    /// </summary>
    private bool _isSpinRigged;
    public Component_NGUI_UITransition m_transitioner;

    public void Show()
    {
        m_transitioner.Show();
        // The standard rewards depend on the current level's points, so a level must be loaded
        // when this runs.
        Init(Game.Instance.CurrentLevel.Points);
        PreviewWindow.SetActive(false);
    }

    public void Hide()
    {
        m_transitioner.Hide();
    }


    /// <summary>
    /// Builds both wheels, with standard rewards from the score and premium rewards from the event
    /// data only. It refreshes the price label and hides Collect until a spin lands.
    /// </summary>
    public void Init(int score)
    {
        SetPurchaseCost();
        var eventDefinition = Singleton<GGEventManager>.Instance.GetCompetitionDefinition();
        standardRewards = GGCompetitionDefinitionUtils.GenerateStandardSpinnerItems(eventDefinition.GetEventData(), score);
        premiumRewards = GGCompetitionDefinitionUtils.GeneratePremiumSpinnerItems(eventDefinition.GetEventData());
        // Generate items
        rewardDiscsStandard = new Component_NGUI_StickyRewards_Item[GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS];
        rewardDiscsPremium = new Component_NGUI_StickyRewards_Item[GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS];
             
        InitWheel(StandardWheel, rewardDiscsStandard, standardRewards, false);
        InitWheel(PremiumWheel, rewardDiscsPremium, premiumRewards, true);

        // Disc rotations are set by the coroutine at the end of this frame rather than right here.
        StartCoroutine(RotateAfterDelay());
        
        SpinnerCTA.text = I2.Loc.ScriptLocalization.Script.Competition_Spin;
        Title.text = I2.Loc.ScriptLocalization.Script.Get_Your_Reward;
        // Reset buttons;
        CollectButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Places one disc per slot on a circle around the wheel. Slot i sits at (i + 0.5) × 360/N
    /// degrees, so if NUMBER_OF_SPINNER_ITEMS were 8, slot 2 would sit at 112.5°. Slot 0 of the
    /// standard wheel is left empty.
    /// </summary>
    private void InitWheel(Transform wheelTransform, Component_NGUI_StickyRewards_Item[] discs, string[] rewards, bool isPremium)
    {
        float degreesPerItem = 360f / GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS;
        for (int i = 0; i < GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS; i++)
        {
            if (i == 0 && !isPremium) continue;
            var degreesOfItem = (i + 0.5f) * degreesPerItem;
            var prefab = isPremium? RewardItemPrefabPremium : RewardItemPrefab;
            var instance = Object.Instantiate(prefab, wheelTransform);
            // Vector3.up is rotated about the Z axis by the slot angle and then scaled by radius,
            // giving the disc's local position.
            instance.transform.localPosition = radius * (Quaternion.AngleAxis(degreesOfItem, Vector3.forward) * Vector3.up);
            instance.SetRewardIcon(rewards[i]);
            instance.SetHighlight(false);

            discs[i] = instance;
        }
    }

    private IEnumerator RotateAfterDelay()
    {

        yield return new WaitForEndOfFrame();
        float degreesPerItem = 360f / GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS;
        for (int i = 0; i < GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS; i++)
        {
            var degreesOfItem = (i + 0.5f) * degreesPerItem;
            // Each disc is tilted by its own slot angle so its icon lines up with its spoke;
            // standard slot 0 is skipped because it holds no disc.
            if(i != 0) rewardDiscsStandard[i].transform.rotation = Quaternion.Euler(0,0, degreesOfItem);
            rewardDiscsPremium[i].transform.rotation = Quaternion.Euler(0, 0, degreesOfItem);
        }
    }

    /// <summary>
    /// Looks up the next spin's price for the active wheel, clamping the spin count to the last
    /// table entry. For example, with a 3-entry table, the fifth spin still uses index 2. A price
    /// of 0 shows the free label instead of a number.
    /// </summary>
    private void SetPurchaseCost()
    {
        if (_isPremiumWheel)
            purchaseCost = MDConsts.CHALLENGE_SPINNER_2_COSTS[Mathf.Min(_numSpinsWheel2,
                MDConsts.CHALLENGE_SPINNER_2_COSTS.Length - 1)];
        else 
            purchaseCost = MDConsts.CHALLENGE_SPINNER_1_COSTS[Mathf.Min(_numSpinsWheel1,
                MDConsts.CHALLENGE_SPINNER_1_COSTS.Length - 1)];

        if (purchaseCost == 0)
            ButtonDescription.text = I2.Loc.ScriptLocalization.Script.Event_Gacha_Free_Label;
        else ButtonDescription.text = purchaseCost.ToString();
    }

    /// <summary>
    /// Steps run in this order: check and charge the price, log it, decide whether the spin is
    /// rigged, record the spin, increment the count and refresh the price label. After that the
    /// buttons are hidden, the old highlight is cleared, a slot is chosen and the wheel is tweened
    /// to it.
    /// </summary>
    private void SpinWheel()
    {
        if (!Currencies.CanAfford(CurrencyID.Premium, purchaseCost))
        {
            Currencies.ShowNotEnoughPremiumCurrency(false);
            return;
        }
        Currencies.Charge(CurrencyID.Premium, purchaseCost);

        var enumEconSpendType = _isPremiumWheel ? EnumEconSpendType.BONUS_SPINNER_2 : EnumEconSpendType.BONUS_SPINNER_1;
        GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, enumEconSpendType, Singleton<GGEventManager>.Instance.GetCompetitionDefinition().levelId, null, -1, purchaseCost);

        if(!_isSpinRigged)_isSpinRigged = Singleton<GGEventManager>.Instance.IsNextSpinRigged();
        Singleton<GGEventManager>.Instance.RecordSpin();
        if (_isPremiumWheel) _numSpinsWheel2++;
        else _numSpinsWheel1++;
        // Because the count is incremented first, the label now shows the price of the following
        // spin.
        SetPurchaseCost();

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PressSpinButton);
        CollectButton.gameObject.SetActive(false);
        SpinButton.gameObject.SetActive(false);
        SpinnerCTA.gameObject.SetActive(false);
        if (_result >= 0)
        {
            // No highlight is cleared for standard slot 0, since that slot has no disc.
            if (_isPremiumWheel) rewardDiscsPremium[_result].SetHighlight(false);
            else if (_result > 0)  rewardDiscsStandard[_result].SetHighlight(false);
        }

        var degreesPerItem = 360f / GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS;
        
        if (_isSpinRigged)
        {
            if (_isPremiumWheel)
            {
                _result = MDConsts.RIGGED_VICTORY_SLOT;
                _isSpinRigged = false;
            }
            else _result = 0;
        }
        else _result = Random.Range(0, GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS);

        // The slot angle plus this final wheel angle comes to a whole number of turns, which
        // leaves the chosen slot at the wheel's local up. The extra -1080 adds three full turns.
        // For example, with N = 8 and result 2, the slot is at 112.5°, the wheel ends at -832.5°,
        // and the sum is -720°.
        float finalAngle = ((GGCompetitionDefinition.NUMBER_OF_SPINNER_ITEMS - 1 - _result) + 0.5f) * degreesPerItem - 1080f;
        float initialAngle = (_isPremiumWheel ? PremiumWheel : StandardWheel).transform.rotation.eulerAngles.z % 360f;
        _isLocked = true;

        // Time to start spinning. Point of no return
        var wheel = !_isPremiumWheel ? StandardWheel : PremiumWheel;
        float previousRotation = 0f;
        int previousItemPassed = 0;
        int previousNotchPassed = 0;
        float currentRotation = 0f;
        int currentItemPassed = 0;
        int currentNotchPassed = 0;

        // The tween runs from 0 to 1 over 4 seconds with ease-out, and the wheel angle is
        // interpolated unclamped from the start angle to the final angle.
        LeanTween.value(gameObject, 0, 1, 4)
            .setOnUpdate(value =>
            {
                
                previousRotation = (360 - wheel.transform.rotation.eulerAngles.z);
                // Rotation is bucketed into whole slots; a tick sound plays whenever the bucket
                // changes between the angle before and after this frame's update.
                previousItemPassed = (int)(previousRotation / degreesPerItem);
                previousNotchPassed = (int) (previousRotation + degreesPerItem / 2 / degreesPerItem);

                wheel.transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpUnclamped(initialAngle, finalAngle, value));

                currentRotation = (360 - wheel.transform.rotation.eulerAngles.z);
                currentItemPassed = (int)(currentRotation / degreesPerItem);
                currentNotchPassed = (int)(currentRotation + degreesPerItem / 2 / degreesPerItem);
                if (currentItemPassed != previousItemPassed)
                {
                    PassedItemOnWheel();
                }
                if (currentNotchPassed != previousNotchPassed)
                {
                    PassedNotchOnWheel();
                }
            })
            .setOnComplete(() =>
            {
                CollectButton.gameObject.SetActive(true);
                SpinButton.gameObject.SetActive(true);
                SpinnerCTA.gameObject.SetActive(true);
                SpinnerCTA.text = I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Unlucky;
                // The lock is released before SetAsPremium, which takes it again for the slide
                // animation.
                _isLocked = false;
                // Flash
                if (_isPremiumWheel)
                {
                    rewardDiscsPremium[_result].SetHighlight(true);
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelPremiumStopped);
                }
                else if (_result > 0)
                {
                    rewardDiscsStandard[_result].SetHighlight(true);
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelStop);
                }
                else
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelGotPremiumWheel);

                Debug.Log("You've selected item number: " + _result);
                
                // On the standard wheel, slot 0 gives no item; it switches the player to the
                // premium wheel.
                if (_result == 0 && !_isPremiumWheel) SetAsPremium();
            })
            .setEase(LeanTweenType.easeOutQuad);
    }

    private void PassedItemOnWheel()
    {
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelTick);
        
    }

    private void PassedNotchOnWheel()
    {
        
    }

    /// <summary>
    /// Moves to the premium wheel. It resets _result so Collect stays disabled until a premium spin
    /// lands, and switches the price to the second cost table. It also slides the standard wheel
    /// left and the premium wheel to the centre, holding the lock for the 0.3 s delay plus the 0.4
    /// s slide.
    /// </summary>
    private void SetAsPremium()
    {
        CollectButton.gameObject.SetActive(false);
        SpinnerCTA.text = I2.Loc.ScriptLocalization.Script.Competition_Spin;
        Title.text = I2.Loc.ScriptLocalization.Script.Premium_Spinner;
        _isPremiumWheel = true;
        _isLocked = true;
        PreviewButton.SetActive(false);
        SetPurchaseCost();
        _result = -1;
        // Wheel slide animation
        LeanTween.value(gameObject, 0, 1, 0.4f)
            .setOnUpdate(value =>
            {
                StandardSpinnerContainer.transform.position = Vector3.Lerp(CenterTransform.position, LeftTransform.position, value);
                PremiumSpinnerContainer.transform.position = Vector3.Lerp(RightTransform.position, CenterTransform.position, value);
            })
            .setOnComplete(() => _isLocked = false)
            .setDelay(0.3f)
            .setEase(LeanTweenType.easeInOutQuad);
    }

    public void OnSpinPressed()
    {
        if (_isLocked) return;

        SpinWheel();
    }

    public void OnCollectedPressed()
    {
        // The lock set here is not released in this class, so after one collect, further spins,
        // collects and preview toggles are ignored.
        if (_result < 0 || _isLocked) return;
        _isLocked = true;

        string reward;
        if (_isPremiumWheel)
        {
            reward = premiumRewards[_result];
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelCollectPremiumReward);
        }
        else
        {
            reward = standardRewards[_result];
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WheelCollectNormalReward);
        }
        
        AwardReward(reward);
    }

    public void OnPreviewPressed()
    {
        TogglePreviewWindow();
    }

    /// <summary>
    /// Shows or hides the premium preview, moving the premium wheel to the centre while it is shown
    /// and back to the right when it is hidden.
    /// </summary>
    private void TogglePreviewWindow()
    {
        if (_isLocked) return;

        _isPreviewWindowActive = !_isPreviewWindowActive;
        PreviewWindow.SetActive(_isPreviewWindowActive);

        if(_isPreviewWindowActive) PremiumSpinnerContainer.position = CenterTransform.position;
        else PremiumSpinnerContainer.position = RightTransform.position;
    }



    private void OnPopupExit()
    {
        string scoreEventLevelIdV1 = "Level_Event_ScorePuzzle_1";
        // first time playing 
        if (LevelDataManager.LevelData[scoreEventLevelIdV1].TimesPlayed == 0)
        {
            Singleton<InLevel_UIEventHandler>.Instance.ShowCompetitionSetNameModal();
        }
        else
        {
            Singleton<GGScorePuzzleLevelController>.Instance.CompleteLevel();
        }
    }
    

    /// <summary>
    /// Saves the reward, looks up its definition and sends the reward analytics tagged "premium" or
    /// "standard". It then hides both wheels and opens a one-button modal that reports one unit of
    /// the item and calls OnPopupExit when it closes.
    /// </summary>
    private void AwardReward(string rewardId)
    {
        SaveLoad.AddItemToSavedBringHomeRewards(rewardId);

        var rewardDefinition = MatchObjectDefinition.Definitions[rewardId];
        var spinnerString = _isPremiumWheel ? "premium" : "standard";
        BrataRen.MergeDragons.GGAnalyticsHelper.SendEventRewardEvent(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventName(), spinnerString, rewardDefinition);

        PremiumSpinnerContainer.gameObject.SetActive(false);
        StandardSpinnerContainer.gameObject.SetActive(false);

        GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.YouWon, string.Format(I2.Loc.ScriptLocalization.Script.Event_Reward_Description, 1, rewardDefinition.Name), I2.Loc.ScriptLocalization.Script.Button_Okay, true, rewardId, true, OnPopupExit);
    }
}
