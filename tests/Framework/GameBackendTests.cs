/*
 * Drives GameBackendService against its Mock adapters and checks how context flags turn features
 * on and off. Start fills the Context_GameBackend context before creating and starting the
 * service, the same order every test here keeps, and Error captures the message a failure callback
 * receives. The Mock answers its callbacks before each call returns, which is why results are
 * asserted straight after the call. Callbacks of the form ex => throw ex turn any reported failure
 * into a test failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.GameAction;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.Framework.Services.GameBackend.Social;
using BrataRen.Framework.Services.GameBackend.SpecialOffers;
using Xunit;

namespace Tests.Framework
{
    public class GameBackendTests
    {
        /// <summary>
        /// Turning on every flag gives the fullest service. The keys mix plain names and ctx/data/
        /// paths and are used exactly as written.
        /// </summary>
        static readonly string[] AllFeatures = { "ENABLE_PERSISTENCY", "ENABLE_LEADERBOARD", "ENABLE_PLAYER_PROFILE", "ENABLE_SPECIAL_OFFER_SERVICE", "ENABLE_SOCIAL_SERVICE",
            "ctx/data/enableLiveEvents", "ctx/data/enableCommonBackendSubService", "ctx/data/enableGameActionService", "ctx/data/enablePushNotificationService" };

        static GameBackendService Start(string adapter, params string[] features)
        {
            // The social type is always facebook, and the adapter entry is added only when one is
            // given, so passing null starts the service with no adapter entry at all.
            ContextDataBuilder context = ContextBuilder.Create().BeginContext("Context_GameBackend").PutData("SOCIAL_SERVICE_TYPE", "facebook");
            if (adapter != null) context.PutData("gameBackendAdapter", adapter);
            foreach (string feature in features) context.PutData(feature, true);
            GameBackendService backend = new GameBackendService();
            backend.Start();
            return backend;
        }

        static string Error(Action<Action<GameBackendServiceException>> call)
        {
            // The message stays null if the failure callback is never invoked, so a null result
            // means the call reported no error.
            string message = null;
            call(ex => message = ex.Message);
            return message;
        }

        [Fact]
        public void Start_Signs_In_With_The_Mock_And_Tells_Listeners()
        {
            using (new FrameworkTestEnv())
            {
                ContextBuilder.Create().BeginContext("Context_GameBackend").PutData("gameBackendAdapter", "Mock");
                GameBackendService backend = new GameBackendService();
                int signedIn = 0;
                Action listener = () => signedIn++;
                backend.AddListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, listener);
                backend.Start();
                Assert.Equal(1, signedIn);
                Assert.True(backend.IsAuthenticated);
                Assert.True(backend.IsAvailable);

                // Once the listener is removed, a second Authenticate leaves the count at 1.
                backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, listener);
                backend.Authenticate(() => { }, ex => { });
                Assert.Equal(1, signedIn);
                bool? active = null;
                backend.IsPlayerActive((isActive, reason) => active = isActive, ex => { });
                Assert.True(active);
            }
        }

        [Fact]
        public void Remote_Data_Is_Kept_Per_Namespace()
        {
            using (new FrameworkTestEnv())
            {
                GameBackendService backend = Start("Mock", AllFeatures);
                backend.SetData("save", "v1", "player1", () => { }, ex => throw ex);
                // With Namespace set, a null namespace argument falls back to player2, and the
                // stored key becomes player2_save, as the later reads show.
                backend.Namespace = "player2";
                backend.SetData("save", "v2", null, () => { }, ex => throw ex);
                // The overload without a namespace stores plain under its bare key.
                backend.SetData("plain", "v3", () => { }, ex => throw ex);
                string read = null;
                backend.GetData("save", "player1", (ns, key, value) => read = value, ex => throw ex);
                Assert.Equal("v1", read);
                backend.GetData("player2_save", (key, value) => read = value, ex => throw ex);
                Assert.Equal("v2", read);
                Dictionary<string, string> all = null;
                backend.SyncDataWithFacebookAuth("token", data => all = data, ex => throw ex);
                // The sync returns every stored key, the prefixed ones included, and sorting makes
                // the check independent of storage order.
                Assert.Equal(new[] { "plain", "player1_save", "player2_save" }, all.Keys.OrderBy(k => k));

                backend.ClearData("save", "player1", () => { }, ex => throw ex);
                backend.GetData("save", "player1", (ns, key, value) => read = value, ex => throw ex);
                // After ClearData the read callback still runs, now with a null value.
                Assert.Null(read);
            }
        }

        [Fact]
        public void Features_That_Are_Off_Or_Destroyed_Report_Errors()
        {
            using (new FrameworkTestEnv())
            {
                // With no feature flags, each gated call fails through its callback with a fixed
                // message, and the live event and social getters return null.
                GameBackendService backend = Start("Mock");
                Assert.Equal("Persisted database adapter is not set.", Error(e => backend.SetData("k", "v", () => { }, e)));
                Assert.Equal("Player profile adapter is not set.", Error(e => backend.GetPlayerProfileData(p => { }, e)));
                Assert.Equal("Leaderboard is not enabled.", Error(e => backend.GetLeaderboard("lb", l => { }, e)));
                Assert.Equal("Special Offer Service is not enabled.", Error(e => backend.GetSpecialOffer(o => { }, e)));
                Assert.Null(backend.GetLiveEventBackendService());
                Assert.Null(backend.GetSocialManager());
                // The LiveEventService property throws instead, unlike GetLiveEventBackendService,
                // which returns null.
                Assert.Throws<GameBackendServiceException>(() => backend.LiveEventService);

                backend = Start("Mock", AllFeatures);
                // Destroy drops authentication and the adapters even though every feature was on,
                // so calls report the same not-set errors as a service started without them.
                backend.Destroy();
                Assert.False(backend.IsAuthenticated);
                Assert.Equal("Persisted database adapter is not set.", Error(e => backend.SetData("k", "v", () => { }, e)));
                Assert.Equal("Authentication adapter is not set. Try again later.", Error(e => backend.Authenticate(() => { }, e)));
            }
        }

        [Fact]
        public void Mock_Leaderboard_Ranks_By_Score_And_Takes_The_Players_Score()
        {
            using (new FrameworkTestEnv())
            {
                GameBackendService backend = Start("Mock", AllFeatures);
                ILeaderboard board = null;
                backend.GetLeaderboard("weekly", l => board = l, ex => throw ex, 0, false, true);
                Assert.Equal("weekly", board.Name);
                // The Mock board holds four fixed scores and puts the player last with 0 and
                // social user id 5, so ranks run 1 to 5 in score order.
                Assert.Equal(new[] { 100, 80, 75, 60, 0 }, board.Rankings.Select(r => r.Score));
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, board.Rankings.Select(r => r.Rank));
                Assert.True(board.Rankings[4].ItIsMe);
                Assert.Equal("5", board.Rankings[4].SocialUser.Id);

                board.SetScore(90, 1, "Me", new Dictionary<string, string> { { "id", "e1" } }, () => { }, ex => throw ex);
                Ranking me = board.Rankings.Single(r => r.ItIsMe);
                // A score of 90 falls between 100 and 80, which moves the player from rank 5 to 2,
                // and the given name replaces the player's name.
                Assert.Equal(2, me.Rank);
                Assert.Equal("Me", me.PlayerName);
                // Metadata passed as a Func instead of a string dictionary makes SetScore report
                // an error.
                Assert.NotNull(Error(e => board.SetScore(1, 1, "Me", new Func<int>(() => 1), () => { }, e)));
            }
        }

        [Fact]
        public void Mock_Adapters_Answer_Profile_Offers_Actions_Push_And_Social()
        {
            using (FrameworkTestEnv env = new FrameworkTestEnv())
            {
                GameBackendService backend = Start("Mock", AllFeatures);
                PlayerProfileData profile = null;
                backend.SetDisplayName("Ada", true, () => { }, ex => throw ex);
                backend.GetPlayerProfileData(p => profile = p, ex => throw ex);
                Assert.Equal("Ada", profile.DisplayName);

                SpecialOffer offer = null;
                backend.GetSpecialOffer(o => offer = o, ex => throw ex);
                Assert.Equal("xlarge", offer.ProductID);
                Assert.Equal(86400u, offer.Duration);

                GameActionResponse action = null;
                backend.GetGameActionService().Do(new GameActionRequest("click", null), r => action = r, ex => throw ex);
                Assert.NotNull(action.Data);
                string registration = null;
                backend.GetPushNotificationService().RegisterClient("push", id => registration = id, ex => throw ex);
                Assert.Equal("MockRegistrationIdFromClient", registration);

                ISocialAdapter social = (ISocialAdapter)backend.GetSocialManager();
                ISocialUser[] friends = null;
                social.Connect(user => { }, ex => throw ex);
                social.RequestGameFriendList(list => friends = list, ex => throw ex);
                Assert.True(social.IsConnected);
                Assert.Equal(3, friends.Length);

                // No live event record in the Resources folder: no active event.
                string resources = UnityEngine.EngineLoop.ResourcesRoot;
                // Pointing ResourcesRoot at the empty data folder means no live event record is
                // found. The old root is restored before the assertion, so a failed check still
                // leaves it as it was.
                UnityEngine.EngineLoop.ResourcesRoot = env.DataPath;
                string noEvent = null;
                backend.GetLiveEventBackendService().GetActiveLiveEvent(e => { }, ex => noEvent = ex.Message);
                UnityEngine.EngineLoop.ResourcesRoot = resources;
                Assert.NotNull(noEvent);
            }
        }

        [Fact]
        public void Without_A_Chosen_Adapter_Actions_And_Push_Stay_Off_And_Availability_Needs_A_Known_Adapter()
        {
            using (new FrameworkTestEnv())
            {
                GameBackendService backend = Start(null, AllFeatures);
                Assert.True(backend.IsAuthenticated);
                Assert.Null(backend.GetGameActionService());
                Assert.Null(backend.GetPushNotificationService());
                Assert.NotNull(backend.GetLiveEventBackendService());
                // With no adapter name at all, IsAvailable throws some exception, even though
                // authentication succeeded.
                Assert.ThrowsAny<Exception>(() => backend.IsAvailable);

                // The trailing true replaces the adapter entry after Start. IsAvailable then
                // throws GameBackendServiceException specifically, so it reads the name each time
                // it is asked.
                ContextBuilder.Create().BeginContext("Context_GameBackend").PutData("gameBackendAdapter", "Other", true);
                Assert.Throws<GameBackendServiceException>(() => backend.IsAvailable);
            }
        }
    }
}
