/*
 * Shows a single victory chest on the purchase confirmation screen and handles its buy or collect
 * button. The owning chest item sets chestIndex. SetChest then reads that inventory slot, switches
 * the widgets to the locked, unlocking or ready layout, fills in the time and gem cost, and
 * redraws the chest icon. Paying gems charges premium currency and collects the chest at once.
 * Collecting either spawns the chest in the home area or saves it as a bring-home reward, then
 * closes both this screen and the chest room.
 */
using UnityEngine;
using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_ModalVictoryChest_PurchaseConfirmationItem : MonoBehaviour
    {
        public UILabel labelName;
        public UILabel labelReadyIn;
        public UILabel labelProgress;
        public UILabel labelOpenNow;
        public UILabel labelGemCost;
        public UILabel labelOtherUnlockInProgress;

        public UISprite gem;

        public UIButton buttonBuy;
        public UIButton buttonCollect;

        public UISprite progressBarBGDark;
        public UISprite progressBarBGLight;
        public UISprite progressBarUnlocking;
        public UISprite progressBarReady;

        public Component_NGUI_DrawnObjectIcon drawnObjectIcon;

        /// <summary>
        /// Index into VictoryChestManager.chestsInventory. Every method here reads that slot, so it
        /// must be valid before the component is enabled.
        /// </summary>
        public int chestIndex;
        public Component_NGUI_UITransition transitioner;
        public Component_NGUI_UITransition transitionerForChestRoom;
        public UISlider slider;

        public void OnEnable()
        {
            // Re-reads the slot on every enable, since the chest item assigns chestIndex before
            // showing this screen.
            SetChest();
            buttonCollect.GetComponentInChildren<UILabel>(true).text = I2.Loc.ScriptLocalization.Script.Chest_Room_Collect;
        }
        /// <summary>
        /// Locked layout: dark empty progress bar, gem price, buy button and
        /// labelOtherUnlockInProgress visible, with no ready-in label.
        /// </summary>
        void SetLockedState()
        {
            gem.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(true);
            labelProgress.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(true);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(false);
            labelReadyIn.gameObject.SetActive(false);
            labelOtherUnlockInProgress.gameObject.SetActive(true);
            buttonBuy.gameObject.SetActive(true);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Unlocking layout: light background with the filling bar and the ready-in label, with the
        /// buy button still offered.
        /// </summary>
        void SetUnlockingState()
        {
            gem.gameObject.SetActive(true);
            labelName.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(true);
            labelProgress.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(true);
            progressBarUnlocking.gameObject.SetActive(true);
            progressBarReady.gameObject.SetActive(false);
            labelReadyIn.gameObject.SetActive(true);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(true);
            buttonCollect.gameObject.SetActive(false);
            drawnObjectIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Ready layout: gem and buy button hidden, collect button shown, and both text labels set
        /// to the same localized ready text.
        /// </summary>
        void SetReadyState()
        {
            gem.gameObject.SetActive(false);
            labelName.gameObject.SetActive(true);
            labelOpenNow.gameObject.SetActive(false);
            labelProgress.gameObject.SetActive(true);
            progressBarBGDark.gameObject.SetActive(false);
            progressBarBGLight.gameObject.SetActive(false);
            progressBarUnlocking.gameObject.SetActive(false);
            progressBarReady.gameObject.SetActive(true);
            labelReadyIn.gameObject.SetActive(true);
            labelOtherUnlockInProgress.gameObject.SetActive(false);
            buttonBuy.gameObject.SetActive(false);
            buttonCollect.gameObject.SetActive(true);
            drawnObjectIcon.gameObject.SetActive(true);
            labelReadyIn.text = I2.Loc.ScriptLocalization.Script.Victory_Chest_Misc_5;
            labelProgress.text = I2.Loc.ScriptLocalization.Script.Victory_Chest_Misc_5;
        }

        public void SetChest()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];

            // States other than these three fall through without changing the layout, but the icon
            // and name below are drawn for every state.
            switch (chest.GetState())
            {
                case VictoryChestState.Locked:
                    SetLockedState();
                    // Locked chests show the full unlock duration from their definition, not a
                    // countdown.
                    labelProgress.text = VictoryChestManager.FormatTimeSpanWithUnits(chest.TimeToUnlockFromDefinition());
                    labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[chest.m_chestPrefabName].OnTapGemCost);
                    break;

                case VictoryChestState.Unlocking:
                    SetUnlockingState();
                    // This is only the initial remaining time; Update keeps it and the slider
                    // current each frame.
                    labelProgress.text = chest.GetFormattedTimeRemaining();
                    labelGemCost.text = string.Format("{0}", MatchObjectDefinition.Definitions[chest.m_chestPrefabName].OnTapGemCost);
                    break;

                case VictoryChestState.Ready:
                    SetReadyState();
                    break;
            }

            MatchObjectDefinition mod = MatchObjectDefinition.Definitions[chest.m_chestPrefabName];

            DrawnObject iconObject = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(chest.m_chestPrefabName),
                drawnObjectIcon,
                anchorToBottomOfBounds: false,
                removeParticleSystems: true,
                renderQueueModifier: RenderQueueModifierID.FRONT);
            // The icon is rebuilt from the chest prefab and given a punch-scale tween each time
            // the slot is set.
            Tween.PunchScale(iconObject, "Punch Chest", 1.5f, 0.25f);

            labelName.text = mod.Name;
        }

        public void ButtonPressed()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];

            Debug.Log("[BRATAREN] Victory Chest Purchase Confirmation Button Pressed - State " + chest.GetState());

            // Locked and unlocking chests both go to the gem purchase; only a ready chest is
            // collected without paying.
            switch (chest.GetState())
            {
                case VictoryChestState.Locked:
                    ConfirmPurchase();
                    break;

                case VictoryChestState.Unlocking:
                    ConfirmPurchase();
                    break;

                case VictoryChestState.Ready:
                    CollectChest();

                    transitioner.Hide();

                    break;
            }

            Debug.Log("[BRATAREN] Victory Chest Purchase Confirmation Button Pressed - State After " + chest.GetState());
        }

        public void CollectChest()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];
            MatchObjectDefinition mod = MatchObjectDefinition.Definitions[chest.m_chestPrefabName];
            // Builds save data for a new chest object from the slot's definition, with
            // m_onTapCostPaid set so its on-tap cost counts as paid.
            var chestSave = DrawnObject.Create_SaveData(mod);
            chestSave.m_onTapCostPaid = true;

            // Outside a home area the chest is queued as a bring-home reward. Inside one it is
            // spawned at the screen centre and dropped into a free cell or the orb, with impact
            // particles and a camera shake.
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
            }

            // The second argument is true when the chest was not yet ready, which is the case when
            // this runs from ConfirmPurchase for a locked or unlocking chest. It is false when a
            // ready chest is collected.
            VictoryChestManager.CollectChest(chestIndex, chest.GetState() != VictoryChestState.Ready);
            // Hide shows the chest room again and hides this screen. CloseWindow then hides the
            // room itself, and the level loot world button is shown if it was hidden.
            Hide();
            Component_NGUI_ModalVictoryChestRoom.CloseWindow();
            Component_NGUI_LevelLootWorldButton.ShowIfHidden();
        }

        void ConfirmPurchase()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];

            // The screen is hidden before the affordability check, so it closes whether or not the
            // purchase goes through.
            transitioner.Hide();

            var gemCost = MatchObjectDefinition.Definitions[chest.m_chestPrefabName].OnTapGemCost;

            if (!Currencies.CanAfford(CurrencyID.Premium, gemCost))
            {
                Currencies.ShowNotEnoughPremiumCurrency();
            }
            else
            {
                Currencies.Charge(CurrencyID.Premium, gemCost);
                // The analytics level ID falls back to "World_Map" when no level is loaded.
                string levelID = Game.Instance.CurrentLevel == null ? "World_Map" : Game.Instance.CurrentLevel.Data.LevelID;
                GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.SPEEDUP, levelID, MatchObjectDefinition.Definitions[chest.m_chestPrefabName], -1, gemCost);

                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_VictoryChest_UnlockNow);
                
                // Gems are charged before the chest is collected, so a paid chest is delivered
                // within the same call.
                CollectChest();
            }
        }


        public void Hide()
        {
            transitionerForChestRoom.Show();
            transitioner.Hide();
        }

        /// <summary>
        /// Polls the slot every frame and only acts on unlocking chests. The remaining time and
        /// slider advance until the chest reports ready, and then the ready layout is applied.
        /// </summary>
        void Update()
        {
            var chest = VictoryChestManager.chestsInventory[chestIndex];

            if (chest.IsUnlocking())
            {
                if (!chest.IsReady())
                {
                    labelProgress.text = chest.GetFormattedTimeRemaining();
                    // The slider shows the elapsed fraction plus 0.01; for example, 0.25 elapsed
                    // gives 0.26.
                    slider.value = 0.01f + (float)chest.GetElapsedTimeFraction();
                    slider.value = slider.value;
                }
                else
                {
                    SetReadyState();
                }
            }
        }
    }
}
