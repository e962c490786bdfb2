/*
 * Tracks which score-puzzle booster (shovel, bomb or swapper) is armed and applies it when the
 * player taps. ToggleBooster sets the shared state field, or opens the booster shop when that
 * booster's currency amount is zero. ProcessTap and ProcessBoosterBombTap then charge one unit,
 * act on the board and set state back to None. The swapper needs two taps, so its first target is
 * held in firstSelectionForSwap between calls, and Update clears it whenever the swapper is not
 * the armed booster. Per-type use counters are read by the score-puzzle level controller for its
 * end-game analytics.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    using UnityEngine;

    public class GGBoostersController : Singleton<GGBoostersController>
    {
        public const string ShovelPrefabID = "ScorePuzzle_Booster_Shovel";
        public const string BombPrefabID = "ScorePuzzle_Booster_Bomb";
        public const string SwapperPrefabID = "ScorePuzzle_Booster_Swapper";

        /// <summary>
        /// The single armed booster, or None, so at most one booster is active at a time. Every
        /// Is*Selected query and both tap handlers branch on it, and each completed use sets it
        /// back to None.
        /// </summary>
        public GGBoosterType state;

        /// <summary>
        /// Swapper target held between the first and second tap. On the second tap it is checked
        /// again and dropped if its game object is gone or Verify fails.
        /// </summary>
        public DrawnObject firstSelectionForSwap;
        /// <summary>
        /// Filled only during the second swapper tap, to keep the tapped object's definition after
        /// that object has been replaced.
        /// </summary>
        public MatchObjectDefinition secondSelectionForSwap;

        /// <summary>
        /// Use counts kept for the lifetime of the component; Init and DeselectBooster do not reset
        /// them.
        /// </summary>
        int shovelsUsed;
        int bombsUsed;
        int swapperUsed;

        /// <summary>
        /// Each access fetches the popover from the in-level UI singleton; nothing is cached here.
        /// </summary>
        private Component_NGUI_UITransition BombInfo { get { return Singleton<InLevel_UIEventHandler>.Instance.HUD_BoosterBombInfo; } }
        private Component_NGUI_UITransition SwapperInfo { get { return Singleton<InLevel_UIEventHandler>.Instance.HUD_BoosterSwapperInfo; } }
        private Component_NGUI_UITransition ShovelInfo { get { return Singleton<InLevel_UIEventHandler>.Instance.HUD_BoosterShovelInfo; } }

        /// <summary>
        /// Clears both swap targets and disarms, without touching the popovers; Update hides them
        /// on the next frame.
        /// </summary>
        public void Init()
        {
            ClearSwapTargets();
            state = GGBoosterType.None;
        }

        private void Update()
        {
            // Catches the state escaping case.
            if (!IsSwapperSelected())
                ClearSwapTargets();

            // For example, after ProcessTap uses up a shovel, state becomes None and the shovel
            // popover is hidden on the next frame.
            if (!IsAnyBoosterSelected())
                HideBoosterInfoPopovers();

            VerifyFirstSwapTarget();
        }

        void VerifyFirstSwapTarget()
        {
        }

        /// <summary>
        /// Checks run in a fixed order. First, a booster whose currency amount is zero opens the
        /// shop for that type and leaves state unchanged, even if it is the armed one. Next,
        /// tapping the already armed booster disarms it. Otherwise, if one unit is affordable, it
        /// becomes the armed booster. Example: shovel armed, bomb tapped with 2 bombs owned → state
        /// becomes BombSelected, only the bomb popover shows and the tap sound plays.
        /// </summary>
        public void ToggleBooster(GGBoosterType theState)
        {
            if ((theState == GGBoosterType.ShovelSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Shovel) == 0) || (theState == GGBoosterType.BombSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Bomb) == 0) || (theState == GGBoosterType.SwapperSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Swapper) == 0))
            {
                Singleton<InLevel_UIEventHandler>.Instance.ShowBoosterShop(theState);
            }
            else if (state == theState)
            {
                state = GGBoosterType.None;
            }
            else if ((theState == GGBoosterType.ShovelSelected && Currencies.CanAfford(CurrencyID.Booster_Shovel, 1) || (theState == GGBoosterType.BombSelected && Currencies.CanAfford(CurrencyID.Booster_Bomb, 1)) || (theState == GGBoosterType.SwapperSelected && Currencies.CanAfford(CurrencyID.Booster_Swapper, 1))))
            {
                // Overwrites any other armed booster, so switching boosters needs no separate
                // disarm.
                state = theState;

                if (state == GGBoosterType.ShovelSelected)
                {
                    // Hiding every popover first leaves only the newly armed booster's popover
                    // visible.
                    HideBoosterInfoPopovers();
                    ShovelInfo.Show();

                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_TapABoostButton, 1f);
                }
                else if (state == GGBoosterType.BombSelected)
                {
                    HideBoosterInfoPopovers();
                    BombInfo.Show();

                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_TapABoostButton, 1f);
                }
                else if (state == GGBoosterType.SwapperSelected)
                {
                    HideBoosterInfoPopovers();
                    SwapperInfo.Show();

                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_TapABoostButton, 1f);
                }
                // deselect any in-use items.
                UnselectedAllItems();
            }
        }

        /// <summary>
        /// Deselects the occupant of every occupied board cell, so no item selection stays active
        /// alongside the armed booster.
        /// </summary>
        void UnselectedAllItems()
        {
            foreach (Cell cell in Board.instance.AllCells)
            {
                if (cell.Occupied)
                    cell.Occupant.Deselect();
            }

        }

        public void HideBoosterInfoPopovers()
        {
            BombInfo.Hide();
            SwapperInfo.Hide();
            ShovelInfo.Hide();
        }

        /// <summary>
        /// Applies an armed shovel or swapper to the tapped object. With the bomb armed or nothing
        /// armed, it does nothing.
        /// </summary>
        public void ProcessTap(DrawnObject tappedObject)
        {
            if (IsShovelSelected())
            {
                // The charge comes before the object is destroyed. The impact effect sits half a
                // unit below the object's proper z depth.
                Currencies.Charge(CurrencyID.Booster_Shovel, 1);

                // Show Particle Effect of Destruction
                Globals.CreateFromPrefabAt("ParticleRoot_EarthImpact", new Vector3(tappedObject.transform.position.x, tappedObject.transform.position.y, tappedObject.GetProperZDepth() - 0.5f));

                tappedObject.DestroyDrawnObject();
                state = GGBoosterType.None;

                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_UseShovel, 1f);

                shovelsUsed++;
            }
            else if (IsSwapperSelected())
            {
                // A stale first target (destroyed game object or failed Verify) is dropped, so
                // this tap becomes the new first target.
                if (firstSelectionForSwap != null)
                    if (firstSelectionForSwap.gameObject == null || !firstSelectionForSwap.Verify())
                        ClearSwapTargets();

                // The first tap only records its target, and no currency is charged yet. Tapping
                // that same object again does nothing.
                if (firstSelectionForSwap == null)
                {
                    firstSelectionForSwap = tappedObject;
                }
                else if (tappedObject != firstSelectionForSwap)
                {
                    Currencies.Charge(CurrencyID.Booster_Swapper, 1);
                    // The second definition is kept before replacing, since DestroyAndReplaceWith
                    // removes tappedObject.
                    secondSelectionForSwap = tappedObject.Definition;
                    // Each position is rebuilt with the other's definition, and the returned
                    // replacements are the objects checked for merges.
                    DrawnObject one = tappedObject.DestroyAndReplaceWith(firstSelectionForSwap.Definition, false);
                    DrawnObject two = firstSelectionForSwap.DestroyAndReplaceWith(secondSelectionForSwap, false);

                    state = GGBoosterType.None;

                    // Handle manual merges here.
                    one.TryFindAndTriggerAnyMerges();
                    two.TryFindAndTriggerAnyMerges();

                    // Both targets are cleared so the next swap starts from a fresh first tap.
                    ClearSwapTargets();

                    swapperUsed++;
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_UseSwapper, 1f);
                }
            }
        }

        void ClearSwapTargets()
        {
            firstSelectionForSwap = null;
            secondSelectionForSwap = null;
        }

        /// <summary>
        /// Charges one bomb, then has the level controller destroy every occupant in its play area.
        /// It also deselects the mover's active object, disarms the booster and counts the use.
        /// </summary>
        public void ProcessBoosterBombTap()
        {
            Currencies.Charge(CurrencyID.Booster_Bomb, 1);
            Singleton<GGScorePuzzleLevelController>.Instance.DestroyItemsInPlayArea();
            MasterObjectMover.Instance.m_activeObject.Deselect();
            state = GGBoosterType.None;
            bombsUsed++;
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_UseBomb, 1f);
        }

        public bool IsShovelSelected()
        {
            return state == GGBoosterType.ShovelSelected;
        }

        public bool IsBombSelected()
        {
            return state == GGBoosterType.BombSelected;
        }

        public bool IsSwapperSelected()
        {
            return state == GGBoosterType.SwapperSelected;
        }

        /// <summary>
        /// The level controller treats true as "moves still possible", so an armed booster
        /// postpones the no-moves state.
        /// </summary>
        public bool IsAnyBoosterSelected()
        {
            return state != GGBoosterType.None;
        }

        public int GetShovelsUsed()
        {
            return shovelsUsed;
        }

        public int GetBombsUsed()
        {
            return bombsUsed;
        }

        public int GetSwappersUsed()
        {
            return swapperUsed;
        }

        /// <summary>
        /// Same reset as Init, but public. It plays no sound and opens no shop; popovers are hidden
        /// by the next Update.
        /// </summary>
        public void DeselectBooster()
        {
            ClearSwapTargets();
            state = GGBoosterType.None;
        }


    }

}
