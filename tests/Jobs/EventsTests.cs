using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace Tests.Jobs
{
	/// <summary>
	/// A fresh start of the game (Tests.GameStart: its own statics) with what the event jobs do on it:
	/// the camp, the board's objects by prefab, taps on them, and the developer console.
	/// </summary>
	public sealed class EventsGame : IDisposable
	{
		public readonly GameStart Game;
		public readonly string Booted;
		/// <summary>Left for the game's next start (a later EventsGame on the same folder).</summary>
		public bool KeepData;
		readonly string m_resources;

		/// <summary>
		/// A start with the live event record the project ships (Resources/LiveEvent.txt, which the Mock backend
		/// serves), or another one as the server would schedule it: the project's Resources/ copied for this
		/// start with that shipped record (liveEvent: its file), changed by schedule, over LiveEvent.txt.
		/// </summary>
		public EventsGame(string dataPath = null, string liveEvent = null, Action<JObject> schedule = null)
		{
			Game = new GameStart(dataPath);
			if (liveEvent != null || schedule != null)
			{
				string shipped = Game.Get("UnityEngine.EngineLoop", "ResourcesRoot");
				m_resources = Path.Combine(Path.GetTempPath(), "events-res-" + Guid.NewGuid().ToString("N"));
				foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
				{
					string copy = Path.Combine(m_resources, Path.GetRelativePath(shipped, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy);
				}
				JObject record = JObject.Parse(File.ReadAllText(Path.Combine(shipped, liveEvent ?? "LiveEvent.txt")));
				schedule?.Invoke(record);
				File.WriteAllText(Path.Combine(m_resources, "LiveEvent.txt"), record.ToString());
				Game.Set("UnityEngine.EngineLoop", "ResourcesRoot", m_resources);
			}
			Booted = Game.Boot();
		}

		/// <summary>A schedule: the event's teaser, start and end in seconds from now.</summary>
		public static Action<JObject> Runs(long startsIn, long endsIn, Action<JObject> and = null)
		{
			return record =>
			{
				long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				record["TeaserStartDateTimestamp"] = now + startsIn - 3600;
				record["StartDateTimestamp"] = now + startsIn;
				record["EndDateTimestamp"] = now + endsIn;
				and?.Invoke(record);
			};
		}

		public void Dispose()
		{
			Game.Dispose();
			if (!KeepData)
				Game.DeleteData();
			if (m_resources != null)
				try { Directory.Delete(m_resources, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}

		public string Run(params string[] commands) { return Game.Run(commands); }

		public static string At(float x, float y)
		{
			return x.ToString("0.###", CultureInfo.InvariantCulture) + " " + y.ToString("0.###", CultureInfo.InvariantCulture);
		}

		public string Tap(dynamic drawnObject) { return Run("tap " + At((float)drawnObject.X, (float)drawnObject.Y)); }

		/// <summary>The world point of the middle of a cell.</summary>
		public string AtCell(int x, int y)
		{
			dynamic p = Game.Call("Board", "MapGridToWorld", x + 0.5f, y + 0.5f);
			return At((float)p.x, (float)p.y);
		}

		public dynamic Cell(int x, int y) { return Game.Instance("Board").GetCell(x, y, false, false); }

		/// <summary>
		/// A merge as a player makes one: one of the objects of that prefab on the board is dragged onto free
		/// living land where it links up with at least two others.
		/// </summary>
		public string MergeThree(string prefab)
		{
			List<(int x, int y)> at = Game.Objects(prefab).Where(o => o.m_metaCell != null).Select(o => ((int)o.m_metaCell.m_xIndex, (int)o.m_metaCell.m_yIndex)).ToList();
			(int x, int y)[] steps = { (1, 0), (-1, 0), (0, 1), (0, -1) };
			foreach ((int x, int y) c in at)
			{
				HashSet<(int, int)> others = new HashSet<(int, int)>(at.Where(o => o != c));
				foreach ((int x, int y) n in others.SelectMany(o => steps.Select(d => (o.Item1 + d.x, o.Item2 + d.y))).Distinct())
				{
					dynamic cell = Cell(n.x, n.y);
					if (n == c || others.Contains(n) || cell == null || (bool)cell.Occupied || (bool)cell.Dead)
						continue;
					// The objects the dropped one would link up with.
					HashSet<(int, int)> linked = new HashSet<(int, int)>();
					Queue<(int x, int y)> next = new Queue<(int x, int y)>(new[] { n });
					while (next.Count > 0)
					{
						(int x, int y) p = next.Dequeue();
						foreach ((int x, int y) q in steps.Select(d => (p.x + d.x, p.y + d.y)))
							if (others.Contains(q) && linked.Add(q))
								next.Enqueue(q);
					}
					if (linked.Count >= 2)
						return Run("drag " + AtCell(c.x, c.y) + " " + AtCell(n.x, n.y), "wait 3");
				}
			}
			throw new InvalidOperationException("no three " + prefab + " to merge");
		}

		public dynamic InLevelUI { get { return Game.Instance("InLevel_UIEventHandler"); } }

		/// <summary>Taps through the tome tips that are up.</summary>
		public string DismissTips()
		{
			string shown = "";
			for (int i = 0; i < 6 && (bool)InLevelUI.TomeTipWindowComponent.IsShowing; i++)
				shown += Run("click TomeTipWindowComponent");
			return shown;
		}

		/// <summary>Okays the game's queued one-button dialogs (GuiManager's modals), one after the other.</summary>
		public string OkayDialogs()
		{
			string shown = "";
			for (int i = 0; i < 10 && Game.Get("GuiManager", "m_currentModal") != null; i++)
				shown += Run("click MainButton", "frames 30");
			return shown;
		}

		public string EnterCamp() { return Run("click CampButton", "wait 3") + DismissTips(); }
		public string LeaveCamp() { return Run("click Obj_HomeArea_ExitToWorldButton", "wait 3"); }

		public bool ModalShowing(string modalField) { return (bool)GameStart.Field(InLevelUI, modalField).gameObject.activeSelf && IsShowing(GameStart.Field(InLevelUI, modalField)); }

		static bool IsShowing(dynamic component)
		{
			dynamic transition = component.GetComponent(component.GetType().Assembly.GetType("Component_NGUI_UITransition"));
			return transition != null && (bool)transition.IsShowing;
		}

		public int Premium { get { return (int)Game.Get("Currencies", "Premium"); } }

		public dynamic Events { get { return Game.Instance("BrataRen.MergeDragons.GGEventManager"); } }

		/// <summary>A level won from the map, through the developer console's Win; back on the map after the win screens.</summary>
		public string WinLevel(string levelID)
		{
			string shown = Game.EnterLevel(levelID);
			Game.Console.Win();
			for (int i = 0; i < 6 && Game.Scene != "Scene_WorldMap"; i++)
				shown += Run("wait 5", "tap 0 0");
			return shown + Run("wait 2");
		}

		public dynamic MapUI { get { return Game.Instance("WorldMap_UIEventHandler"); } }
	}

	public class EventsTests
	{
		// Job 13 -----------------------------------------------------------------------------------

		[Fact]
		public void Job13_TheTradersDailyRequestFillsFromTheCampAndPaysOutItsBag()
		{
			using EventsGame game = new EventsGame();
			dynamic quests = game.Game.Game.DailyQuestManager;

			// The trader comes on the second visit to the camp.
			game.EnterCamp();
			Assert.False((bool)quests.HasQuest());
			game.LeaveCamp();
			game.EnterCamp();
			game.Run("wait 4");
			game.DismissTips();
			Assert.True((bool)quests.HasQuest());
			dynamic ship = Assert.Single(game.Game.Objects("Kala_Ship"));
			string wanted = (string)quests.quest.activeQuestInfo.requestedItemId;
			int requested = (int)quests.GetRequestItemCount();
			// Play brings what the camp lacks: three of the next smaller objects merge into one more.
			if ((int)quests.GetCountOfRequestedItemAvailableInCamp() < requested)
				game.MergeThree(wanted == "Grass_2" ? "Grass_1" : "Stone_1_Root");
			Assert.Equal(requested, (int)quests.GetCountOfRequestedItemAvailableInCamp());

			// Tapping the ship (the first tap picks it up) opens the request.
			game.Tap(ship);
			game.DismissTips();
			game.Tap(ship);
			Assert.True(game.ModalShowing("DailyQuestModal"));
			Assert.Equal("x" + requested, (string)game.InLevelUI.DailyQuestModal.requestedItemCountLabel.text);
			Assert.True((bool)quests.quest.playerHasLookedAtQuest);

			// Give now: the camp's items fly into the ship, and the request is complete.
			int before = game.Game.Objects(wanted).Count;
			game.Run("click DailyQuestModal/giveNowButton", "wait 3");
			Assert.Equal(requested, (int)quests.GetCollectedItemCount());
			Assert.True((bool)quests.IsCompleted());
			Assert.Equal(before - requested, game.Game.Objects(wanted).Count);

			// Claiming it leaves the trader's bag, with the reward inside; a tap opens it.
			string reward = (string)quests.quest.activeQuestInfo.rewardedItemId;
			int rewardCount = (int)quests.GetRewardItemCount();
			int rewardsBefore = game.Game.Objects(reward).Count;
			game.Tap(ship);
			Assert.True((bool)quests.ShouldShowCompleteQuestButton());
			Assert.True((bool)game.InLevelUI.DailyQuestModal.collectRewardButton.gameObject.activeSelf);
			game.Run("click collectRewardButton", "wait 2");
			Assert.False((bool)quests.HasQuest());
			Assert.Equal(1, (int)quests.GetNumOfHelp());
			dynamic bag = Assert.Single(game.Game.Objects("QuestGiver_Rucksack"));
			game.Tap(bag);
			game.DismissTips();
			if (game.Game.Objects("QuestGiver_Rucksack").Count > 0)
				game.Tap(bag);
			game.Run("wait 3");
			Assert.Empty(game.Game.Objects("QuestGiver_Rucksack"));
			Assert.Equal(rewardsBefore + rewardCount, game.Game.Objects(reward).Count);
			game.Game.NothingWentWrong();
			game.LeaveCamp();
		}

		// Job 21 -----------------------------------------------------------------------------------

		[Fact]
		public void Job21_AMergeInCampOffersItsDupeInAGlassCaseThatGemsBuyAndATapBreaksOpen()
		{
			using EventsGame game = new EventsGame();
			game.EnterCamp();
			// The developer console makes the (small) dupe chance certain.
			game.Game.Console.ToggleAlwaysProgressionDupe();
			game.Game.Console.SetPremium(50);

			game.MergeThree("Grass_1");
			dynamic glassCase = Assert.Single(game.Game.Objects("ProgressionDupe_Case_1x1"));
			dynamic dupes = game.Game.Instance("GGProgressionDupeController");
			string timerId = (string)dupes.GetTimerId(glassCase);
			dynamic timer = game.Game.Call("BrataRen.MergeDragons.GGServices", "GetTimerManager").GetTimer(timerId);
			Assert.Equal("STARTED", timer.Status.ToString());
			Assert.Equal("Grass_2", (string)glassCase.CustomLootBundle.PrefabLoot[0].name);

			// A player taps the case where it shows, on a part that the dragon wandering about does not cover, until
			// it answers.
			void TapUntil(dynamic target, Func<bool> answered)
			{
				for (int i = 0; i < 10 && !answered(); i++)
				{
					(float x, float y) at = new[] { (0f, 0f), (0f, 0.25f), (0f, -0.25f), (0.35f, 0f), (-0.35f, 0f) }
						.Select(d => ((float)target.X + d.Item1, (float)target.Y + d.Item2))
						.Where(p => ReferenceEquals(((IEnumerable)game.Game.Call("Globals", "GetObjectsUnderWorldPoint", p.Item1, p.Item2)).Cast<object>().FirstOrDefault(), (object)target))
						.Concat(new[] { ((float)target.X, (float)target.Y) }).First();
					game.Run("tap " + EventsGame.At(at.x, at.y));
					game.DismissTips();
					game.Run("wait 1");
				}
			}

			// A tap on the case offers its copy for the object's dupe cost.
			TapUntil(glassCase, () => game.ModalShowing("Modal_ProgressionDupeOffer"));
			Assert.True(game.ModalShowing("Modal_ProgressionDupeOffer"));
			Assert.Equal("10", (string)game.InLevelUI.Modal_ProgressionDupeOffer.purchaseButtonLabel.text);

			// Bought: the gems go, the case turns into the bought case, whose tap breaks it open.
			int x = (int)glassCase.m_metaCell.m_xIndex, y = (int)glassCase.m_metaCell.m_yIndex;
			game.Run("click Modal_ProgressionDupeOffer/PurchaseButton", "wait 1");
			Assert.Equal(40, game.Premium);
			Assert.Empty(game.Game.Objects("ProgressionDupe_Case_1x1"));
			dynamic bought = Assert.Single(game.Game.Objects("ProgressionDupe_Case_Purchased_1x1"));
			Assert.True((bool)game.Game.Call("ShopSaveManager", "HasPurchasedProgressionDupe", timerId));
			Assert.Null(game.Game.Call("BrataRen.MergeDragons.GGServices", "GetTimerManager").GetTimer(timerId));
			TapUntil(bought, () => game.Game.Objects("ProgressionDupe_Case_Purchased_1x1").Count == 0);
			game.Run("wait 3");
			Assert.Empty(game.Game.Objects("ProgressionDupe_Case_Purchased_1x1"));
			Assert.Equal("Grass_2", (string)game.Cell(x, y).Occupant.Definition.PrefabName);
			game.Game.NothingWentWrong();
			game.LeaveCamp();
		}

		const long k_day = 24 * 3600;

		/// <summary>The shipped event with its first four thresholds at 1, 2, 3 and 4 (the last stays 100).</summary>
		static void SmallTiers(JObject record)
		{
			for (int i = 0; i < 4; i++)
				record["RewardData"]["Tiers"][i]["Tier"] = i + 1;
		}

		/// <summary>Events open to players who have won Level_Grove_1 (MDConsts.EVENT_UNLOCK_LEVEL).</summary>
		static void WinTheEventUnlockLevel(EventsGame game)
		{
			game.Game.Console.ToggleLevelUnlocks();
			game.WinLevel("Level_Grove_1");
			Assert.Equal(1, (int)game.Game.Level("Level_Grove_1").TimesWon);
		}

		/// <summary>From the map's event button into the event level.</summary>
		static void EnterTheLiveEvent(EventsGame game)
		{
			game.Run("click EventButton");
			game.Run("click LiveEventModal/AffirmativeButton", "wait 3");
			game.DismissTips();
		}

		/// <summary>
		/// A start (its data kept) with SmallTiers, the event entered and a moondust heap tapped in its level: its 5
		/// moondust reach the fourth tier.
		/// </summary>
		static EventsGame FourTiersInOneTap()
		{
			EventsGame first = new EventsGame(schedule: SmallTiers) { KeepData = true };
			WinTheEventUnlockLevel(first);
			EnterTheLiveEvent(first);
			first.Tap(first.Game.Objects("Event_Moondust_2")[0]);
			first.Run("wait 3");
			first.OkayDialogs();
			return first;
		}

		// Job 17 -----------------------------------------------------------------------------------

		[Fact]
		public void Job17_ALiveEventFromTheServerIsEnteredFromTheMapItsCurrencyFillsTheTiersAndItsEndOffersTheNextReward()
		{
			string dataPath;
			// The server schedules the event to start in an hour.
			using (EventsGame first = new EventsGame(schedule: EventsGame.Runs(3600, k_day)) { KeepData = true })
			{
				dataPath = first.Game.DataPath;
				// Before the player has opened events, the map has no event button.
				Assert.NotNull(first.Events.GetCurrentEvent());
				Assert.False((bool)first.MapUI.EventButton.gameObject.activeSelf);
				WinTheEventUnlockLevel(first);

				// Back on the map: the event button counts down to the start and shows the teaser.
				Assert.True((bool)first.MapUI.EventButton.gameObject.activeSelf);
				Assert.StartsWith("Starts in 59 minutes", (string)first.MapUI.EventButton.Label.text);
				first.Run("click EventButton");
				Assert.True((bool)first.MapUI.EventTeaserDialog.timeContainer.activeSelf);
				first.Run("click EventTeaserDialog/AffirmativeButton", "quit");
			}

			// The next start, with the event the project ships (running): the button counts down to the end; it
			// opens the entry popup with one reward disc a tier, the first one highlighted.
			using (EventsGame game = new EventsGame(dataPath) { KeepData = true })
			{
				Assert.StartsWith("Ends in ", (string)game.MapUI.EventButton.Label.text);
				string shown = game.Run("click EventButton");
				Assert.Contains("LiveEventModal", shown);
				dynamic entry = game.MapUI.LiveEventModal;
				Assert.Equal("0/5", (string)entry.progressLabel.text);
				Assert.Equal(5, (int)entry.rewardsContainer.transform.childCount);
				Assert.True((bool)entry.rewardsContainer.transform.GetChild(0).Find("Highlight").gameObject.activeSelf);
				Assert.False((bool)entry.rewardsContainer.transform.GetChild(1).Find("Highlight").gameObject.activeSelf);
				// A disc pressed shows its reward.
				game.Run("click NGUI_LiveEvent_RewardDisc(Clone)#3");
				Assert.Equal("Ember Egg", (string)entry.currentRewardNameLabel.text);

				// Play: into the event level, free.
				int energy = (int)game.Game.Get("Currencies", "Energy");
				game.Run("click LiveEventModal/AffirmativeButton", "wait 3");
				game.DismissTips();
				Assert.Equal("Level_Event_1", (string)game.Game.Game.CurrentLevel.ID);
				Assert.Equal(energy, (int)game.Game.Get("Currencies", "Energy"));
				Assert.True((bool)game.Events.HasEventBeenStarted("Level_Event_1"));
				Assert.True((bool)game.InLevelUI.EventProgressBar.gameObject.activeSelf);

				// A moondust heap's tap pays 5: the first tier (5) is reached and its chest goes home.
				game.Tap(game.Game.Objects("Event_Moondust_2")[0]);
				game.Run("wait 3");
				Assert.Equal(5, (int)game.Events.GetCurrentEventCurrency());
				Assert.Equal("0/10", (string)game.InLevelUI.EventProgressBar.progressLabel.text);
				// Three moondust merge into a heap, which pays 5 more.
				game.MergeThree("Event_Moondust_1");
				game.Tap(game.Game.Objects("Event_Moondust_2").First(o => (int)o.m_metaCell.m_xIndex != 6));
				game.Run("wait 3");
				Assert.Equal(10, (int)game.Events.GetCurrentEventCurrency());
				Assert.Equal(new[] { "Chest_1" }, BringHome(game));
				game.Run("click Obj_NormalLevel_ExitButton", "click WorldButton", "wait 3");
				Assert.Equal("Scene_WorldMap", game.Game.Scene);
				game.Game.NothingWentWrong();
				game.Run("quit");
			}

			// The next start finds the event over (the server's end is past), with fewer than four tiers reached:
			// no event button, no event-over offer, and the event is marked seen.
			using EventsGame over = new EventsGame(dataPath, schedule: EventsGame.Runs(-2 * k_day, -60));
			Assert.False((bool)over.MapUI.EventButton.gameObject.activeSelf);
			Assert.False((bool)over.MapUI.LiveEventModal_EventOver.gameObject.activeSelf);
			Assert.True((bool)over.Events.GetEventSaveDataForCurrentEvent().m_hasUserSeenEventOverPopup);
			Assert.Equal(10, (int)over.Events.GetCurrentEventCurrency());
			over.Game.NothingWentWrong();
		}

		static string[] BringHome(EventsGame game)
		{
			dynamic data = game.Game.Call("BrataRen.MergeDragons.GGSaveLoad", "LoadBringHomeData");
			return data == null ? new string[0] : ((IEnumerable)data.m_drawnObjectsData).Cast<dynamic>().Select(d => (string)d.m_prefabName).ToArray();
		}

		// Job 18 -----------------------------------------------------------------------------------

		[Fact]
		public void Job18_AChallengeOnTheMapIsWonAgainstTheClockForItsRewardAndTheMapThenShowsItsLevel()
		{
			using EventsGame game = new EventsGame();
			game.Game.Console.ToggleLevelUnlocks();
			dynamic location = game.Game.Location("Level_Grove_2");
			Assert.Equal("Level_Grove_2_Challenge", (string)location.ActiveLevelID);

			// The info panel shows the challenge's time limit and reward.
			game.Run("click Loc_Level_Grove_2");
			dynamic panel = game.MapUI.LevelInfoPanel;
			Assert.True((bool)panel.IsShowingFor("Level_Grove_2_Challenge"));
			game.Run("click PlayButton", "wait 3");
			Assert.True((bool)game.Game.Game.CurrentLevel.Data.IsChallenge);

			// The intro shows the goal and the time; the clock is running.
			dynamic intro = game.InLevelUI.Component_NGUI_ModalChallengeIntro;
			Assert.Equal("2m 30s", (string)intro.TimeLimit.text);
			game.Run("click StartButton");
			game.DismissTips();
			dynamic clock = game.Game.Instance("GGChallengeLevelController");
			Assert.InRange((float)clock.TimeLeftInSeconds, 140f, 150f);

			// The goal made in time wins; the victory popup offers the reward, which goes home.
			game.MergeThree("Dreamflower_3");
			for (int i = 0; i < 6 && !(bool)game.InLevelUI.ChallengeVictory.gameObject.activeSelf; i++)
				game.Run("wait 5", "tap 0 0");
			Assert.True((bool)game.InLevelUI.ChallengeVictory.gameObject.activeSelf);
			Assert.Equal("Ember Whelp", (string)game.InLevelUI.ChallengeVictory.RewardDescription.text);
			Assert.Equal("10", (string)game.InLevelUI.ChallengeVictory.GemCost.text);
			game.Run("click ChallengeVictory/OkButton", "wait 4");
			Assert.Equal("Scene_WorldMap", game.Game.Scene);
			Assert.Contains("Dragon_Crimson_1_Root", BringHome(game));

			// Won, the location shows its regular level.
			Assert.Equal(1, (int)game.Game.Level("Level_Grove_2_Challenge").TimesWon);
			Assert.Equal("Level_Grove_2", (string)game.Game.Location("Level_Grove_2").ActiveLevelID);
			game.Game.NothingWentWrong();
		}

		// Job 19 -----------------------------------------------------------------------------------

		[Fact]
		public void Job19_ACompetitionFromTheServerIsPlayedOutScoredOnTheLeaderboardRewardedAndNamed()
		{
			// The competition the project ships, served in place of LiveEvent.txt, ending in an hour.
			using EventsGame game = new EventsGame(liveEvent: "LiveEvent_Competition.txt", schedule: EventsGame.Runs(-3600, 3600)) { KeepData = true };
			Assert.Equal("Level_Event_ScorePuzzle_1", (string)game.Events.GetCompetitionDefinition().levelId);
			WinTheEventUnlockLevel(game);

			// The competition's button shows the lives; a newcomer gets the welcome, whose Enter plays.
			Assert.True((bool)game.MapUI.CompetitionEventButton.gameObject.activeSelf);
			Assert.Equal("5", (string)game.MapUI.CompetitionEventButton.LivesLeftLabel.text);
			game.Run("click CompetitionEventButton");
			Assert.True((bool)game.MapUI.CompetitionWelcome.gameObject.activeSelf);
			game.Run("click CompetitionWelcome/EnterButton", "wait 4");
			Assert.True((bool)game.Events.HasPlayerEnteredCurrentCompetitionEvent());
			Assert.Equal("Level_Event_ScorePuzzle_1", (string)game.Game.Game.CurrentLevel.ID);

			// The generator fills the free play area with the competition's pieces; full, it gives no more.
			dynamic puzzle = game.Game.Instance("BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController");
			dynamic generator = Assert.Single(game.Game.Objects("ScorePuzzle_Generator"));
			game.Tap(generator);
			game.Run("wait 2");
			Assert.Equal(3, game.Game.Objects("Dreamflower_1").Count);
			Assert.False((bool)puzzle.IsPlayAreaFree());
			game.Tap(generator);
			game.Run("wait 2");
			Assert.Equal(3, game.Game.Objects("Dreamflower_1").Count);

			// Pieces put on the sticky board stay; one dropped on its like there merges the three: points.
			List<dynamic> Queue() => game.Game.Objects("Dreamflower_1").Where(p => !(bool)p.m_metaCell.Anchor.IsSticky).ToList();
			string PutOnBoard(dynamic piece, int x) => game.Run("drag " + EventsGame.At((float)piece.X, (float)piece.Y) + " " + game.AtCell(x, 4), "wait 2");
			PutOnBoard(Queue()[0], 0);
			PutOnBoard(Queue()[0], 1);
			Assert.True((bool)game.Cell(0, 4).Occupant.m_metaCell.Anchor.IsSticky);
			PutOnBoard(Queue()[0], 0);
			Assert.Single(game.Game.Objects("Dreamflower_2"));
			int points = (int)game.Game.Game.CurrentLevel.Points;
			Assert.True(points > 0);

			// The board full and no merge left for the queue: no moves; the banner's Finish ends the game and
			// sends the score to the competition's leaderboard under a made-up player name.
			Assert.True((bool)puzzle.IsPlayAreaFree());
			game.Tap(generator);
			game.Run("wait 2");
			PutOnBoard(Queue()[0], 1);
			Assert.False((bool)puzzle.InPlayingState());
			game.Run("click FinishButton", "wait 2");
			Assert.True((bool)puzzle.FinishedTheLevel);
			Assert.Equal(points, (int)game.Events.GetCurrentCompetitionSaveData().m_cumulativeScore);
			Assert.StartsWith("Player", (string)game.Game.Get("BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController", "PlayerName"));

			// Next: the reward wheel, a free spin (landing on the gem wheel's slot gives that wheel's free spin).
			game.Run("click NextButton", "wait 1", "click SpinButton", "wait 6");
			dynamic wheel = game.InLevelUI.CompetitionRewards;
			if ((int)GameStart.Field(wheel, "_result") < 0)
				game.Run("click SpinButton", "wait 6");
			Assert.Equal(200, game.Premium);
			game.Run("click CollectButton", "frames 30");
			string reward = BringHome(game).Last();
			game.OkayDialogs();

			// The first play asks for the player's name for the leaderboard, then the level ends.
			Assert.True(game.ModalShowing("CompetitionSetNameModal"));
			game.Run("type Input Dragonrider", "click SubmitButton", "wait 5");
			Assert.Equal("Dragonrider", (string)game.Game.Get("BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController", "PlayerName"));
			Assert.Equal("Scene_WorldMap", game.Game.Scene);
			Assert.Contains(reward, BringHome(game));

			// Entered, the competition opens its entry, which charges a life a play, and the leaderboard (the
			// Mock backend's board), where the player stands under the name given with the score played.
			game.Run("click CompetitionEventButton", "wait 1");
			dynamic leaderboard = game.MapUI.CompetitionLeaderboardModal.View;
			Assert.Equal("Player #1", (string)leaderboard.items[0].labelName.text);
			Assert.Equal("100", (string)leaderboard.items[0].labelScore.text);
			Assert.Equal("Dragonrider", (string)leaderboard.items[4].labelName.text);
			Assert.Equal(points.ToString(), (string)leaderboard.items[4].labelScore.text);
			int lives = (int)game.Game.Get("Currencies", "Life");
			game.Run("click PositiveLivesUI/EnterButton", "wait 4");
			Assert.Equal(lives - 1, (int)game.Game.Get("Currencies", "Life"));
			Assert.Equal("Level_Event_ScorePuzzle_1", (string)game.Game.Game.CurrentLevel.ID);
			game.Game.NothingWentWrong();
			game.Run("quit");

			// The next start, the server's clock past the competition's end: the camp shows the final results, the
			// player under the name and score set, and the reward for that rank.
			using EventsGame over = new EventsGame(game.Game.DataPath, liveEvent: "LiveEvent_Competition.txt");
			object timers = over.Game.Call("BrataRen.MergeDragons.GGServices", "GetTimerManager");
			timers.GetType().GetField("m_remoteLocalTimeDelta", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(timers, 2 * 3600.0);
			over.EnterCamp();
			dynamic results = over.InLevelUI.CompetitionLeaderboardModal.View;
			Assert.Equal("Dragonrider", (string)results.items[4].labelName.text);
			Assert.Equal(points.ToString(), (string)results.items[4].labelScore.text);
			Assert.Equal("Iron Chest", (string)over.InLevelUI.CompetitionOverModal.RewardItem.rewardDescription.text);
			over.Game.NothingWentWrong();
		}

		// Job 20 -----------------------------------------------------------------------------------

		[Fact]
		public void Job20_TheEventGachaGivesAFreeChestOfWeightedRewardsThenChargesGems()
		{
			using EventsGame game = new EventsGame();
			WinTheEventUnlockLevel(game);
			EnterTheLiveEvent(game);

			// The gacha shows its three tiers from the event's data; the small one is free at first.
			game.Run("click GachaButton");
			dynamic gacha = game.InLevelUI.GachaShop;
			Assert.Equal("0", (string)gacha.costLabel_Small.text);
			Assert.Equal("15", (string)gacha.costLabel_Medium.text);
			Assert.Equal("20-30", (string)gacha.resourceRewardCountLabel_Large.text);

			// The free pull: a wooden chest holding 2-4 moondust and 1-2 draws of the small tier's rewards.
			int gems = game.Premium;
			game.Run("click SmallGachaButton", "wait 2");
			Assert.Equal(gems, game.Premium);
			dynamic chest = Assert.Single(game.Game.Objects("Chest_1"));
			List<string> loot = ((IEnumerable)chest.CustomLootBundle.PrefabLoot).Cast<dynamic>().Select(g => (string)g.name).ToList();
			Assert.InRange(loot.Count(l => l == "Event_Moondust_1"), 2, 4);
			Assert.InRange(loot.Count(l => l == "Grass_2") + loot.Count(l => l == "Magic_Coin_1_Root") / 2, 1, 2);
			Assert.False((bool)game.Game.Call("BrataRen.MergeDragons.GGGachaManager", "IsGachaFree"));

			// The next small pull costs its gems, after the purchase confirmation.
			game.Run("click GachaButton", "click SmallGachaButton");
			Assert.Equal(gems, game.Premium);
			game.Run("click m_confirmButton", "wait 2");
			Assert.Equal(gems - 5, game.Premium);
			Assert.Equal(2, game.Game.Objects("Chest_1").Count);

			// Without the gems no pull is made: the gacha stays open and the game says gems are short.
			game.Game.Console.SetPremium(3);
			game.Run("click GachaButton", "click SmallGachaButton", "frames 5");
			Assert.Equal(3, game.Premium);
			Assert.Equal(2, game.Game.Objects("Chest_1").Count);
			Assert.True((bool)gacha.GetComponent(game.Game.Type("Component_NGUI_UITransition")).IsShowing);
			Assert.NotNull(game.Game.Get("GuiManager", "m_currentModal"));
			game.Game.NothingWentWrong();
		}

		// Job 12: the event timed offer -------------------------------------------------------------

		[Fact]
		public void Job12_TheEventTimedOfferIsBoughtOnlyThroughAPaidStorePurchase()
		{
			using EventsGame game = new EventsGame();
			WinTheEventUnlockLevel(game);
			EnterTheLiveEvent(game);

			// In the event level the offer's button opens it: gems, coins and moondust for the store's price.
			Assert.True((bool)game.InLevelUI.EventTimedOfferButton.activeSelf);
			game.Run("click EventTimedOfferButton");
			dynamic offer = game.InLevelUI.EventTimedOfferModal;
			Assert.True((bool)offer.m_transitioner.IsShowing);
			Assert.Equal("+60", (string)offer.gemAmountLabel.text);
			Assert.Equal("+3000", (string)offer.resourceAmountLabel.text);

			// The store answers unpaid: declined, nothing credited, the offer stays.
			int gems = game.Premium;
			game.Run("click EventTimedOfferModal/PurchaseButton", "wait 1");
			dynamic notes = game.Game.Get("GuiManager", "MessageQueue");
			Assert.StartsWith("OnPurchaseFailed: FAIL. Product: 'event_offer', PurchaseFailureReason: PaymentDeclined", (string)GameStart.Field(notes.Dequeue(), "m_message"));
			game.OkayDialogs();
			Assert.Equal(gems, game.Premium);
			Assert.Equal(0, (int)game.Events.GetCurrentEventCurrency());
			Assert.Empty(BringHome(game));
			Assert.True((bool)game.InLevelUI.EventTimedOfferButton.activeSelf);

			// Paid (the test's own approval): the gems, two treasure gems and the moondust, which fills every tier,
			// whose rewards go home; the offer is gone.
			game.Game.Call("UnityEngine.Purchasing.StandInStore", "ApproveNextPurchase", "event_offer", EconomyGame.Receipt("event_offer"));
			game.Run("click EventTimedOfferButton", "click EventTimedOfferModal/PurchaseButton", "wait 2");
			Assert.Equal(gems + 60, game.Premium);
			Assert.Equal(3000, (int)game.Events.GetCurrentEventCurrency());
			Assert.Equal(new[] { "Treasure_Gem_1", "Treasure_Gem_1", "Chest_1", "Chest_2", "Dragon_Crimson_0", "Chest_3", "Dragon_Crimson_1_Root" }, BringHome(game));
			Assert.False((bool)game.InLevelUI.EventTimedOfferButton.activeSelf);
			game.OkayDialogs();
			game.Game.NothingWentWrong();
		}

		// Rules the event jobs rest on --------------------------------------------------------------

		/// <summary>
		/// A live event's reward tiers come as cumulative thresholds: each tier's width is its threshold minus
		/// the one before, progress is counted inside the tier reached, and past the last threshold the tier
		/// index runs one past the last tier with the bar full (which is what ends the event's rewards).
		/// </summary>
		[Fact]
		public void EventTiersAreCumulativeThresholdsAndProgressIsCountedInsideTheTierReached()
		{
			var tiers = new List<BrataRen.Framework.Services.GameBackend.LiveEvent.LiveEventRewardTierRO>
			{
				new BrataRen.Framework.Services.GameBackend.LiveEvent.LiveEventRewardTierRO(10, "Chest_1"),
				new BrataRen.Framework.Services.GameBackend.LiveEvent.LiveEventRewardTierRO(25, "Chest_2"),
				new BrataRen.Framework.Services.GameBackend.LiveEvent.LiveEventRewardTierRO(60, "Chest_3"),
			};
			var liveEvent = new BrataRen.Framework.Services.GameBackend.LiveEvent.LiveEventRO
			{
				Name = "rule_event", StartDateTimestamp = 0, EndDateTimestamp = 1,
				RewardData = new BrataRen.Framework.Services.GameBackend.LiveEvent.LiveEventRewardRO("r", tiers),
				CustomData = "{\"level_name\":\"Level_Event_1\"}",
			};
			var definition = new BrataRen.MergeDragons.GGEventDefinition(liveEvent);
			Assert.Equal("Level_Event_1", definition.GetLevelId());
			Assert.Equal(new[] { 10, 15, 35 }, definition.GetRewardTierSegments());
			Assert.Equal(3, definition.GetMaxLevel());

			(int level, int points, int width, string reward) At(int currency)
			{
				var p = definition.GetEventProgress(currency);
				return (p.level, p.progressInCurrentTier, p.pointsInCurrentTier, p.rewardId);
			}
			Assert.Equal((0, 0, 10, "Chest_1"), At(0));
			Assert.Equal((0, 9, 10, "Chest_1"), At(9));
			Assert.Equal((1, 0, 15, "Chest_2"), At(10));   // a threshold reached opens the next tier
			Assert.Equal((2, 34, 35, "Chest_3"), At(59));
			Assert.Equal((2, 35, 35, "Chest_3"), At(60));   // the last threshold: the bar is full ...
			Assert.Equal((3, 35, 35, "Chest_3"), At(80));   // ... and beyond it the level runs past the last tier

			// The tiers crossed between two levels, the end one included, none beyond the last.
			Assert.Equal(new[] { "Chest_2", "Chest_3" }, definition.GetRewardTiersBetween(1, 3).Select(t => t.rewardId));
			Assert.Null(definition.GetRewardTierAtIndex(3));
		}

		/// <summary>
		/// The competition's rules: the leaderboard reward is the first whose ranking bound the rank is under
		/// (none past the last), the spinner level is the first score threshold not reached (the last one at
		/// and above it), and each spinner slot draws from its own items at that level (level -1 items fit any
		/// level; an empty slot gets the fallback item).
		/// </summary>
		[Fact]
		public void CompetitionRewardsGoByRankAndTheSpinnerByScoreLevelAndSlot()
		{
			var rewards = new[]
			{
				new BrataRen.MergeDragons.BrataRen.Game.EventsKind2.LeaderboardReward { object_id = "Chest_3", ranking_required = 2 },
				new BrataRen.MergeDragons.BrataRen.Game.EventsKind2.LeaderboardReward { object_id = "Chest_2", ranking_required = 6 },
				new BrataRen.MergeDragons.BrataRen.Game.EventsKind2.LeaderboardReward { object_id = "Chest_1", ranking_required = 21 },
			};
			string RewardFor(int rank) => BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GetRewardFromRank(rewards, rank)?.object_id;
			Assert.Equal("Chest_3", RewardFor(1));
			Assert.Equal("Chest_2", RewardFor(2));
			Assert.Equal("Chest_1", RewardFor(20));
			Assert.Null(RewardFor(21));

			int[] thresholds = { 100, 300, 600 };
			int LevelFor(int score) => BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GetLevelFromScore(thresholds, score);
			Assert.Equal(0, LevelFor(0));
			Assert.Equal(1, LevelFor(100));
			Assert.Equal(2, LevelFor(599));
			Assert.Equal(2, LevelFor(5000));

			SpinnerItem Item(string id, int level, int slot) => new SpinnerItem { object_id = id, weight = 1, level = level, slot = slot };
			var data = new BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGEventCustomData2
			{
				level_thresholds = thresholds,
				standard_spinner_items = new[] { Item("Grass_1", 1, 1), Item("Grass_3", 3, 1), Item("Chest_1", -1, 2) },
			};
			string[] low = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GenerateStandardSpinnerItems(data, 50);
			string[] high = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGCompetitionDefinitionUtils.GenerateStandardSpinnerItems(data, 700);
			Assert.Equal(10, low.Length);
			Assert.Equal(("Grass_1", "Chest_1", "Dreamflower_3"), (low[0], low[1], low[2]));
			Assert.Equal(("Grass_3", "Chest_1"), (high[0], high[1]));
		}

		/// <summary>
		/// Event currency that jumps several tiers grants every tier crossed; an event that ends with four or
		/// more tiers reached offers the next tier's reward for gems (15% of the points it lacks, rounded up),
		/// refused without the gems, once; at the last tier no more currency is taken.
		/// </summary>
		[Fact]
		public void EventCurrencyGrantsEveryTierCrossedAndAnEventOverWithFourTiersOffersTheNextRewardOnce()
		{
			string dataPath;
			using (EventsGame first = FourTiersInOneTap())
			{
				dataPath = first.Game.DataPath;
				// 5 moondust at once cross the first four thresholds (1, 2, 3, 4): four rewards go home.
				Assert.Equal(new[] { "Chest_1", "Chest_2", "Dragon_Crimson_0", "Chest_3" }, BringHome(first));
				Assert.Equal(4, (int)first.Events.GetCurrentEvent().GetEventProgress(5).level);
				first.Run("click Obj_NormalLevel_ExitButton", "click WorldButton", "wait 3");
				first.Run("click CampButton", "wait 3", "quit");
			}

			// Over (the next start, back in the camp): the camp shows the last chance at the fifth reward, 96 - 1
			// points short: 15 gems.
			using EventsGame game = new EventsGame(dataPath, schedule: EventsGame.Runs(-2 * k_day, -60, SmallTiers));
			dynamic over = game.InLevelUI.LiveEventModal_EventOver;
			Assert.True(game.ModalShowing("LiveEventModal_EventOver"));
			Assert.Equal("15", (string)over.ButtonDescription.text);
			game.Game.Console.SetPremium(10);
			game.Run("click LiveEventModal_EventOver/PurchaseButton");
			Assert.Equal(10, game.Premium);
			game.OkayDialogs();
			game.Game.Console.SetPremium(50);
			game.Run("click LiveEventModal_EventOver/PurchaseButton");
			Assert.Equal(35, game.Premium);
			Assert.Equal(101, (int)game.Events.GetCurrentEventCurrency());
			Assert.Contains("Dragon_Crimson_1_Root", BringHome(game));

			// At the last tier, currency is no longer taken.
			Assert.Empty((IEnumerable)game.Events.RecieveEventCurrency(5));
			Assert.Equal(101, (int)game.Events.GetCurrentEventCurrency());

			// The Final Spin, up with the offer: a paid spin, then its doubled rewards are collected.
			Assert.True(game.ModalShowing("LiveEventModal_DoubleItems"));
			game.Game.Console.SetPremium(500);
			game.Run("click LiveEventModal_DoubleItems/PurchaseButtonTransform", "wait 6");
			Assert.Equal(330, game.Premium);
			Assert.True((bool)game.InLevelUI.LiveEventModal_DoubleItems.CollectButton.activeSelf);
			game.Run("click LiveEventModal_DoubleItems/CollectButton", "frames 30");
			game.OkayDialogs();
			Assert.False(game.ModalShowing("LiveEventModal_DoubleItems"));

			// The offer was made once: the next visit to camp does not bring it back.
			game.OkayDialogs();
			game.Run("wait 4");
			game.Run("click Obj_HomeArea_ExitToWorldButton", "wait 3", "click CampButton", "wait 3");
			Assert.False(game.ModalShowing("LiveEventModal_EventOver"));
			game.Game.NothingWentWrong();
		}

		/// <summary>
		/// A player who comes back after the event is over meets the event-over offer on the map; turned down
		/// there (after the "are you sure"), it just closes and the map stays. The camp's Final Spin, turned down
		/// the same way, closes with nothing charged.
		/// </summary>
		[Fact]
		public void TheEventOverOfferAndTheFinalSpinTurnedDownJustClose()
		{
			string dataPath;
			using (EventsGame first = FourTiersInOneTap())
			{
				dataPath = first.Game.DataPath;
				first.Run("click Obj_NormalLevel_ExitButton", "click WorldButton", "wait 3", "quit");
			}

			// The next start, after the event's end: the map shows the offer.
			using EventsGame game = new EventsGame(dataPath, schedule: EventsGame.Runs(-2 * k_day, -60, SmallTiers));
			Assert.Equal("Finished", game.Events.GetCurrentEvent().GetEventState().ToString());
			Assert.True((bool)game.MapUI.LiveEventModal_EventOver.transitioner.IsShowing);
			Assert.Equal("15", (string)game.MapUI.LiveEventModal_EventOver.ButtonDescription.text);
			game.Run("click LiveEventModal_EventOver/CloseButton", "frames 30", "click GreenButton", "wait 2");
			Assert.False((bool)game.MapUI.LiveEventModal_EventOver.transitioner.IsShowing);
			Assert.Equal("Scene_WorldMap", game.Game.Scene);
			Assert.DoesNotContain("Dragon_Crimson_1_Root", BringHome(game));

			int gems = game.Premium;
			game.Run("click CampButton", "wait 3");
			Assert.True(game.ModalShowing("LiveEventModal_DoubleItems"));
			game.Run("click LiveEventModal_DoubleItems/CloseButton", "frames 30", "click GreenButton", "wait 2");
			Assert.False(game.ModalShowing("LiveEventModal_DoubleItems"));
			Assert.Equal(gems, game.Premium);
			game.Game.NothingWentWrong();
		}

		/// <summary>
		/// When a challenge's clock runs out, more time is offered: the first extra minute is free, the next
		/// costs 50 gems; turning it down with the time up ends the try.
		/// </summary>
		[Fact]
		public void AChallengeOutOfTimeOffersAFreeMinuteThenSellsTimeAndEndsWhenTurnedDown()
		{
			using EventsGame game = new EventsGame();
			game.Game.Console.ToggleLevelUnlocks();
			game.Run("click Loc_Level_Grove_2", "click PlayButton", "wait 3", "click StartButton");
			game.DismissTips();
			dynamic clock = game.Game.Instance("GGChallengeLevelController");

			string RunOutOfTime()
			{
				string shown = "";
				for (int i = 0; i < 40 && !(bool)game.InLevelUI.ModalBuyTime.gameObject.activeSelf; i++)
				{
					shown += game.Run("wait 30");
					shown += game.DismissTips();
					// The shop tutorial that the clock's last 30% brings waits for the shop to be opened.
					if (clock.ShopTutorialState.ToString() == "ShowShopButton")
						shown += game.Run("click UberShopButton", "frames 5", "click CloseShopButton", "frames 5");
				}
				return shown;
			}

			RunOutOfTime();
			dynamic buyTime = game.InLevelUI.ModalBuyTime;
			Assert.True((bool)buyTime.SpecialFreeBadge.activeSelf);
			Assert.Equal("+1 minute", (string)buyTime.TimeAddedLabel.text);
			int gems = game.Premium;
			game.Run("click ModalBuyTime/ConfirmButton", "frames 2");
			Assert.Equal(gems, game.Premium);
			Assert.InRange((float)clock.TimeLeftInSeconds, 55f, 60f);

			RunOutOfTime();
			Assert.False((bool)buyTime.SpecialFreeBadge.activeSelf);
			Assert.Equal("50", (string)buyTime.GemCostLabel.text);
			game.Run("click ModalBuyTime/ConfirmButton", "frames 2");
			Assert.Equal(gems - 50, game.Premium);

			RunOutOfTime();
			Assert.Equal("100", (string)buyTime.GemCostLabel.text);
			game.Run("click ModalBuyTime/CancelButton");
			Assert.Equal("Resetting", game.Game.Game.CurrentLevel.State.ToString());
			Assert.Equal(0, (int)game.Game.Level("Level_Grove_2_Challenge").TimesWon);
			game.Game.NothingWentWrong();
		}

		/// <summary>
		/// A dupe offer needs the gems (without them the case stays, unbought), and an offer left until its
		/// time is up takes the case away.
		/// </summary>
		[Fact]
		public void ADupeCaseStaysUnboughtWithoutGemsAndGoesWhenItsTimeIsUp()
		{
			using EventsGame game = new EventsGame();
			game.Game.Set("GGProgressionDupeController", "ExpireSeconds", 2);
			game.EnterCamp();
			game.Game.Console.ToggleAlwaysProgressionDupe();
			game.Game.Console.SetPremium(5);
			game.MergeThree("Grass_1");
			dynamic glassCase = Assert.Single(game.Game.Objects("ProgressionDupe_Case_1x1"));

			for (int i = 0; i < 3 && !game.ModalShowing("Modal_ProgressionDupeOffer"); i++)
				game.Tap(glassCase);
			game.Run("click Modal_ProgressionDupeOffer/PurchaseButton", "frames 5");
			Assert.Equal(5, game.Premium);
			Assert.Single(game.Game.Objects("ProgressionDupe_Case_1x1"));
			Assert.Empty(game.Game.Objects("ProgressionDupe_Case_Purchased_1x1"));
			game.OkayDialogs();

			// Its timer runs on the clock: past its two seconds the case is gone.
			System.Threading.Thread.Sleep(2500);
			game.Run("wait 3");
			Assert.Empty(game.Game.Objects("ProgressionDupe_Case_1x1"));
			game.Game.NothingWentWrong();
			game.LeaveCamp();
		}

		/// <summary>
		/// The daily request is drawn from the quests the player's progress allows (a level won opens the
		/// stone quest), never the previous one twice when another is possible, and a camp visit after the next
		/// day's 07:00 brings a new one.
		/// </summary>
		[Fact]
		public void TheDailyRequestFollowsProgressAvoidsRepeatsAndRefreshesTheNextMorning()
		{
			using EventsGame game = new EventsGame();
			dynamic quests = game.Game.Game.DailyQuestManager;
			game.EnterCamp();
			game.LeaveCamp();
			game.EnterCamp();
			game.Run("wait 4");
			game.DismissTips();
			// No level won: only the grass quest is open, so it comes again.
			Assert.Equal("dq_grass", (string)quests.quest.activeQuestInfo.questId);
			Assert.Equal("dq_grass", (string)quests.ChooseNewQuest().questId);
			Assert.Equal("dq_grass", (string)quests.quest.previousQuestId);
			Assert.False((bool)quests.ShouldRefresh());
			game.LeaveCamp();

			// With a level won, the stone quest opens, and the one just had is left out.
			game.Game.Console.ToggleLevelUnlocks();
			game.WinLevel("Level_Grasslands_1");
			game.EnterCamp();
			Assert.Equal("dq_stone", (string)quests.ChooseNewQuest().questId);
			Assert.Equal("dq_grass", (string)quests.ChooseNewQuest().questId);

			// Refreshed at 06:00 yesterday: 07:00 today has passed, so the next visit brings a new request.
			quests.quest.lastRefreshTime = DateTime.Today.AddDays(-1).AddHours(6);
			Assert.True((bool)quests.ShouldRefresh());
			quests.quest.playerHasLookedAtQuest = true;
			game.LeaveCamp();
			game.EnterCamp();
			Assert.False((bool)quests.ShouldRefresh());
			Assert.False((bool)quests.quest.playerHasLookedAtQuest);
			Assert.Equal("dq_stone", (string)quests.quest.activeQuestInfo.questId);
			game.Game.NothingWentWrong();
			game.LeaveCamp();
		}
	}
}
