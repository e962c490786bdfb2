/*
 * Submits a player's score to a backend leaderboard, merging the locally saved cumulative score
 * with the one the server holds. SetScore adds the new points to the saved total when that total
 * is not negative and saves. It then fetches the leaderboard asynchronously, and the callback
 * reconciles against the player's own ranking before submitting under a static display name. When
 * the backend prohibits that name, a new random name is generated and the saved total is
 * resubmitted through the same path with zero added points.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using BrataRen.Framework.Services;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGLeaderboardController : Singleton<GGLeaderboardController>
	{
		public static string PlayerName = string.Empty;
		
		public void SetScore( string leaderboardKey, string liveEventId, int newScore, bool isOnlyChangingUserName )
		{
			// Captured before the add below, so the callback compares the server score with the
			// value before the add. A negative value skips the local add and lets the callback
			// take the total from the server.
			int localCumulativeScore = Singleton <GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore;
			if ( localCumulativeScore >= 0)
			{
				Singleton <GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore += newScore;
				GGSaveLoad.SavePlayerData( SaveData_PlayerData.GetSaveDataObject() );
			}
			
			GGServices.GetGameBackendService().GetLeaderboard( leaderboardKey, delegate( ILeaderboard leaderboard )
			{
				// Generated only while the static name is empty, so later submissions reuse it.
				if ( PlayerName == string.Empty)
				{
					PlayerName = GGUtils.GenerateRandomPlayerName();
				}
				
				bool alreadyExists = false;
				int serverCumulativeScore = 0;

				// Scans every ranking. If several were flagged as the player's, the last one's
				// score wins.
				for ( int i = 0; i < leaderboard.Rankings.Count; i++ )
				{
					Ranking entry = leaderboard.Rankings[i];
					
					if ( entry.ItIsMe )
					{
						alreadyExists = true;
						serverCumulativeScore = entry.Score;
					}
				}

				// Example: local -1, server 50, newScore 10 gives 60. With no server entry it
				// gives 10.
				if (localCumulativeScore < 0 )
				{
					if ( alreadyExists )
					{
						Singleton <GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore = serverCumulativeScore + newScore;
					}
					else
					{
						Singleton <GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore = newScore;
					}
					GGSaveLoad.SavePlayerData( SaveData_PlayerData.GetSaveDataObject() );
				}

				// A server total above the value before the add wins. Example: local 20 (30 after
				// adding 10) and server 40 gives 50. The -1 case with a positive server score
				// passes here too and recomputes the same value.
				if ( alreadyExists == true && serverCumulativeScore > localCumulativeScore  )
				{
					Singleton <GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore = serverCumulativeScore + newScore;
					GGSaveLoad.SavePlayerData( SaveData_PlayerData.GetSaveDataObject() );
				}

				// Submits whatever total is now saved, tagged with the live event id.
				leaderboard.SetScore( Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore,
				                      3,
				                      PlayerName,
				                      new Dictionary<string, string>() { { "liveEventID", liveEventId } },
				                      () => Debug.Log ( "Score successfully set" ),
				                      OnSetScoreError); 
			}, OnGetScoresError );
		}
	
		public void GetLeaderboardScores( string leaderboardKey, Action<ILeaderboard> OnGetScoresSuccessCallback )
		{
			GGServices.GetGameBackendService().GetLeaderboard  ( leaderboardKey, OnGetScoresSuccessCallback, OnGetScoresError );
		}

		private void OnSetScoreError( GameBackendServiceException ex )
		{
			Debug.Log( "Could not set score. " + ex.Message );
			
			// Matches on the message text. Only this error leads to a retry; other failures are
			// just logged.
			if ( ex.Message.Contains( "ERROR_DISPLAY_NAME_PROHIBITED" ) )
			{
				PlayerName = GGUtils.GenerateRandomPlayerName();
				
				string leaderboardKey = Singleton <GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key;
				string liveEventId = Singleton <GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().live_event_id;
				
				// Zero points resends the saved total under the new name. The key and id come from
				// the current competition definition, not from the failed call.
				SetScore( leaderboardKey, liveEventId, 0, isOnlyChangingUserName: true );
			}
		}
		
		private void OnGetScoresError(GameBackendServiceException ex)
		{
			Debug.Log( "Could not get leaderboard. " + ex.Message );
		}
	}
}
