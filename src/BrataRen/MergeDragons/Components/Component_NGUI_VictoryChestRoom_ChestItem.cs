/*
 * Renders one slot of the victory chest room and reacts to taps on it. SetChest, called by the
 * room for each index, picks one of five layouts from the chest's state and from whether
 * VictoryChestManager allows a new unlock to start, then draws the icon and name. A tap either
 * starts a timed unlock, opens the shared purchase confirmation screen, or collects a ready chest.
 * Update advances the countdown and tells the manager once the timer has run out.
 */
namespace BrataRen.MergeDragons.Components
{
    using global::BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
    using I2.Loc;
    using UnityEngine;

    public class Component_NGUI_VictoryChestRoom_ChestItem : MonoBehaviour
    {
        public UILabel labelName;
        public UILabel labelEmpty;
        public UILabel labelProgressBar;
        public UILabel labelOtherUnlockInProgress;
        public UILabel labelFindChestsInLevelsToUnlock;
        public UILabel labelOpenNow;
        public UILabel labelGemCost;

        public UIButton buttonBuy;
        public UIButton buttonCantUnlock;
        public UIButton buttonCollect;
        public UIButton buttonStartUnlocking;


        public UISprite progressBarFrame;
        public UISprite progressBarBGDark;
        public UISprite progressBarBGLight;
        public UISprite progressBarUnlocking;
        public UISprite progressBarReady;
        public UISprite gem;


        public Component_NGUI_DrawnObjectIcon drawnObjectIcon;
        public Component_NGUI_UITransition transitionerForPurchaseConfirmation;
        public Component_NGUI_UITransition transitionerForChestRoom;
        /// <summary>
        /// Shared confirmation screen; ShowPurchaseConfirmation hands it this slot's index.
        /// </summary>
        public Component_NGUI_ModalVictoryChest_PurchaseConfirmationItem confirmationScreen;

        /// <summary>
        /// Set by the room's RefreshChests; it indexes VictoryChestManager.chestsInventory.
        /// </summary>
        public int chestIndex;
        public UISlider slider;

        public void OnEnable()
        {
            // Only the collect button's caption is set here; the rest of the slot waits for
            // SetChest.
            buttonCollect.GetComponentInChildren<UILabel>(true).text = I2.Loc.ScriptLocalization.Script.Chest_Room_Collect;
        }
        /// <summary>
        /// Locked chest that cannot start unlocking now: dark bar with the unlock time,
        /// labelOtherUnlockInProgress shown, and the cant-unlock button in place of buy or start.
        /// </summary>
        void SetCantUnlockState()
        {
            progressBarFrame.gameObject.SetActive(true);
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(true);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(true);
            buttonStartUnlocking.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unlocking chest: light background with the filling bar, plus the gem price and buy
        /// button to open it now.
        /// </summary>
        void SetUnlockingBuyToOpenNowState()
        {
            progressBarFrame.gameObject.SetActive(true);
            gem.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(true);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(true);
            progressBarUnlocking.gameObject.SetActive(true);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(true);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Ready chest: full ready bar with the localized ready text and only the collect button.
        /// </summary>
        void SetReadyState()
        {
            progressBarFrame.gameObject.SetActive(true);
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(true);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(true);
            drawnObjectIcon.gameObject.SetActive(true);
            labelProgressBar.text = I2.Loc.ScriptLocalization.Script.Victory_Chest_Misc_5;
        }

        /// <summary>
        /// Empty slot: every chest widget is hidden, leaving labelEmpty and
        /// labelFindChestsInLevelsToUnlock. ChestPressed also calls it right after a collection.
        /// </summary>
        public void SetEmptyState()
        {
            progressBarFrame.gameObject.SetActive(false);
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(false);
            labelEmpty.gameObject.SetActive(true);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Locked chest that may start unlocking: dark bar with the unlock time and the start
        /// button.
        /// </summary>
        void SetStartUnlockState()
        {
            progressBarFrame.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelEmpty.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            labelOpenNow.gameObject.SetActive(false);
            labelFindChestsInLevelsToUnlock.gameObject.SetActive(false);
            progressBarBGDark.gameObject.SetActive(true);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelProgressBar.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(false);
            buttonCantUnlock.gameObject.SetActive(false);
            buttonStartUnlocking.gameObject.SetActive(true);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        public void SetChest()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];

            switch (chest.GetState())
            {
                case VictoryChestState.Empty:
                    // Empty slots return early, so no definition lookup, icon or name is done for
                    // them.
                    SetEmptyState();
                    return;

                case VictoryChestState.Locked:
                    // The choice between Start and cant-unlock depends on the manager-wide
                    // CanStartUnlocking, so all locked slots show the same choice after a refresh.
                    if (VictoryChestManager.CanStartUnlocking())
                        SetStartUnlockState();
                    else
                        SetCantUnlockState();
                    // Locked chests show the full unlock duration from the definition.
                    labelProgressBar.text = VictoryChestManager.FormatTimeSpanWithUnits(chest.TimeToUnlockFromDefinition());
                    break;

                case VictoryChestState.Unlocking:
                    // The bar text for an unlocking chest is left to Update, which fills in the
                    // remaining time each frame.
                    SetUnlockingBuyToOpenNowState();
                    labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[chest.m_chestPrefabName].OnTapGemCost);
                    break;

                case VictoryChestState.Ready:
                    SetReadyState();
                    break;
            }

            MatchObjectDefinition mod = MatchObjectDefinition.Definitions[chest.m_chestPrefabName];

            drawnObjectIcon.m_scale = 1.5f;
            DrawnObject iconObject = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(chest.m_chestPrefabName),
                drawnObjectIcon,
                anchorToBottomOfBounds: false, removeParticleSystems: true, renderQueueModifier: RenderQueueModifierID.FRONT);
            Tween.PunchScale(iconObject, "Punch Chest", 1.5f, 0.25f);

            labelName.text = mod.Name;
        }

        public void ChestPressed()
        {

            var chest = VictoryChestManager.chestsInventory[chestIndex];

            Debug.Log("[BRATAREN] Victory Chest Button Pressed - State " + chest.GetState());

            switch (chest.GetState())
            {
                case VictoryChestState.Locked:
                    // If the manager allows it, a locked chest starts its timer and the slot
                    // switches at once to the unlocking layout with the remaining time and gem
                    // price. Otherwise the tap opens the gem purchase instead.
                    if (VictoryChestManager.CanStartUnlocking())
                    {
                        VictoryChestManager.StartUnlocking(chestIndex);
                        SetUnlockingBuyToOpenNowState();
                        labelProgressBar.text = chest.GetFormattedTimeRemaining();
                        labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[chest.m_chestPrefabName].OnTapGemCost);

                        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_TapUnlock);
                    }
                    else
                    {
                        ShowPurchaseConfirmation();
                    }
                    break;

                case VictoryChestState.Unlocking:
                    // Tapping an unlocking chest always offers the gem purchase to open it now.
                    ShowPurchaseConfirmation();
                    break;

                case VictoryChestState.Ready:
                    {
                        // Delivers the chest as a new save with the on-tap cost flagged paid. It
                        // is queued as a bring-home reward outside a home area, or spawned and
                        // dropped into the home area otherwise.
                        MatchObjectDefinition mod = MatchObjectDefinition.Definitions[chest.m_chestPrefabName];
                        var chestSave = DrawnObject.Create_SaveData(mod);
                        chestSave.m_onTapCostPaid = true;
                        if (!Game.InAHomeArea)
                            SaveLoad.AddItemToSavedBringHomeRewards(chestSave);
                        else
                        {
                            DrawnObject rewardChest = DrawnObject.LoadFromSave_Entity(chestSave, droppedFromInstanceLoot: false);
                            rewardChest.SetDrawnPosition(GuiManager.GetScreenCenterInWorldSpace());
                            Globals.JumpDropToFreeMetaCell_OrShoveIntoOrb(rewardChest,
                                wasObjectCreatedThisFrame: true,
                                particlesPrefab: PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"),
                                parentParticles: true, shakeCameraVerticalImpact: true);

                            // The chest room is closed only when the chest is spawned in the home
                            // area; outside one the room stays open.
                            Component_NGUI_ModalVictoryChestRoom.CloseWindow();
                        }

                        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_TapCollect);

                        // Called with only the index, whereas the paid path on the confirmation
                        // screen also passes whether the chest was ready.
                        VictoryChestManager.CollectChest(chestIndex);

                        // The slot is shown as empty at once, without waiting for a refresh.
                        SetEmptyState();
                        break;
                    }
            }
            Debug.Log("[BRATAREN] Victory Chest Button Pressed - State After: " + chest.GetState());

        }

        void Update()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];

            // Only unlocking chests are updated; locked, ready and empty slots just do the lookup
            // each frame.
            if (chest.IsUnlocking())
            {
                if (!chest.IsReady())
                {
                    labelProgressBar.text = chest.GetFormattedTimeRemaining();
                    // The 0.01 offset keeps the bar from being fully empty; e.g. 0.40 elapsed
                    // shows 0.41.
                    slider.value = 0.01f + (float)chest.GetElapsedTimeFraction();
                }
                else
                {
                    // Once the chest reports ready, the slot switches to the ready layout and
                    // VictoryChestManager.ChestIsNowReady is called from here.
                    SetReadyState();

                    VictoryChestManager.ChestIsNowReady();
                }
            }
        }

        /// <summary>
        /// The index is written before the room is hidden and the confirmation shown, because the
        /// confirmation item's OnEnable and Update read chestsInventory[chestIndex].
        /// </summary>
        void ShowPurchaseConfirmation()
        {
            confirmationScreen.chestIndex = chestIndex;
            transitionerForChestRoom.Hide();
            transitionerForPurchaseConfirmation.Show();
        }
    }
}
