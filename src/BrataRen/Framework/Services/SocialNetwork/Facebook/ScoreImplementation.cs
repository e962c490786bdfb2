/*
 * Keeps per-user Facebook scores in an in-memory cache that expires after an hour, and falls back
 * to a Graph score request when a needed entry is missing or stale. Each read checks the cache
 * first, and any fetch refreshes the cache for every user it returns before answering. Only
 * positive scores are stored, so a user at zero or below is fetched again on every read. SetScore
 * caches the new score for the current token's user after a successful write, then asks the
 * IFacebook service to refresh.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	public class ScoreImplementation
	{		
		/// <summary>
		/// Number of seconds until the score cache expires
		/// </summary>
		private const long SCORE_CACHE_EXPIRATION_DURATION = 3600L; // 1 hour
		
		/// <summary>
		/// The dictionary that caches the scores
		/// </summary>
		private readonly Dictionary<string, ScoreCache> _scoreCache = new Dictionary<string, ScoreCache>();

		public ScoreImplementation() {}

		/// <summary>
		/// Fetches friends plus self only so that later score lookups can hit the cache; the result
		/// itself is discarded.
		/// </summary>
		public void WarmupCache(IFacebook fb)
		{
			GetScoredFriends(fb, true, (ScoredFBUser[] res) => {}, () => {});
		}

		public void SetScore(long score, Action successCallback, Action failureCallback)
		{
			new SetScore(score, () => {
				// The cache is updated before the success callback, so a read made inside that
				// callback already sees the new score.
				UpdateCache(AccessToken.CurrentAccessToken.UserId, score);
				successCallback.Invoke();

				ServiceLocator.Instance.GetService<IFacebook>().UpdateFBScore();
			}, failureCallback);
		}

		public void GetMyScore(System.Action<long> successCallback, System.Action failureCallback)
		{
			ScoreCache cache = GetCached(AccessToken.CurrentAccessToken.UserId);
			if (cache != null) {
				successCallback.Invoke(cache.Score);
			}
			else {
				new GetScores(results => {
					// Every returned score is cached, not only the current user's, so later
					// GetScore calls for friends may skip the request.
					UpdateCachesFromDictionary(results);

					if(results.ContainsKey(AccessToken.CurrentAccessToken.UserId))
					{
						long myScore = results[AccessToken.CurrentAccessToken.UserId];
						UpdateCache(AccessToken.CurrentAccessToken.UserId, myScore);
						successCallback.Invoke(myScore);
					}
					else {
						// A user missing from the results counts as failure even though the
						// request itself succeeded.
						failureCallback.Invoke();
					}
				}, failureCallback);
			}
		}

		public void GetScore(string facebookId, System.Action<long> successCallback, System.Action failureCallback)
		{
			ScoreCache cache = GetCached(facebookId);
			if (cache != null) {
				successCallback.Invoke(cache.Score);
			}
			else {
				new GetScores(results => {
					UpdateCachesFromDictionary(results);

					if(results.ContainsKey(facebookId))
					{
						long score = results[facebookId];
						UpdateCache(facebookId, score);
						successCallback.Invoke(score);
					}
					else {
						failureCallback.Invoke();
					}
				}, failureCallback);
			}
		}

		public void GetScoredFriends(IFacebook fbProvider, bool includeSelf, System.Action<ScoredFBUser[]> successCallback, System.Action failureCallback)
		{
			bool allScoresCached = true;

			FBUser[] friends = fbProvider.GetFriends();
			if(friends == null) {
				friends = new FBUser[]{};
			}
			List<ScoredFBUser> res = new List<ScoredFBUser>();

			// Self is appended only when GetMe returns a user, and it becomes the last element.
			if(includeSelf && fbProvider.GetMe() != null)
			{
				FBUser[] friendsIncludingSelf = new FBUser[friends.Length+1];
				for(int i=0; i<friends.Length; i++)
				{
					friendsIncludingSelf[i] = friends[i];
				}
				friendsIncludingSelf[friendsIncludingSelf.Length-1] = fbProvider.GetMe();
				friends = friendsIncludingSelf;
			}

			// Stops at the first user without a valid cache entry. The partial results are then
			// cleared and everything is fetched again.
			for (int i = 0; i < friends.Length; i++) {
				ScoreCache cache = GetCached(friends[i].Id);
				if (cache != null) {
					ScoredFBUser scoredUser = new ScoredFBUser();
					scoredUser.Id = friends[i].Id;
					scoredUser.Name = friends[i].Name;
					scoredUser.Score = cache.Score;
					res.Add(scoredUser);
				}
				else {
					allScoresCached = false;
					break;
				}
			}

			// With no friends and includeSelf false, the loop never runs and an empty array is
			// returned without any request.
			if (allScoresCached) {
				res.Sort(new ScoreComparer());
				successCallback.Invoke(res.ToArray());
			} else {
				res.Clear();
				new GetScores(results => {
					UpdateCachesFromDictionary(results);

					// Each returned score is matched to the friend list by id. Scores for users
					// outside the list are dropped, and friends with no returned score are left
					// out of the result.
					foreach(KeyValuePair<string, long> score in results)
					{
						string friendId = score.Key;
						long friendScore = score.Value;
						ScoredFBUser friend = null;
						for (int i = 0; i < friends.Length; i++) {
							if(friends[i].Id == friendId) {
								friend = new ScoredFBUser();
								friend.Id = friends[i].Id;
								friend.Name = friends[i].Name;
								break;
							}
						}
						if(friend != null) {
							friend.Score = friendScore;
							res.Add(friend);
						}
					}

					// ScoreComparer puts the highest score first. List.Sort is unstable, so users
					// with equal scores have no fixed order.
					res.Sort(new ScoreComparer());
					successCallback.Invoke(res.ToArray());
				}, failureCallback);
			}
		}

		private void UpdateCachesFromDictionary(Dictionary<string, long> scores)
		{
			foreach (var score in scores) {
				if(score.Value > 0)
					UpdateCache(score.Key, score.Value);
			}
		}

		/// <summary>
		/// For example, a score of 0 or -5 is ignored here, so that user never gets a cache entry
		/// and is fetched again on every read.
		/// </summary>
		private void UpdateCache(string userId, long score)
		{
			if(score > 0)
			{
				if (_scoreCache.ContainsKey(userId)) {
					_scoreCache[userId].Score = score;
					_scoreCache[userId].Timestamp = TimeUtils.GetTime();
				} else {
					ScoreCache cache = new ScoreCache {Score = score, Timestamp = TimeUtils.GetTime()};
					_scoreCache.Add(userId, cache);
				}
			}
		}

		private ScoreCache GetCached(string userId)
		{
			ScoreCache cache = null;
			if (_scoreCache.ContainsKey(userId) && IsStillValid(_scoreCache[userId]))
				cache = _scoreCache[userId];
				
			return cache;
		}
		
		/// <summary>
		/// For example, with TimeUtils.GetTime in seconds as the constant's summary says, an entry
		/// stamped at 1000 is valid through 4599 and expires at 4600.
		/// </summary>
		private bool IsStillValid(ScoreCache cachedScore){
			return TimeUtils.GetTime() - cachedScore.Timestamp < SCORE_CACHE_EXPIRATION_DURATION;
		}

		private class ScoreComparer : IComparer<ScoredFBUser>
		{
			public ScoreComparer() {}

			/// <summary>
			/// Returns -1 when x has the higher score, which is what puts higher scores first.
			/// </summary>
			public int Compare(ScoredFBUser x, ScoredFBUser y)
			{
				if (x.Score > y.Score)
					return -1;
				if (y.Score > x.Score)
					return 1;
				
				return 0;
			}
		}
		
		private class ScoreCache
		{
			public long Score;
			public long Timestamp;
		}
	}
}
