/*
 * Holds a competition score as a long that is set at construction and can be changed afterwards.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGCompetitionProgress
    {
        public long score;

        public GGCompetitionProgress(long score)
        {
            this.score = score;
        }
    }
}
