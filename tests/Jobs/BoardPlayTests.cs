using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests.Jobs
{
	/// <summary>
	/// A fresh start of the game (Tests.GameStart: its own statics) with the board helpers of the
	/// jobs that play on it: cells by grid index, their world points for the host's drag and tap.
	/// </summary>
	public sealed class BoardGame : IDisposable
	{
		public readonly GameStart Game = new GameStart();

		public BoardGame()
		{
			Game.Boot();
		}

		public void Dispose()
		{
			Game.Dispose();
			Game.DeleteData();
		}

		public string Run(params string[] commands) { return Game.Run(commands); }

		/// <summary>Into the camp from the world map.</summary>
		public string EnterCamp()
		{
			return PastTips(Run("click CampButton", "wait 3"));
		}

		/// <summary>The world point where an object of the board stands.</summary>
		public string PointOf(dynamic obj)
		{
			return ((float)obj.transform.position.x).ToString(CultureInfo.InvariantCulture) + " " + ((float)obj.transform.position.y).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A tap on an object of the board, past a first-time tip it may bring up: on a part of it
		/// that no dragon flying about covers just then, as a player would tap.
		/// </summary>
		public string TapOn(dynamic obj)
		{
			float x = obj.transform.position.x, y = obj.transform.position.y;
			List<dynamic> dragons = ((IEnumerable)Game.Get("Monster", "Monsters")).Cast<dynamic>().ToList();
			(float dx, float dy) free = new[] { (0f, 0f), (-0.3f, -0.2f), (0.3f, -0.2f), (-0.3f, 0.2f), (0.3f, 0.2f) }
				.FirstOrDefault(d => dragons.All(m => Math.Abs((float)m.transform.position.x - (x + d.Item1)) > 0.45f || Math.Abs((float)m.transform.position.y - (y + d.Item2)) > 0.35f));
			return PastTips(Run("tap " + (x + free.dx).ToString(CultureInfo.InvariantCulture) + " " + (y + free.dy).ToString(CultureInfo.InvariantCulture)));
		}

		string PastTips(string shown)
		{
			for (int i = 0; i < 4 && (bool)Game.Instance("InLevel_UIEventHandler").TomeTipWindowComponent.IsShowing; i++)
				shown += Run("click TomeTipWindowComponent");
			return shown + Run("wait 1");
		}

		public dynamic Board { get { return Game.Instance("Board"); } }
		public dynamic Level { get { return Game.Game.CurrentLevel; } }
		public dynamic Cell(int x, int y) { return Board.GetCell(x, y, false, false); }

		/// <summary>The prefab of what stands on the cell, or null.</summary>
		public string On(int x, int y)
		{
			dynamic occupant = Cell(x, y).Occupant;
			return occupant == null ? null : (string)occupant.Definition.PrefabName;
		}

		/// <summary>The world point of the middle of a cell, as the host's commands take it.</summary>
		public string At(int x, int y)
		{
			dynamic p = Game.Call("Board", "MapGridToWorld", x + 0.5f, y + 0.5f);
			return ((float)p.x).ToString("0.###", CultureInfo.InvariantCulture) + " " + ((float)p.y).ToString("0.###", CultureInfo.InvariantCulture);
		}

		/// <summary>A drag from cell to cell, then a second for the object to settle where it was dropped.</summary>
		public string Drag(int x1, int y1, int x2, int y2) { return Run("drag " + At(x1, y1) + " " + At(x2, y2), "wait 1"); }
		public string Tap(int x, int y) { return Run("tap " + At(x, y)); }

		public dynamic Goal(string localID)
		{
			return ((IEnumerable)Level.Data.ActiveStarGoals).Cast<dynamic>().Single(g => (string)g.LocalID == localID);
		}

		/// <summary>A value of one of the game's enums.</summary>
		public dynamic Enum(string type, string name) { return System.Enum.Parse(Game.Type(type), name); }

		public List<dynamic> AllObjects()
		{
			return ((IEnumerable)Game.Call("DrawnObject", "GetAllDrawnObjects")).Cast<dynamic>().ToList();
		}

		/// <summary>What stands on each cell of the board, dragons (which fly about) left out.</summary>
		public Dictionary<(int, int), string> StandingObjects()
		{
			return ((IEnumerable)Board.AllCells).Cast<dynamic>().Where(c => c.Occupant != null && !(bool)c.Occupant.IsAMonster)
				.ToDictionary(c => ((int)c.XIndex, (int)c.YIndex), c => (string)c.Occupant.Definition.PrefabName);
		}

		public int DeadCells { get { return (int)Board.DeadCells.Count; } }
		public int Currency(string name) { return (int)Game.Get("Currencies", name); }
	}

	public class BoardPlayTests
	{
		const string k_level = "Level_Grasslands_1";

		// Job 4 ------------------------------------------------------------------------------------

		[Fact]
		public void Job4_ThreeDraggedTogetherOnWitheredLandMergeHealItAndTheOutputChainsOn()
		{
			using BoardGame game = new BoardGame();
			game.Game.EnterLevel(k_level);
			int dead = game.DeadCells;
			Assert.True((bool)game.Cell(1, 7).Dead);

			// Two sprouts and two grass tufts onto the withered top rows, none merging yet ...
			game.Drag(1, 1, 1, 7);
			game.Drag(3, 1, 2, 7);
			game.Drag(0, 0, 0, 6);
			game.Drag(2, 0, 2, 6);
			Assert.Equal("Grass_2", game.On(2, 7));
			Assert.Equal("Grass_1", game.On(2, 6));
			Assert.Equal(dead, game.DeadCells);

			// ... the third sprout joins them: three merge into a tuft where it was dropped, and that
			// tuft, linked to the other two, merges on into a flower bush: a chain, and its text shows.
			game.Drag(4, 0, 1, 6);
			Assert.Contains("text \"Chain!\"", game.Run("wait 1.5", "screen"));
			game.Run("wait 3.5");
			Assert.Equal("Grass_3", game.On(1, 6));
			Assert.Empty(game.Game.Objects("Grass_1"));
			Assert.Empty(game.Game.Objects("Grass_2"));
			Assert.Equal(3, game.Game.Objects("Grass_3").Count);
			// The land under every merged object lives again.
			foreach ((int x, int y) in new[] { (0, 6), (1, 6), (2, 6), (1, 7), (2, 7) })
				Assert.False((bool)game.Cell(x, y).Dead, "cell " + x + "," + y);
			Assert.Equal(dead - 5, game.DeadCells);
			Assert.True((bool)game.Goal("G1_Heal").Complete);
			Assert.True((bool)game.Goal("G1_Grass2").Complete);
			Assert.False((bool)game.Goal("G1_Grass4").Complete);
			Assert.True((int)game.Level.Points > 0);
			game.Game.NothingWentWrong();
		}

		// Job 5 ------------------------------------------------------------------------------------

		[Fact]
		public void Job5_TapsOpenTheChestHatchTheEggCollectTheCoin_AndANestSellsAfterItsConfirmation()
		{
			using BoardGame game = new BoardGame();
			game.EnterCamp();
			int coins = game.Currency("Emblems");
			int dragons = game.Game.Objects("Dragon_Crimson_1_Root").Count;

			// A copper coin flies to the coin bar.
			game.Tap(1, 1);
			game.Run("wait 2");
			Assert.Null(game.On(1, 1));
			Assert.Equal(coins + 1, game.Currency("Emblems"));

			// The iron chest opens into 3 or 4 things of its loot table (the dragons' harvests aside).
			HashSet<ulong> before = new HashSet<ulong>(game.AllObjects().Select(o => (ulong)o.GUID));
			game.Tap(1, 2);
			game.Run("wait 3");
			Assert.Empty(game.Game.Objects("Chest_2"));
			List<string> loot = game.AllObjects().Where(o => !before.Contains((ulong)o.GUID)).Select(o => (string)o.Definition.PrefabName)
				.Where(p => p != "Life_Essence_Root" && p != "Magic_Coin_1_Root").ToList();
			Assert.InRange(loot.Count, 3, 4);
			Assert.All(loot, p => Assert.Contains(p, new[] { "Magic_Coin_2_Root", "Dragon_Crimson_0", "Premium_1_Root" }));

			// The egg hatches into its dragon.
			game.Tap(10, 3);
			game.Run("wait 3");
			Assert.Empty(game.Game.Objects("Dragon_Crimson_0").Where(e => (int)e.m_metaCell.m_xIndex == 10 && (int)e.m_metaCell.m_yIndex == 3));
			Assert.Equal(dragons + 1, game.Game.Objects("Dragon_Crimson_1_Root").Count);

			// Selling asks first; confirmed, the nest goes for its coins.
			coins = game.Currency("Emblems");
			game.Tap(2, 7);
			Assert.Contains("modals: ModalDialogGeneric2Button", game.Run("click Button_Sell"));
			Assert.Equal("Nest_Crimson_1", game.On(2, 7));
			game.Run("click GreenButton", "wait 2");
			Assert.Empty(game.Game.Objects("Nest_Crimson_1"));
			Assert.Equal(coins + 10, game.Currency("Emblems"));
			game.Game.NothingWentWrong();
		}

		// Job 6 ------------------------------------------------------------------------------------

		[Fact]
		public void Job6_DragonsHarvestByThemselvesAddDragonPowerAndSleepInTheHutWhenTired()
		{
			using BoardGame game = new BoardGame();
			game.EnterCamp();
			int power = (int)game.Game.Get("Monster", "TotalDragonPower");
			dynamic fogGoal = game.Level.FogGoals[game.Enum("FogGroupID", "A")];
			Assert.Equal(power, (int)fogGoal.TimesDoneSoFar);

			// A hatched whelp adds its power, and the fog's dragon power goal counts it.
			game.Tap(10, 3);
			game.Run("wait 3");
			Assert.Equal(power + 1, (int)game.Game.Get("Monster", "TotalDragonPower"));
			Assert.Equal(power + 1, (int)fogGoal.TimesDoneSoFar);

			// Left alone, the whelps harvest the grass tufts: life essence drops beside them, and each
			// harvest spends one of a whelp's actions.
			List<dynamic> whelps = game.Game.Objects("Dragon_Crimson_1_Root");
			int actions = whelps.Sum(w => (int)w.m_workCapacityLeft);
			int coins = game.Game.Objects("Magic_Coin_1_Root").Count;
			game.Run("wait 60");
			Assert.True(game.Game.Objects("Life_Essence_Root").Count + game.Game.Objects("Magic_Coin_1_Root").Count > coins);
			Assert.InRange(whelps.Sum(w => (int)w.m_workCapacityLeft), 0, actions - 1);

			// A hut bought from the build menu goes up as a building site, which the whelps build.
			game.Game.Call("Component_NGUI_BuildMenu", "TriggerBuildMenu");
			dynamic hutRow = ((IEnumerable)game.Game.Get("Component_NGUI_BuildMenu", "NGUI_MenuItems")).Cast<dynamic>()
				.Single(i => (string)GameStart.Field(i, "m_itemDefinition").SaveID == "build_house_1");
			game.Run("click " + game.Game.PathOf(hutRow.m_button.gameObject));
			game.Game.Call("Component_NGUI_BuildMenu", "HideBuildMenu");
			game.Run("frames 2");
			Assert.Single(game.Game.Objects("BuildSite_1x1"));
			for (int i = 0; i < 30 && game.Game.Objects("BuildSite_1x1").Count > 0; i++)
				game.Run("wait 20");
			Assert.Empty(game.Game.Objects("BuildSite_1x1"));
			List<dynamic> huts = game.Game.Objects("MonsterHouse_1");
			Assert.Equal(2, huts.Count);

			// Whelps with all their actions spent go to sleep in a hut.
			foreach (dynamic whelp in whelps)
				whelp.m_workCapacityLeft = 0;
			game.Run("wait 40");
			List<dynamic> sleepers = huts.SelectMany(h => ((IEnumerable)h.Home.Sleepers).Cast<dynamic>()).ToList();
			Assert.Equal(whelps.Count, sleepers.Count);
			foreach (dynamic dragon in sleepers)
				Assert.Equal("Sleep", GameStart.Field(dragon, "MonsterState").ToString());
			game.Game.NothingWentWrong();
		}

		// Job 7 ------------------------------------------------------------------------------------

		[Fact]
		public void Job7_GoalsMetByPlayAndByGemsWinTheLevelWithAllStarsAndItsScoreTier()
		{
			using BoardGame game = new BoardGame();
			game.Game.EnterLevel(k_level);
			dynamic data = game.Level.Data;
			int gems = game.Currency("Premium");
			// A level never won has as its best time the default, a multiple of its good time.
			float defaultBestTime = (float)game.Game.Get("LevelData", "k_goodTimeMultForDefaultBestTime") * (float)data.TimeTarget_Good;
			Assert.True(defaultBestTime > 0);
			Assert.Equal(defaultBestTime, (float)data.BestTime);

			// The heal goal is skipped for its gems from its info panel.
			dynamic heal = game.Goal("G1_Heal");
			game.Run("click GoalButtons_Empty_1", "click SkipQuestPanel", "wait 2");
			Assert.True((bool)heal.Complete);
			Assert.Equal(gems - (int)heal.SkipCostGems, game.Currency("Premium"));
			Assert.Equal("Playing", game.Level.State.ToString());

			// A merge that chains up to the blossom tree: the tuft goal, then the tree, which is
			// also what wins the level.
			game.Drag(3, 1, 2, 2);
			game.Drag(3, 3, 2, 3);
			game.Drag(0, 0, 0, 2);
			game.Drag(2, 0, 0, 1);
			game.Drag(4, 0, 1, 2);
			game.Run("wait 5");
			Assert.Equal("Grass_4", game.On(1, 2));
			Assert.True((bool)game.Goal("G1_Grass2").Complete);
			Assert.True((bool)game.Goal("G1_Grass4").Complete);
			Assert.Equal("Complete", game.Level.State.ToString());

			// The win heals what is left of the withered land, tallies three stars and the score,
			// whose tier is the best score target reached; a tap goes on to the map.
			game.Run("wait 40");
			Assert.Equal(0, game.DeadCells);
			Assert.Equal(3, (int)data.GetNumStarGoalsComplete());
			int points = game.Level.Points;
			string tier = points >= (int)data.ScoreTarget_Epic ? "Epic" : points >= (int)data.ScoreTarget_Great ? "Great" : points >= (int)data.ScoreTarget_Good ? "Good" : "None";
			Assert.NotEqual("None", tier);
			Assert.Equal(tier, GameStart.Field(game.Level, "m_scoreStamp").ToString());
			game.Tap(3, 3);
			game.Run("wait 3");
			Assert.Equal("Scene_WorldMap", game.Game.Scene);
			Assert.Equal(1, (int)data.TimesWon);
			Assert.Equal(3, (int)data.MaxStarsAchieved);
			Assert.Equal(points, (int)data.HighScore);
			Assert.True((float)data.BestTime < defaultBestTime);
			Assert.True((bool)game.Game.Location("Level_Grasslands_2").gameObject.activeSelf);
			game.Game.NothingWentWrong();
		}

		/// <summary>
		/// Once the rewards are unlocked (Level_Grasslands_3 won), a won level offers rewards to take
		/// home; the chosen one waits in an orb in camp, which a tap opens.
		/// </summary>
		[Fact]
		public void Job7_AWinOffersRewardsToBringHome_TheChosenOneLandsInCamp()
		{
			using BoardGame game = new BoardGame();
			game.Game.Level("Level_Grasslands_3").TimesWon = 1;
			game.Game.EnterLevel(k_level);
			game.Drag(3, 1, 2, 2);
			game.Drag(3, 3, 2, 3);
			game.Drag(0, 0, 0, 2);
			game.Drag(2, 0, 0, 1);
			game.Drag(4, 0, 1, 2);
			game.Run("wait 45");
			game.Tap(3, 3);
			game.Run("wait 2");

			List<dynamic> rewards = ((IEnumerable)game.Game.Get("Component_NGUI_BringHomeMenu", "NGUI_MenuItems")).Cast<dynamic>().ToList();
			Assert.NotEmpty(rewards);
			Assert.True((bool)game.Game.Instance("InLevel_UIEventHandler").BringHomeMenu_Container.gameObject.activeSelf);
			dynamic chosen = rewards.First(r => (bool)r.m_free);
			string prefab = chosen.m_drawnObjectDef.PrefabName;
			game.Run("click " + game.Game.PathOf(chosen.gameObject));
			Assert.True((bool)chosen.m_selected);
			game.Run("click DoneButton", "wait 3");
			Assert.Equal("Scene_WorldMap", game.Game.Scene);

			game.EnterCamp();
			int before = game.Game.Objects(prefab).Count;
			dynamic orb = game.AllObjects().Single(o => o.GetComponent(game.Game.Type("LootOrb")) != null);
			game.TapOn(orb);
			game.Run("wait 3");
			Assert.Empty(game.AllObjects().Where(o => o.GetComponent(game.Game.Type("LootOrb")) != null));
			Assert.True(game.Game.Objects(prefab).Count >= before + (int)chosen.m_count);
			game.Game.NothingWentWrong();
		}

		/// <summary>
		/// The land a win heals at the level's end (Level.Update_Complete_HealDeadLand) earns no heal
		/// goal: a level won with its withered land untouched gets the stars of its other goals only.
		/// </summary>
		[Fact]
		public void Job7_TheLandHealedAtTheEndOfAWinCountsForNoGoal()
		{
			using BoardGame game = new BoardGame();
			game.Game.EnterLevel(k_level);
			int dead = game.DeadCells;
			game.Drag(3, 1, 2, 2);
			game.Drag(3, 3, 2, 3);
			game.Drag(0, 0, 0, 2);
			game.Drag(2, 0, 0, 1);
			game.Drag(4, 0, 1, 2);
			Assert.Equal(dead, game.DeadCells);
			game.Run("wait 45");
			Assert.Equal(0, game.DeadCells);
			Assert.False((bool)game.Goal("G1_Heal").Complete);
			game.Tap(3, 3);
			game.Run("wait 3");
			Assert.Equal(2, (int)game.Game.Level(k_level).MaxStarsAchieved);
			game.Game.NothingWentWrong();
		}

		// Job 8 ------------------------------------------------------------------------------------

		[Fact]
		public void Job8_CampKeepsItsObjects_FogClearsWithDragonPower_PremiumLandAndTheCloudLockOpen()
		{
			using BoardGame game = new BoardGame();
			game.EnterCamp();
			dynamic fogMap = game.Board.m_fogMap;
			Func<string, bool> fogged = group => (bool)fogMap.FogAreas.ContainsKey(game.Enum("FogGroupID", group))
				&& !(bool)fogMap.FogAreas[game.Enum("FogGroupID", group)].Unfogged;
			Assert.True(fogged("A") && fogged("B") && fogged("Key_A"));
			int cells = (int)game.Board.AllCells.Count;

			// Hatching the egg brings the dragon power up to fog A's goal: its fog clears and its land
			// comes in.
			game.Tap(10, 3);
			game.Run("wait 3");
			Assert.False(fogged("A"));
			Assert.True((int)game.Board.AllCells.Count > cells);

			// The premium land's goal is met too, so its panel sells it; the store's answer (approved
			// here, as only a test may) unlocks it.
			Assert.True(fogged("B"));
			// A paid purchase ends by hiding the gem menu, which the code only knows once it has been opened.
			game.Game.Call("Component_NGUI_PremiumCurrencyMenu", "TriggerMenu", false);
			game.Run("wait 1");
			game.Game.Call("Component_NGUI_PremiumCurrencyMenu", "HideMenu");
			game.Run("wait 1");
			dynamic label = fogMap.FogAreas[game.Enum("FogGroupID", "B")];
			game.TapOn(label); // the first time, it is selected (and a tip tells of things that stay put)
			game.TapOn(label);
			dynamic panel = game.Game.Instance("InLevel_UIEventHandler").FogGoals_PremiumLand_InfoPanel.GetComponent(game.Game.Type("Component_NGUI_PremiumLand"));
			Assert.True((bool)panel.gameObject.activeSelf);
			Assert.True((bool)panel.PurchaseButton.isEnabled);
			game.Run("click PurchaseButton", "wait 1");
			Assert.True(fogged("B"));
			game.Game.Call("YCoolSDK.ChannelSDK.Common.StandInChannelPay", "ApproveNextPurchase", "2");
			game.TapOn(label);
			game.Run("click PurchaseButton", "wait 2");
			Assert.False(fogged("B"));

			// The cloud fog, tapped, shows the cloud lock's panel (how its key opens it); its close button hides it.
			dynamic cloud = fogMap.FogAreas[game.Enum("FogGroupID", "Key_A")];
			game.TapOn(cloud);
			string shown = game.TapOn(cloud) + game.Run("screen");
			Assert.Matches("modals: .*CloudDungeon_LockInfoPanel_Transitioner", shown);
			Assert.Contains("object MysticCloud_HowToUnlock", shown);
			Assert.Contains("modals: none", game.Run("click CloudDungeon_LockInfoPanel_Transitioner/CloseButton"));

			// The cloud lock's keyhole takes nothing but its key (the stone pile it shows), and opens.
			Assert.True((bool)game.Cell(8, 2).IsLockedKeyhole);
			game.Drag(5, 1, 8, 2);
			Assert.Null(game.On(8, 2));
			game.Drag(8, 7, 8, 2);
			game.Run("wait 2");
			Assert.False(fogged("Key_A"));
			Assert.False((bool)game.Cell(8, 2).IsLockedKeyhole);
			// Opened, it is land like any other.
			game.Drag(8, 2, 9, 2);
			game.Run("drag " + game.PointOf(game.Game.Objects("Stone_1_Root").Single()) + " " + game.At(8, 2), "wait 2");
			Assert.Equal("Stone_1_Root", game.On(8, 2));

			// Three sprouts merged; the camp is left and entered again: all is as it was.
			game.Drag(1, 6, 2, 6);
			game.Run("wait 3");
			Assert.Equal("Grass_2", game.On(2, 6));
			Dictionary<(int, int), string> before = game.StandingObjects();
			int dragons = game.Game.Objects("Dragon_Crimson_1_Root").Count;
			game.Run("click Obj_HomeArea_ExitToWorldButton", "wait 3");
			Assert.Equal("Scene_WorldMap", game.Game.Scene);
			game.EnterCamp();
			Assert.Equal("Grass_2", game.On(2, 6));
			Assert.False(fogged("A") || fogged("B") || fogged("Key_A"));
			// (The dragons fly about and may have dropped something since: what stood, stands.)
			Dictionary<(int, int), string> after = game.StandingObjects();
			Assert.All(before, p => Assert.Equal(p.Value, after.GetValueOrDefault(p.Key)));
			Assert.Equal(dragons, game.Game.Objects("Dragon_Crimson_1_Root").Count);
			game.Game.NothingWentWrong();
		}
	}

	/// <summary>
	/// The first level with its board cleared, for the rule tests below to set out their objects on
	/// the living land (rows 0-5; rows 6-7 are withered). Each test clears the board again.
	/// </summary>
	public sealed class ClearedBoard : IDisposable
	{
		public readonly BoardGame Game = new BoardGame();

		public ClearedBoard()
		{
			Game.Game.EnterLevel("Level_Grasslands_1");
			Clear();
		}

		public void Clear()
		{
			foreach (dynamic obj in Game.AllObjects().Where(o => !(bool)o.IsIcon))
				obj.DestroyDrawnObject_Immediate(Game.Enum("DeathReasonID", "PurposeFulfilled"));
			Game.Run("frames 2");
		}

		public dynamic Place(string prefab, int x, int y)
		{
			dynamic definition = Game.Game.Get("MatchObjectDefinition", "Definitions")[prefab];
			return definition.CreateInMetaCell((dynamic)Activator.CreateInstance(Game.Game.Type("MetaCell"), x, y, 1, 1));
		}

		public void Dispose() { Game.Dispose(); }
	}

	public class BoardPlayRuleTests : IClassFixture<ClearedBoard>
	{
		readonly ClearedBoard m_board;
		BoardGame Game { get { return m_board.Game; } }

		public BoardPlayRuleTests(ClearedBoard board)
		{
			m_board = board;
			board.Clear();
		}

		/// <summary>
		/// Merge tallies (DrawnObject.TryActivateMatch): inputs in threes make one each, five make two,
		/// six, seven and nine have their own splits, and what is left over comes back unmerged.
		/// </summary>
		[Theory]
		[InlineData(3, 1, 0)]
		[InlineData(4, 1, 1)]
		[InlineData(5, 2, 0)]
		[InlineData(6, 2, 0)]
		[InlineData(7, 2, 1)]
		[InlineData(8, 3, 0)]
		[InlineData(9, 3, 0)]
		public void MergingNInputsMakesItsOutputsAndGivesBackTheLeftovers(int inputs, int outputs, int leftovers)
		{
			List<dynamic> stones = Enumerable.Range(0, inputs).Select(i => m_board.Place("Stone_1_Root", i % 6, 1 + i / 6)).ToList();
			Game.Run("frames 2");
			Assert.True((bool)stones[0].TryFindAndTriggerAnyMerges());
			Game.Run("wait 5");
			Assert.Equal(outputs, Game.Game.Objects("Stone_2_Root").Count);
			Assert.Equal(leftovers, Game.Game.Objects("Stone_1_Root").Count);
			Game.Game.NothingWentWrong();
		}

		/// <summary>
		/// The search for partners that a drop makes (MetaCell.FindAvailableMatchesFor_Recursive) goes
		/// from side to side through objects of the same kind only: not across corners, not through
		/// other kinds, and not to objects that are dead or already claimed by another match; what it
		/// finds it claims.
		/// </summary>
		[Fact]
		public void PartnersAreFoundSideBySideThroughTheirOwnKindOnly()
		{
			dynamic requester = m_board.Place("Stone_1_Root", 2, 2);
			m_board.Place("Stone_1_Root", 3, 2);
			m_board.Place("Stone_1_Root", 4, 2);
			m_board.Place("Stone_1_Root", 1, 1);             // only a corner away
			m_board.Place("Grass_1", 2, 3);
			m_board.Place("Stone_1_Root", 2, 4);             // behind the sprout
			dynamic claimed = m_board.Place("Stone_1_Root", 1, 2);
			dynamic behindClaimed = m_board.Place("Stone_1_Root", 0, 2);
			m_board.Place("Stone_1_Root", 4, 3);             // up from (4,2) to the withered land
			m_board.Place("Stone_1_Root", 4, 4);
			m_board.Place("Stone_1_Root", 4, 5);
			dynamic onDeadLand = m_board.Place("Stone_1_Root", 4, 6);
			m_board.Place("Stone_1_Root", 5, 6);             // beside it, on withered land too
			Game.Run("frames 2");
			onDeadLand.TryAddDeathComponents();
			Assert.True((bool)onDeadLand.Dead);
			Assert.True((bool)claimed.TryClaimForMatch(behindClaimed));

			object[] args = { requester.Definition, Activator.CreateInstance(typeof(List<>).MakeGenericType(Game.Game.Type("DrawnObject"))), requester };
			Game.Game.Type("MetaCell").GetMethod("FindAvailableMatchesFor_Recursive").Invoke(requester.m_metaCell, args);
			List<dynamic> partners = ((IEnumerable)args[1]).Cast<dynamic>().ToList();
			Assert.Equal(new[] { "3,2", "4,2", "4,3", "4,4", "4,5" }, partners.Select(p => (int)p.m_metaCell.m_xIndex + "," + (int)p.m_metaCell.m_yIndex).OrderBy(p => p).ToArray());
			Assert.All(partners, p => Assert.Equal("ReservedForMatch", GameStart.Field(p, "MatchState").ToString()));
		}

		/// <summary>
		/// MatchRecipe.GetPrefabsOfOutputs: the default output, a chance drop instead of it or (for
		/// such recipes) beside it, and the default again when a chance drop rolls nothing.
		/// </summary>
		[Fact]
		public void ARecipeGivesItsDefaultOutputOrItsChanceDrops()
		{
			dynamic recipe = Game.Game.Get("MatchObjectDefinition", "Definitions")["Grass_3"].MatchRecipe;
			float chance = recipe.m_chanceOfAChanceDrop;
			bool alsoDefault = recipe.m_defaultDropsEvenIfChanceDrops;
			dynamic dropCount = recipe.m_additionalChanceOutputs.GetRandomElementWeighted().m_dropAmountRange;
			Func<string[]> outputs = () => ((IEnumerable)recipe.GetPrefabsOfOutputs()).Cast<dynamic>().Select(o => (string)o.name).ToArray();
			try
			{
				recipe.m_chanceOfAChanceDrop = 0f;
				Assert.Equal(new[] { "Grass_4" }, outputs());

				recipe.m_chanceOfAChanceDrop = 1f;
				string[] both = outputs();
				Assert.Equal("Grass_4", both[0]);
				Assert.InRange(both.Length, 2, 3);
				Assert.All(both.Skip(1), o => Assert.Equal("Magic_Coin_1_Root", o));

				recipe.m_defaultDropsEvenIfChanceDrops = false;
				Assert.All(outputs(), o => Assert.Equal("Magic_Coin_1_Root", o));

				dropCount.Min = 0;
				dropCount.Max = 0;
				Assert.Equal(new[] { "Grass_4" }, outputs());
				Assert.Contains(Game.Game.ErrorMessages, m => m.Contains("is empty! Returning default item."));
			}
			finally
			{
				recipe.m_chanceOfAChanceDrop = chance;
				recipe.m_defaultDropsEvenIfChanceDrops = alsoDefault;
				dropCount.Min = 1;
				dropCount.Max = 2;
				Game.Game.Get("GuiManager", "MessageQueue").Clear(); // the error expected above
			}
		}
	}
}
