/*
 * Shows a popup where the player sees and confirms the name used on the competition leaderboard;
 * Show makes sure a name exists and then opens the popup. SubmitName stores the name and posts a
 * score of 0 to the current competition's leaderboard. If the player is in the score-puzzle event
 * area, it also completes that level before closing.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_ModalCompetitionSetName : MonoBehaviour
    {
        public UILabel PlayerName;
        public UILabel Description;
        public UILabel Header;
        public UIInput Input;
        public Component_NGUI_UITransition m_transitioner;
        
        public void Show()
        {
            Header.text = string.Format(ScriptLocalization.Script.Competition_Dec_2017_Player_Name_Title, ScriptLocalization.Get("Competition_Dec_2017_Name"));

            // Only an empty name gets a random replacement, because a null string is not equal to
            // string.Empty.
            if (GGLeaderboardController.PlayerName == string.Empty)
            {
                GGLeaderboardController.PlayerName = GGUtils.GenerateRandomPlayerName();
            }
            PlayerName.text = GGLeaderboardController.PlayerName;
            Input.value = GGLeaderboardController.PlayerName;
            m_transitioner.Show();
        }

        public void ClosePopup()
        {
            m_transitioner.Hide();
        }

        public void SubmitName()
        {
            // The text saved comes from the PlayerName label, not from Input.value.
            GGLeaderboardController.PlayerName = PlayerName.text;
            var leaderboardKey = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key;
            var liveEventId = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().live_event_id;
            Singleton<GGLeaderboardController>.Instance.SetScore(leaderboardKey, liveEventId, 0, true);

            GGAnalyticsHelper.SendNicknameEvent(PlayerName.text);
            

            if (Game.InAnEventArea_Type2_ScorePuzzle)
                Singleton<GGScorePuzzleLevelController>.Instance.CompleteLevel();
            
            ClosePopup();
        }
    }
}
