/*
 * Runs the score-puzzle event level. Init splits the board into a play area (non-sticky cells not
 * holding the generator) and sticky cells, and starts in Playing. While Playing, Update waits for
 * the board to settle, recounts items and asks AnyMovesPossible. A false answer switches to
 * NoMoves and shows the banner and arrows; a later true answer switches back.
 * Event_NoMoves_FinishButtonPressed ends the game: it submits the score, shows the end banner and
 * sends analytics. CompleteLevel and SaveStatsBeforeAbort save level stats, then either reset the
 * level as a success or end it for a restart.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class GGScorePuzzleLevelController : Singleton<GGScorePuzzleLevelController>
    {
        /// <summary>
        /// Update switches between Playing and NoMoves. GameOver is final, and Update does nothing
        /// in it.
        /// </summary>
        private enum PuzzleStateID { Playing, NoMoves, GameOver }
        public const string EventLevelID = "Level_Event_ScorePuzzle_1";
        public const string GeneratorPrefabID = "ScorePuzzle_Generator";
        public const string BackgroundPrefabID = "GreekStadiumBackground";

        public static int LifeCostPerPlay = 1;

        /// <summary>
        /// Private and set only inside this class, in Init, Update and SetToGameOverState.
        /// </summary>
        private PuzzleStateID PuzzleState;

        public bool FinishedTheLevel { get { return PuzzleState == PuzzleStateID.GameOver; } }

        /// <summary>
        /// Per-definition item counts, rebuilt by Update_ItemCounts on each Playing frame: the
        /// first table counts sticky cells, the second counts the play area.
        /// </summary>
        Dictionary<MatchObjectDefinition, int> itemCounts_mainBoard = new Dictionary<MatchObjectDefinition, int>();
        Dictionary<MatchObjectDefinition, int> itemCounts_queue = new Dictionary<MatchObjectDefinition, int>();

        /// <summary>
        /// False while input is held, or while any object is dying or matching. AnyMovesPossible
        /// returns true then, so no-moves is never declared mid-animation. It is refreshed only in
        /// Playing, so in NoMoves it keeps the true value that led there.
        /// </summary>
        bool isBoardSettled = false;

        /// <summary>
        /// Fixed at Init, and null until Init runs.
        /// </summary>
        List<Cell> playAreaCells;

        DrawnObject Generator;

        /// <summary>
        /// Cells are classified by their occupant at this moment. A cell that is emptied or filled
        /// later keeps its classification.
        /// </summary>
        public void Init()
        {
            playAreaCells = new List<Cell>();

            CacheGenerator();

            foreach (Cell c in Board.instance.AllCells)
            {
                if (c.IsSticky)
                    continue;

                // Example: a non-sticky cell holding the generator prefab is left out; an empty
                // non-sticky cell, or one holding any other item, is added.
                if (!c.Occupied || (c.Occupied && c.Occupant.Definition.PrefabName != GeneratorPrefabID))
                {
                    playAreaCells.Add(c);
                }
            }

            CreateBackground();

            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_StartPuzzleLevel, 1f);

            PuzzleState = PuzzleStateID.Playing;

            GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventName(), "success");
        }

        /// <summary>
        /// Without a PuzzleEventMagicButton singleton, this shows an error and leaves Generator
        /// null, so CreateBackground then does nothing.
        /// </summary>
        private void CacheGenerator()
        {
            if (!Singleton<PuzzleEventMagicButton>.Exists)
            {
                GuiManager.ErrorMessage("Could not find a Generator Button in this Puzzle Event Level.");
                return;
            }

            Generator = Singleton<PuzzleEventMagicButton>.Instance.m_drawnObject;
        }

        private void CreateBackground()
        {
            if (Generator == null)
                return;

            GameObject go = Globals.CreateFromPrefabAt(BackgroundPrefabID, Generator.gameObject.transform.position);
        }

        /// <summary>
        /// Called by the bomb booster. Only play-area cells are cleared; sticky cells keep their
        /// items, and each destroyed item gets an impact effect.
        /// </summary>
        public void DestroyItemsInPlayArea()
        {
            foreach (Cell cell in playAreaCells)
            {
                if (cell.Occupant != null)
                {
                    Globals.CreateFromPrefabAt("ParticleRoot_EarthImpact", new Vector3(cell.Occupant.transform.position.x, cell.Occupant.transform.position.y, cell.Occupant.GetProperZDepth() - 0.5f));
                    cell.Occupant.DestroyDrawnObject();
                }
            }
        }

        /// <summary>
        /// True only when every play-area cell is empty, and also true when the play area has no
        /// cells.
        /// </summary>
        public bool IsPlayAreaFree()
        {
            return playAreaCells.All(cell => !cell.Occupied);
        }

        /// <summary>
        /// True when no sticky cell is empty, which includes a board with no sticky cells.
        /// </summary>
        public bool IsStickyAreaFull()
        {
            foreach (Cell cell in Board.instance.AllCells)
            {
                if (cell.IsSticky && !cell.Occupied)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Counting stops at three empty sticky cells, which returns true at once. Otherwise the
        /// empty sticky count (0–2) is compared with the number of occupied play-area cells.
        /// Example: 2 empty sticky cells and 2 occupied play cells → true; 1 and 2 → false.
        /// </summary>
        public bool DoesStickyAreaHaveMoreThanEnoughSpace()
        {
            int emptyStickyCells = 0;
            foreach (Cell cell in Board.instance.AllCells)
            {
                if (cell.IsSticky && !cell.Occupied)
                {
                    emptyStickyCells++;

                    if (emptyStickyCells >= 3)
                        return true;
                }
            }

            int cellsNeededToBePlayable = 0;
            foreach (Cell cell in playAreaCells)
            {
                if (cell.Occupied)
                    cellsNeededToBePlayable++;
            }

            return emptyStickyCells >= cellsNeededToBePlayable;
        }


        /// <summary>
        /// Any check that passes ends the search with true. In order: board not settled, a booster
        /// armed, play area empty, an empty sticky cell, three equal items in the play area, a pair
        /// with a sticky copy next to free space, or a play-area item that could match in a sticky
        /// cell. It is also polled during NoMoves to detect that play is possible again.
        /// </summary>
        public bool AnyMovesPossible()
        {
            if (!isBoardSettled)
                return true;

            // Is a booster selected, allow play until a move is made and booster deselected.
            if (Singleton<GGBoostersController>.instance.IsAnyBoosterSelected())
                return true;



            /*************************************  MAIN CHECKS  ************************************/
            // There is available room in the play queue.
            if (IsPlayAreaFree())
                return true;

            // Is there room to place sticky items from main queue to board
            if (!IsStickyAreaFull())
                return true;


            // Is there 3 of any of the items in the queue.
            if (CanMatchPlayQueueItems())
                return true;

            // Is there 2 of any of the items in the queue AND an item in reserve to place.
            if (CanMatch2ItemsFromQueueWithPlayArea())
                return true;

            // The last and heaviest check, a nested scan of play-area cells against every board
            // cell.
            return CanMatchInPlayArea();
        }

        /// <summary>
        /// For each occupied play-area cell, it tries every sticky cell that is empty or holds the
        /// same definition. It asks the occupant which match partners it would have there, and two
        /// or more partners count as a possible move. It logs once when nothing is found.
        /// </summary>
        private bool CanMatchInPlayArea()
        {
            foreach (Cell cell in playAreaCells)
            {
                if (!cell.Occupied)
                    continue;

                foreach (Cell moveableSpace in Board.instance.AllCells)
                {
                    if (moveableSpace == null || !moveableSpace.IsSticky)
                        continue;

                    // Only check against blank or like items, skip cells holding a different item.
                    if (moveableSpace.Occupied && moveableSpace.Occupant.Definition != cell.Occupant.Definition)
                        continue;

                    List<DrawnObject> MatchPartners = new List<DrawnObject>();
                    cell.Occupant.CheckForMatchPartnersInCell(new MetaCell(moveableSpace), MatchPartners);

                    if (MatchPartners.Count >= 2)
                        return true;
                }
            }

            Globals.LogUnityMessage("NO MATCHES AVAILABLE");
            return false;
        }

        /// <summary>
        /// Both tables are cleared and rebuilt from the current board, so items that have left are
        /// not counted. CanMatch2ItemsFromQueueWithPlayArea reads the play-area table.
        /// </summary>
        private void Update_ItemCounts()
        {
            itemCounts_queue.Clear();
            foreach (Cell cell in playAreaCells)
            {
                if (!cell.Occupied)
                    continue;

                if (itemCounts_queue.ContainsKey(cell.Occupant.Definition))
                    itemCounts_queue[cell.Occupant.Definition]++;
                else
                    itemCounts_queue.Add(cell.Occupant.Definition, 1);
            }
            itemCounts_mainBoard.Clear();
            foreach (Cell cell in Board.Instance.AllCells)
            {
                if (!cell.Occupied || !cell.IsSticky)
                    continue;

                if (itemCounts_mainBoard.ContainsKey(cell.Occupant.Definition))
                    itemCounts_mainBoard[cell.Occupant.Definition]++;
                else
                    itemCounts_mainBoard.Add(cell.Occupant.Definition, 1);
            }
        }

        /// <summary>
        /// Builds its own count table rather than reading itemCounts_queue, and returns as soon as
        /// any definition reaches 3. Example: play area A, B, A, A → true at the third A.
        /// </summary>
        private bool CanMatchPlayQueueItems()
        {
            Dictionary<MatchObjectDefinition, int> itemCountTable = new Dictionary<MatchObjectDefinition, int>();

            foreach (Cell cell in playAreaCells)
            {
                if (!cell.Occupied)
                    continue;

                if (itemCountTable.ContainsKey(cell.Occupant.Definition))
                {
                    itemCountTable[cell.Occupant.Definition]++;

                    if (itemCountTable[cell.Occupant.Definition] == 3)
                        return true;
                }
                else
                    itemCountTable.Add(cell.Occupant.Definition, 1);
            }

            return false;
        }

        /// <summary>
        /// For each single-tile definition with at least two copies in the play area, it scans all
        /// live objects of that definition. It returns true if one sits on a sticky anchor cell
        /// with an empty living neighbour. Items larger than one tile are skipped.
        /// </summary>
        private bool CanMatch2ItemsFromQueueWithPlayArea()
        {
            foreach (MatchObjectDefinition item in itemCounts_queue.Keys)
            {
                if (item.AreaInTiles > 1)
                    continue;

                if (itemCounts_queue[item] >= 2)
                {
                    foreach (DrawnObject main_item in DrawnObject.DrawnObjectLists[item])
                    {
                        if (!main_item.m_metaCell.Anchor.IsSticky)
                            continue;

                        if (main_item.m_metaCell.Anchor.HasAnyEmptyAdjacentLivingCells())
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Deactivates this object when there is no current level or it is not a type-2
        /// score-puzzle level, so none of the state logic runs there.
        /// </summary>
        private void Update()
        {
            if (global::Game.Instance.CurrentLevel == null || global::Game.Instance.CurrentLevel.Data == null || !global::Game.Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle)
            {
                this.gameObject.SetActive(false);
                return;
            }

            if (PuzzleState == PuzzleStateID.Playing)
            {
                // The settled state and the counts are refreshed before AnyMovesPossible, which
                // depends on both.
                isBoardSettled = Update_GetBoardSettledState();
                Update_ItemCounts();

                if (!AnyMovesPossible())
                {
                    PuzzleState = PuzzleStateID.NoMoves;
                    ShowNoMoves();

                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PuzzleLevelNoMovesLeft, 1f);
                }
            }
            else if (PuzzleState == PuzzleStateID.NoMoves)
            {
                // Here neither isBoardSettled nor the counts are refreshed. The armed-booster,
                // empty-cell and three-of-a-kind checks read the board live and can bring play
                // back.
                if (AnyMovesPossible())
                {
                    PuzzleState = PuzzleStateID.Playing;
                    HideNoMoves();
                }
            }
            else if (PuzzleState == PuzzleStateID.GameOver)
            {
            }
        }

        private void ShowNoMoves()
        {
            // Show HUD Banner.
            Singleton<InLevel_UIEventHandler>.Instance.HUD_NoMovesBannerAndButton_Transitioner.Show();

            // Enable all direction arrows
            foreach (GameObject arrow in Singleton<InLevel_UIEventHandler>.Instance.BoostArrows)
                arrow.SetActive(true);
        }

        /// <summary>
        /// Exact reverse of ShowNoMoves; also called when entering GameOver.
        /// </summary>
        private void HideNoMoves()
        {
            // Hide HUD Banner.
            Singleton<InLevel_UIEventHandler>.Instance.HUD_NoMovesBannerAndButton_Transitioner.Hide();

            // Disable all direction arrows
            foreach (GameObject arrow in Singleton<InLevel_UIEventHandler>.Instance.BoostArrows)
                arrow.SetActive(false);
        }

        /// <summary>
        /// GameOver is set first, so Update stops polling for moves. The no-moves UI is hidden
        /// before the end banner appears. Analytics then send one end-game event, plus one object
        /// event for each top item on the board.
        /// </summary>
        private void SetToGameOverState()
        {
            PuzzleState = PuzzleStateID.GameOver;

            HideNoMoves();
            SetScore(); // Use achieved score here.
            ShowEndBanner();

            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PuzzleLevelComplete, 1f);

            Level level = global::Game.Instance.CurrentLevel;

            // Send Analytics
            SendScoreAttackEndGameEvent();
            List<MatchObjectDefinition> topItems = GetTopItemsOnBoard();
            foreach (MatchObjectDefinition item in topItems)
            {
                Debug.LogFormat("item id: {0}, item level: {1} ", item.Name, item.ItemLevel);
                // The play count is wins plus losses, e.g. 3 wins and 2 losses give 5.
                GGAnalyticsHelper.SendScoreAttackObjects(EventLevelID, level.Data.TimesWon + level.Data.TimesLost, item, -1);
            }
        }

        /// <summary>
        /// Also sent by SaveStatsBeforeAbort. It reports points, session time cast to int, and the
        /// booster controller's three use counts.
        /// </summary>
        public void SendScoreAttackEndGameEvent()
        {
            Level level = global::Game.Instance.CurrentLevel;
            GGAnalyticsHelper.SendScoreAttackEndgameEvent(EventLevelID, level.Data.TimesWon + level.Data.TimesLost, level.Points, (int)level.SessionDuration.Time, Singleton<GGBoostersController>.Instance.GetShovelsUsed(), Singleton<GGBoostersController>.Instance.GetBombsUsed(), Singleton<GGBoostersController>.Instance.GetSwappersUsed());
        }

        /// <summary>
        /// Groups the definitions of all occupied board cells by ChainName, skipping items with no
        /// chain name. It then takes up to three of the highest ItemLevel from each chain.
        /// Duplicates count separately, so a chain with levels 5, 5, 3, 2 yields 5, 5, 3.
        /// </summary>
        private List<MatchObjectDefinition> GetTopItemsOnBoard()
        {
            Dictionary<string, List<MatchObjectDefinition>> ItemsGroupedByChain = new Dictionary<string, List<MatchObjectDefinition>>();
            List<MatchObjectDefinition> ItemsByChainID = new List<MatchObjectDefinition>();

            foreach (Cell cell in Board.instance.AllCells)
            {
                if (!cell.Occupied)
                    continue;
                MatchObjectDefinition definition = cell.Occupant.Definition;

                if (string.IsNullOrEmpty(definition.ChainName))
                    continue;

                if (!ItemsGroupedByChain.ContainsKey(definition.ChainName))
                    ItemsGroupedByChain.Add(definition.ChainName, new List<MatchObjectDefinition>());

                ItemsGroupedByChain[definition.ChainName].Add(definition);
            }

            foreach (KeyValuePair<string, List<MatchObjectDefinition>> set in ItemsGroupedByChain)
            {
                string key = set.Key;
                List<MatchObjectDefinition> objectDefinitionsInChain = set.Value;
                // Comparing b minus a sorts each chain in descending level.
                objectDefinitionsInChain.Sort((MatchObjectDefinition a, MatchObjectDefinition b) => b.ItemLevel - a.ItemLevel);

                for (int n = 0; n < Mathf.Min(3, objectDefinitionsInChain.Count); n++)
                    ItemsByChainID.Add(objectDefinitionsInChain[n]);
            }

            return ItemsByChainID;
        }

        /// <summary>
        /// Icons are ignored. Any other object that is dying, matching, swooping to a cell, still
        /// selected after a swoop, or reserved for a match means the board is not settled.
        /// </summary>
        private bool Update_GetBoardSettledState()
        {
            if (InputManager.MainActionDown) // Allow player to mess up match to prevent level completion right away.
                return false;

            foreach (List<DrawnObject> drawnObjectList in DrawnObject.DrawnObjectLists.Values)
            {
                foreach (DrawnObject obj in drawnObjectList)
                {
                    if (obj.IsIcon)
                        continue;

                    if (obj.IsDying())
                        return false;

                    if (obj.State == MatchStateID.Matching || obj.State == MatchStateID.SwoopingToCell || obj.State == MatchStateID.PostSwoopStillSelected || obj.State == MatchStateID.ReservedForMatch || obj.State == MatchStateID.ReservedForMatchRecheck)
                        return false;
                }
            }

            return true;
        }



        /* EVENT CALLS */


        public void Event_NoMoves_FinishButtonPressed()
        {
            SetToGameOverState();
        }

        /// <summary>
        /// False in both NoMoves and GameOver.
        /// </summary>
        public bool InPlayingState()
        {
            return PuzzleState == PuzzleStateID.Playing;
        }

        /// <summary>
        /// Fills the high-score and your-score labels from the current level data. It hides the
        /// new-high-score stamp (alpha 0) and both point icons, then fades the music out.
        /// </summary>
        private void ShowEndBanner()
        {
            // Show the proper HEADLINE!
            Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.ScorePuzzleOverBanner.SetActive(true);

            // Show the score part.
            Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.GetComponent<Component_NGUI_UITransition>().Show();

            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_HighScore.text = global::Game.Instance.CurrentLevel.Data.HighScore.ToString();
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text = global::Game.Instance.CurrentLevel.Points.ToString();

            Singleton<InLevel_UIEventHandler>.Instance.Win_NewHighScoreStamp.alpha = 0;
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore_Points_Icon.SetActive(false);
            Singleton<InLevel_UIEventHandler>.Instance.Win_Label_HighScore_Points_Icon.SetActive(false);

            // Silence Music
            MusicManager.AudioPlayer.FadeOut(1f, 0f, false);
        }

        /// <summary>
        /// Submits the level's current points under the leaderboard key and live event ID from the
        /// active competition definition.
        /// </summary>
        private void SetScore()
        {
            int score = global::Game.Instance.CurrentLevel.Points;
            string leaderboardKey = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key;
            string current_live_event_data_id = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().live_event_id;
            Singleton<GGLeaderboardController>.Instance.SetScore(leaderboardKey, current_live_event_data_id, global::Game.Instance.CurrentLevel.Points, false);
        }

        /// <summary>
        /// Locks in the stats as a completion and saves them under the level ID. It marks the reset
        /// as a success before switching the level to Resetting.
        /// </summary>
        public void CompleteLevel()
        {
            global::Game.Instance.CurrentLevel.PuzzleChallengeLevelComplete_LockInLevelStats(true);
            GGSaveLoad.SaveLevelStats(global::Game.Instance.CurrentLevel.Data.GetSaveDataObject(), global::Game.Instance.CurrentLevel.ID);
            global::Game.Instance.CurrentLevel.SetSpecialState(SpecialStateID.ResetIsASuccess);
            global::Game.Instance.CurrentLevel.SetState(LevelStateID.Resetting);
        }

        /// <summary>
        /// Saves the same way as CompleteLevel but passes false to the lock-in. It then sends the
        /// end-game analytics and ends the level with RESTART status instead of resetting it.
        /// </summary>
        public void SaveStatsBeforeAbort()
        {
            global::Game.Instance.CurrentLevel.PuzzleChallengeLevelComplete_LockInLevelStats(false);
            GGSaveLoad.SaveLevelStats(global::Game.Instance.CurrentLevel.Data.GetSaveDataObject(), global::Game.Instance.CurrentLevel.ID);
            SendScoreAttackEndGameEvent();
            LevelUtils.EndLevel(global::Game.Instance.CurrentLevel, EnumLevelEndStatus.RESTART);
        }

    }
}
