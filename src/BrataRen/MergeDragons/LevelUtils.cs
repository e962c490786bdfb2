/*
 * Reports the start and end of a level to analytics through GGAnalyticsHelper. StartLevel sends
 * the level's identity, its win and play counts, the current Emblems, Premium and Stone balances,
 * and its secret and challenge flags. EndLevel first checks which star goal chains have at least
 * one completed goal. It then sends play time, points, the counters held in the shared Stats
 * object, and the level's flags. Both methods do nothing when given a null level. The Stats
 * counters are only read here and are not reset.
 */
namespace BrataRen.MergeDragons
{
    public static class LevelUtils
    {
        /// <summary>
        /// One LevelStats instance is created when the class is first used. The Stats property
        /// always returns this same object, so other code adds to the counters that EndLevel later
        /// reads.
        /// </summary>
        private static LevelStats levelStats = new LevelStats();

        public static LevelStats Stats => levelStats;

        /// <summary>
        /// The new-level flag is the inverse of HasSaveFile. The play count is wins plus losses, so
        /// 3 wins and 2 losses are sent as 5.
        /// </summary>
        public static void StartLevel(Level i_level)
        {
            if (i_level != null)
                GGAnalyticsHelper.SendStartLevelEvent(i_level.Data.IsAHomeArea,
                                                      !i_level.HasSaveFile,
                                                      i_level.ID,
                                                      i_level.Data.TimesWon,
                                                      i_level.Data.TimesWon + i_level.Data.TimesLost,
                                                      -1,
                                                      Currencies.GetCurrencyAmount(CurrencyID.Emblems),
                                                      Currencies.GetCurrencyAmount(CurrencyID.Premium),
                                                      Currencies.GetCurrencyAmount(CurrencyID.Stone),
                                                      i_level.Data.IsSecret,
                                                      i_level.Data.IsChallenge
                                                      );
        }

        /// <summary>
        /// The status the caller passes is sent as is, except for home areas, which are reported as
        /// CAMP.
        /// </summary>
        public static void EndLevel(Level i_level, EnumLevelEndStatus i_levelEndStatus)
        {
            if (i_level != null)
            {
                 // Each flag turns true as soon as any completed star goal belongs to its chain. A
                 // chain with no completed goal stays false.
                 bool a_starGoalChainAWasCompleted = false;
                 bool a_starGoalChainBWasCompleted = false;
                 bool a_starGoalChainCWasCompleted = false;

                 // Incomplete goals are skipped. Completed goals whose ChainID is not A, B or C
                 // are also ignored.
                 foreach (Goal a_starGoal in GoalManager.StarGoals)
                    if (a_starGoal.Complete)
                        if (a_starGoal.ChainID == GoalChainID.A)
                            a_starGoalChainAWasCompleted = true;
                        else if (a_starGoal.ChainID == GoalChainID.B)
                            a_starGoalChainBWasCompleted = true;
                        else if (a_starGoal.ChainID == GoalChainID.C)
                            a_starGoalChainCWasCompleted = true;

                // The caller's status is overwritten here, so a home area is always reported as
                // CAMP whether it was won or lost.
                if ( i_level.Data.IsAHomeArea ) 
                    i_levelEndStatus = EnumLevelEndStatus.CAMP;

                // Normal levels report PlayerTime, while home areas report SessionDuration. The
                // play count is again wins plus losses.
                GGAnalyticsHelper. SendEndLevelEvent(
                                                     i_levelEndStatus,
                                                     i_level.ID,
                                                     i_level.Data.TimesWon + i_level.Data.TimesLost,
                                                     -1,
                                                     ! i_level.Data.IsAHomeArea ?
                                                       i_level.PlayerTime.Time  : i_level.SessionDuration.Time,
                                                     i_level.Points,
                                                     Stats.mergeCount,
                                                     Stats.movesCount,
                                                     Stats.orderCount,
                                                     Stats.comboCount,
                                                     a_starGoalChainAWasCompleted,
                                                     a_starGoalChainBWasCompleted,
                                                     a_starGoalChainCWasCompleted,
                                                     Stats.coinsEarned,
                                                     Stats.gemsEarned,
                                                     Stats.stonesEarned,
                                                     Stats.noOfTilesHealedByMerge,
                                                     Stats.noOfTilesHealedByHearts,
                                                     Stats.noOfTilesHealedByBoosts,
                                                     Stats.noOfTilesHealedByAutomaticallyAtEnd,
                                                     Stats.allTilesHealed,
                                                     i_level.Data.IsSecret,
                                                     i_level.Data.IsAHomeArea,
                                                     i_level.Data.IsChallenge
                                                     );
            }
        }

    }
}
