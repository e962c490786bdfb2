/*
 * Drives a running game through the GameStart harness and checks startup loading, the world map,
 * entering levels and the camp, boards built from level map files, saves that carry over to the
 * next start, and language handling. Tests send text commands ("click", "wait", "drag", "frames",
 * "screen", "quit") and read or set game members by type and member name through dynamic values,
 * so a renamed member fails only when the test runs. Tests with a single start call DeleteData in
 * a finally block. Tests spanning several starts keep the first start's DataPath, pass it to later
 * GameStart instances so they read the same save, and delete that directory at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace Tests.Jobs
{
	public class StartMapLevelTests
	{
		/// <summary>
		/// k_nextLevel is hidden on a fresh save and shows once k_level has a win; k_camp is the
		/// level entered through CampButton.
		/// </summary>
		const string k_level = "Level_Grasslands_1";
		const string k_nextLevel = "Level_Grasslands_2";
		const string k_camp = "Level_Home";

		/// <summary>Into the first level from the map, past its two tome tip pages.</summary>
		static readonly string[] s_enterFirstLevel = { "click Loc_" + k_level, "click PlayButton", "wait 1", "click TomeTipWindowComponent", "click TomeTipWindowComponent", "wait 1" };
		/// <summary>
		/// The final wait lets the map scene load, so a command or assertion run straight after
		/// sees Scene_WorldMap.
		/// </summary>
		static readonly string[] s_leaveToMap = { "click Obj_NormalLevel_ExitButton", "click WorldButton", "wait 1" };

		/// <summary>
		/// Keeps only printed lines that start with "loading " and parses the rest of each line
		/// after that 8-character prefix, e.g. "loading 42.5" gives 42.5f. The invariant culture
		/// keeps the decimal point readable while Job30 sets ru-RU or de-DE as the current culture;
		/// a line whose rest is not a number throws and fails the test.
		/// </summary>
		static float[] LoadingSteps(string printed)
		{
			return printed.Split('\n').Where(l => l.StartsWith("loading ")).Select(l => float.Parse(l.Substring(8), CultureInfo.InvariantCulture)).ToArray();
		}

		/// <summary>
		/// Passing "" as printed leaves only the game's own check, since an empty string has no
		/// line to match.
		/// </summary>
		static void NothingWentWrong(GameStart game, string printed)
		{
			game.NothingWentWrong();
			// Fails on any printed line that begins with "! " or "? ", whether it is the first
			// line or follows a newline.
			Assert.DoesNotMatch("(^|\n)[!?] ", printed);
		}

		// Job 1 ------------------------------------------------------------------------------------

		[Fact]
		public void Job1_StartShowsLoadingProgressAndTipsThenTheWorldMap()
		{
			using GameStart game = new GameStart();
			// The finally block removes the save data even when an assertion fails, so later tests
			// start fresh.
			try
			{
				// A loading screen that is slow enough shows a tip every 3.2 s of loading.
				game.Step(3.3f);
				// loader is dynamic, so m_loadingText is resolved by name at run time.
				dynamic loader = game.Get("GameLoader", "Instance");
				string tip = loader.m_loadingText.text;
				// Each stored term is translated, so the tip on screen can be compared with
				// localized text rather than with term keys.
				string[] tips = ((string[])game.Get("GameLoader", "s_loadingTexts")).Select(t => (string)game.Call("I2.Loc.ScriptLocalization", "Get", t)).ToArray();
				Assert.Contains(tip, tips);
				// A tip that still holds its "LoadText/" term key was shown untranslated.
				Assert.DoesNotContain("LoadText/", tip);
				// At 4.3 s the next tip, due at 6.4 s, has not come yet, so the text must be
				// unchanged.
				game.Step(1f);
				Assert.Equal(tip, (string)loader.m_loadingText.text);
				// Clearing the text means that, after the step to 6.6 s, a value found in tips
				// proves a new tip was written.
				loader.m_loadingText.text = "";
				game.Step(2.3f);
				Assert.Contains((string)loader.m_loadingText.text, tips);

				string printed = game.Boot();
				float[] progress = LoadingSteps(printed);
				// Besides being more than ten, the steps must rise strictly; a repeated value
				// fails just as a drop does.
				Assert.True(progress.Length > 10);
				for (int i = 1; i < progress.Length; i++)
					Assert.True(progress[i] > progress[i - 1], "the loading progress went back at " + progress[i]);
				// A range rather than equality allows for float rounding in the last step.
				Assert.InRange(progress.Last(), 99.99f, 100.01f);

				Assert.True((bool)game.Get("Game", "Instance").m_gameDataLoaded);
				Assert.Equal("Scene_WorldMap", game.Scene);
				Assert.Contains("scene Scene_WorldMap  state WorldMap", printed);
				Assert.Contains("text \"1-1: Withered Meadow\"", printed);
				// The loader instance is gone once the map has opened.
				Assert.Null(game.Get("GameLoader", "Instance"));
				NothingWentWrong(game, printed);
			}
			finally { game.DeleteData(); }
		}

		[Fact]
		public void Job1_NextStartResumesTheLevelLeftIn_ButNotALevelLeftForTheMap()
		{
			string data;
			// The first start quits while inside the level, so its save records that level as the
			// one the game was left in.
			using (GameStart first = new GameStart())
			{
				data = first.DataPath;
				first.Boot();
				first.Run(s_enterFirstLevel);
				first.Run("quit");
			}
			// Several starts share one data directory, so the whole directory is deleted
			// recursively at the end.
			try
			{
				using (GameStart second = new GameStart(data))
				{
					string printed = second.Boot();
					Assert.Equal("Scene_Level", second.Scene);
					Assert.Equal(k_level, (string)second.Game.CurrentLevel.ID);
					NothingWentWrong(second, printed);
					// Leaving to the map before quitting means the third start must open on the
					// map, with the level still shown as in progress.
					second.Run(s_leaveToMap);
					second.Run("quit");
				}
				using (GameStart third = new GameStart(data))
				{
					string printed = third.Boot();
					Assert.Equal("Scene_WorldMap", third.Scene);
					Assert.Contains("text \"In progress\"", printed);
					NothingWentWrong(third, printed);
				}
			}
			finally { Directory.Delete(data, true); }
		}

		[Fact]
		public void Job1_ASavedLevelOfAnOlderMapVersionIsDroppedAndTheMapOpens()
		{
			string data;
			using (GameStart first = new GameStart())
			{
				data = first.DataPath;
				first.Boot();
				first.Run(s_enterFirstLevel);
				// Lowering the saved MapVersion by one makes the stored level look older than the
				// map now shipped.
				first.Level(k_level).MapVersion -= 1; // the save is of the map before an update
				first.Run("quit");
			}
			try
			{
				using GameStart second = new GameStart(data);
				// Checked before Boot, so the save file is known to be on disk before the start
				// drops it.
				Assert.True((bool)second.Call("Level", "LevelSaveFileExists", k_level));
				string printed = second.Boot();
				Assert.Equal("Scene_WorldMap", second.Scene);
				Assert.False((bool)second.Call("Level", "LevelSaveFileExists", k_level));
				// With the save gone, the level the game was last left in is cleared to an empty
				// ID.
				Assert.Equal("", (string)second.Game.GamePreviouslyExitedOnLevelID);
				NothingWentWrong(second, printed);
			}
			finally { Directory.Delete(data, true); }
		}

		// Job 2 ------------------------------------------------------------------------------------

		[Fact]
		public void Job2_TappingALocationShowsItsInfo_PlayEntersTheLevel_CampButtonEntersCamp()
		{
			using GameStart game = new GameStart();
			try
			{
				string printed = game.Boot();
				// On a fresh save the first level and the camp are visible and the second level is
				// not.
				Assert.True((bool)game.Location(k_level).gameObject.activeSelf);
				Assert.True((bool)game.Location(k_camp).gameObject.activeSelf);
				Assert.False((bool)game.Location(k_nextLevel).gameObject.activeSelf);
				Assert.DoesNotContain("Stony Hollow", printed);

				dynamic data = game.Level(k_level);
				string shown = game.Run("click Loc_" + k_level);
				Assert.Contains("modals: LevelInfoPanel", shown);
				dynamic panel = game.Get("WorldMap_UIEventHandler", "Instance").LevelInfoPanel;
				Assert.Equal("1-1: Withered Meadow", (string)panel.Label_LevelName.text);
				Assert.Equal("Play", (string)panel.Label_PlayButtonText.text);
				// The panel shows the level's EnergyCost as plain integer text.
				Assert.Equal(((int)data.EnergyCost).ToString(), (string)panel.Label_EnergyCost.text);
				// Loot: the reward of the next wins (the level's eggs stay locked until Level_Grasslands_3 is won).
				Assert.Equal((string)data.GetProgressRewardPrefabName(), (string)panel.DrawnIcon3.PrefabNameOfDrawnObject);
				// The count of wins needed comes from the reward of the next wins, starting at 0.
				Assert.Equal("0 / 2 Wins", (string)panel.Label_ItemsCollected.text);
				Assert.True((bool)panel.RewardsLockIconObj.activeSelf);

				// Energy is read before Play so the drop can be checked to equal EnergyCost
				// exactly.
				int energy = game.Get("Currencies", "Energy");
				game.Run("click PlayButton", "wait 1");
				Assert.Equal("Scene_Level", game.Scene);
				Assert.Equal(k_level, (string)game.Game.CurrentLevel.ID);
				Assert.Equal(energy - (int)data.EnergyCost, (int)game.Get("Currencies", "Energy"));

				game.Run(s_leaveToMap);
				Assert.Equal("Scene_WorldMap", game.Scene);
				game.Run("click CampButton", "wait 1");
				Assert.Equal("Scene_Level", game.Scene);
				Assert.Equal(k_camp, (string)game.Game.CurrentLevel.ID);
				NothingWentWrong(game, "");
			}
			finally { game.DeleteData(); }
		}

		[Fact]
		public void Job2_AWonLevelShowsItsStarsAndUnlocksTheNextLocation()
		{
			using GameStart game = new GameStart();
			try
			{
				game.Boot();
				dynamic data = game.Level(k_level);
				// Writing a win and two stars straight into the level data, then reloading the map
				// and waiting, rebuilds every location from the changed data.
				data.TimesWon = 1;
				data.MaxStarsAchieved = 2;
				game.Game.Request_LoadWorldMap(false);
				game.Run("wait 1");

				Assert.True((bool)game.Location(k_nextLevel).gameObject.activeSelf);
				// One win unlocks only the next location, not the one after it.
				Assert.False((bool)game.Location("Level_Grasslands_3").gameObject.activeSelf);
				// Star pairs are read through the private m_starPairs list of the location's
				// StarSet component.
				dynamic starSet = game.Location(k_level).transform.Find("StarSet").GetComponent(game.Type("Component_MapStarSet"));
				List<dynamic> pairs = ((IEnumerable)GameStart.Field(starSet, "m_starPairs")).Cast<dynamic>().ToList();
				Assert.Equal(3, pairs.Count);
				// With MaxStarsAchieved at 2, only the first two of the three filled stars are
				// active; every unfilled star stays active.
				Assert.Equal(new[] { true, true, false }, pairs.Select(p => (bool)p.Star_Filled.activeSelf).ToArray());
				Assert.All(pairs, p => Assert.True((bool)p.Star_Unfilled.activeSelf));

				string shown = game.Run("click Loc_" + k_level);
				// A level with a win labels its button "Play Again".
				Assert.Equal("Play Again", (string)game.Get("WorldMap_UIEventHandler", "Instance").LevelInfoPanel.Label_PlayButtonText.text);
				// A second tap on the same location closes its panel.
				Assert.Contains("modals: none", game.Run("click Loc_" + k_level));
				NothingWentWrong(game, shown);
			}
			finally { game.DeleteData(); }
		}

		[Fact]
		public void Job2_WithoutEnoughEnergyPlayOffersEnergyAndStaysOnTheMap_AndContinuingCostsMore()
		{
			using GameStart game = new GameStart();
			try
			{
				game.Boot();
				int cost = game.Level(k_level).EnergyCost;
				// One energy short of the cost.
				game.Set("Currencies", "Energy", cost - 1);
				game.Run("click Loc_" + k_level, "click PlayButton", "wait 1");
				Assert.Equal("Scene_WorldMap", game.Scene);
				// Energy is unchanged and a modal is open, so the failed Play charged nothing.
				Assert.Equal(cost - 1, (int)game.Get("Currencies", "Energy"));
				Assert.NotNull(game.Get("GuiManager", "m_currentModal"));

				// A level left unfinished costs one energy more for each time it was left.
				game.Set("Currencies", "Energy", 20);
				// Before the level has ever been left unfinished, the cost to enter is the base
				// EnergyCost.
				Assert.Equal(cost, (int)game.Call("WorldMapManager", "GetEnergyCostToEnter", k_level));
				game.Game.LoadLevel(k_level);
				game.Run("wait 1");
				game.Run(s_leaveToMap);
				game.Run("click Loc_" + k_level);
				dynamic panel = game.Get("WorldMap_UIEventHandler", "Instance").LevelInfoPanel;
				Assert.Equal("Continue", (string)panel.Label_PlayButtonText.text);
				// One unfinished exit raises the cost by one: with an EnergyCost of 3, the panel
				// shows "4" and energy goes from 20 to 16.
				Assert.Equal((cost + 1).ToString(), (string)panel.Label_EnergyCost.text);
				Assert.Equal(cost + 1, (int)game.Call("WorldMapManager", "GetEnergyCostToEnter", k_level));
				game.Run("click PlayButton", "wait 1");
				Assert.Equal(20 - cost - 1, (int)game.Get("Currencies", "Energy"));
			}
			finally { game.DeleteData(); }
		}

		// Job 3 ------------------------------------------------------------------------------------

		/// <summary>The tiles of a layer of a level's map, by board cell (the map's first row is the board's top row).</summary>
		static Dictionary<(int x, int y), int> MapLayer(string map, string layer)
		{
			// Reads Resources/Levels/<map>.tmx; the regex needs the layer's name, width and height
			// attributes in that order, and tiles written as gid attributes. A missing layer
			// leaves group 1 empty, so int.Parse throws.
			string tmx = File.ReadAllText(Path.Combine(RepositoryResources, "Levels", map + ".tmx"));
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(tmx, "<layer name=\"" + layer + "\" width=\"(\\d+)\" height=\"(\\d+)\">(.*?)</layer>", System.Text.RegularExpressions.RegexOptions.Singleline);
			int width = int.Parse(m.Groups[1].Value), height = int.Parse(m.Groups[2].Value);
			// Tile gids come in map order, row by row from the top.
			int[] gids = System.Text.RegularExpressions.Regex.Matches(m.Groups[3].Value, "gid=\"(\\d+)\"").Select(g => int.Parse(g.Groups[1].Value)).ToArray();
			Dictionary<(int, int), int> tiles = new Dictionary<(int, int), int>();
			// Gid 0 is an empty tile and gets no entry. Index i maps to x = i % width and y =
			// height - 1 - i / width; with width 8 and height 10, i = 9 gives (1, 8).
			for (int i = 0; i < gids.Length; i++)
				if (gids[i] != 0)
					tiles[(i % width, height - 1 - i / width)] = gids[i];
			return tiles;
		}

		static string RepositoryResources
		{
			get
			{
				// Walks up from this source file's directory to the first folder holding the
				// solution file and throws if none is found up to the root.
				for (DirectoryInfo d = new DirectoryInfo(Path.GetDirectoryName(SourceFile())); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
						return Path.Combine(d.FullName, "Resources");
				throw new DirectoryNotFoundException("Resources");
			}
		}

		/// <summary>
		/// With no argument, the compiler fills in this file's path at build time, so the lookup
		/// above starts from where the source was compiled.
		/// </summary>
		static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

		/// <summary>
		/// Reads the named list field of the board instance: AllCells by default, or DeadCells.
		/// </summary>
		static IEnumerable<dynamic> Cells(GameStart game, string list = "AllCells")
		{
			return ((IEnumerable)GameStart.Field(game.Get("Board", "Instance"), list)).Cast<dynamic>();
		}

		/// <summary>Every cell of the board: where, dead or alive, and what stands on it.</summary>
		static List<string> BoardState(GameStart game)
		{
			// Each cell becomes text such as "3,4 dead Stone_1_Root"; sorting makes two snapshots
			// equal whatever order the board keeps its cells in.
			return Cells(game).Select(c => (int)c.XIndex + "," + (int)c.YIndex + ((bool)c.Dead ? " dead" : "") + ((bool)c.Occupied ? " " + (string)c.Occupant.Definition.PrefabName : "")).OrderBy(x => x).ToList();
		}

		[Fact]
		public void Job3_ALevelsMapBuildsTheBoard_GroundDeadLandObjectsAndFog()
		{
			using GameStart game = new GameStart();
			try
			{
				game.Boot();
				game.Run("click Loc_" + k_level, "click PlayButton", "wait 1");
				Assert.Equal("Playing", (string)game.Game.CurrentLevel.State.ToString());
				// Both projections turn positions into sorted "x,y" strings, so board cells and
				// map tiles can be compared as arrays.
				Func<IEnumerable<dynamic>, string[]> where = cells => cells.Select(c => (int)c.XIndex + "," + (int)c.YIndex).OrderBy(x => x).ToArray();
				Func<IEnumerable<(int x, int y)>, string[]> tiles = t => t.Select(p => p.x + "," + p.y).OrderBy(x => x).ToArray();
				// Ground tiles give every cell, Death tiles the dead cells, and Entities tiles the
				// occupied cells.
				Assert.Equal(tiles(MapLayer(k_level, "Ground").Keys), where(Cells(game)));
				Assert.Equal(tiles(MapLayer(k_level, "Death").Keys), where(Cells(game, "DeadCells")));
				Assert.Equal(tiles(MapLayer(k_level, "Entities").Keys), where(Cells(game).Where(c => (bool)c.Occupied)));
				Assert.Contains("sprite Cell_Land x64", game.Run("screen"));

				// The camp: land under fog has no cells until its fog clears; every fog area of the map
				// is there, and the key's lock sits where the map puts it.
				game.Run(s_leaveToMap);
				game.Run("click CampButton", "wait 1");
				Assert.Equal(k_camp, (string)game.Game.CurrentLevel.ID);
				Dictionary<(int, int), int> fog = MapLayer(k_camp, "Fog");
				// Open land in the camp is its ground minus fogged tiles, plus the ground of the
				// Level_Home_PlinthOnly map.
				IEnumerable<(int x, int y)> openLand = MapLayer(k_camp, "Ground").Keys.Where(t => !fog.ContainsKey(t)).Concat(MapLayer("Level_Home_PlinthOnly", "Ground").Keys);
				Assert.Equal(tiles(openLand), where(Cells(game)));
				dynamic fogMap = GameStart.Field(game.Get("Board", "Instance"), "m_fogMap");
				Assert.All(fog.Keys, t => Assert.True((bool)fogMap.FoggedAt(t.Item1, t.Item2)));
				// Fog area keys are sorted as strings, so the check does not rest on dictionary
				// order.
				Assert.Equal(new[] { "A", "B", "C", "Key_A" }, ((IEnumerable)fogMap.FogAreas.Keys).Cast<object>().Select(k => k.ToString()).OrderBy(k => k).ToArray());
				// Keyhole cells must sit exactly on the tiles of the Keys layer.
				Assert.Equal(tiles(MapLayer(k_camp, "Keys").Keys), where(Cells(game).Where(c => (bool)c.IsKeyhole)));
				NothingWentWrong(game, "");
			}
			finally { game.DeleteData(); }
		}

		[Fact]
		public void Job3_ASavedLevelComesBackAsItWasLeft()
		{
			using GameStart game = new GameStart();
			try
			{
				game.Boot();
				game.Run(s_enterFirstLevel);
				dynamic stoneCell = Cells(game).First(c => (bool)c.Occupied && (string)c.Occupant.Definition.PrefabName == "Stone_1_Root");
				// Row 4 is picked for the target because the later loot check finds the moved
				// stone again by that row.
				dynamic emptyCell = Cells(game).First(c => (bool)c.EmptyAndAlive && (int)c.YIndex == 4);
				// World coordinates are formatted with the invariant culture so the command always
				// uses a decimal point.
				game.Run(FormattableString.Invariant($"drag {(float)stoneCell.X} {(float)stoneCell.Y} {(float)emptyCell.X} {(float)emptyCell.Y}"), "wait 1");
				Assert.Equal("Stone_1_Root", (string)emptyCell.Occupant.Definition.PrefabName);
				Cells(game, "DeadCells").First().DeathComponent.InstantHeal(1f); // as a merge on it would
				// Two frames let the heal take effect before the board is read.
				game.Run("frames 2");
				List<string> left = BoardState(game);
				Assert.Equal(15, Cells(game, "DeadCells").Count());

				game.Run(s_leaveToMap);
				Assert.Contains("text \"In progress\"", game.Run("screen"));
				game.Run("click Loc_" + k_level, "click PlayButton", "wait 1");
				Assert.Equal(left, BoardState(game));
				Assert.Contains("modals: none", game.Run("screen")); // the level's tome tip was read before
				NothingWentWrong(game, "");

				// A save from before the board shrank holds a cell beyond its edge: that cell is passed over.
				game.Run(s_leaveToMap);
				// Loads the level save, adds a cell at x index 40, beyond the board's edge, and
				// writes the save back before the level is entered again.
				dynamic save = game.Call("BrataRen.MergeDragons.GGSaveLoad", "LoadLevelData", k_level);
				dynamic beyond = Activator.CreateInstance(game.Type("SaveData_Cell"));
				beyond.m_xIndex = 40;
				save.m_boardData.m_cellsData.Add(beyond);
				game.Call("BrataRen.MergeDragons.GGSaveLoad", "SaveLevelData", save, k_level);
				game.Run("click Loc_" + k_level, "click PlayButton", "wait 1");
				Assert.Equal(left, BoardState(game));
				Assert.Empty(game.Exceptions);
				// The out-of-range cell logs exactly one error and throws no exception.
				Assert.Contains("index out of bounds", Assert.Single(game.ErrorMessages));

				// An object's loot comes back whole, though a name saved as prefab loot is of an item
				// that may no longer be prefab loot (as a loot table drops it) and comes back as an entry.
				Func<dynamic> stone = () => Cells(game).First(c => (bool)c.Occupied && (int)c.YIndex == 4 && (string)c.Occupant.Definition.PrefabName == "Stone_1_Root").Occupant;
				dynamic grass = game.Get("MatchObjectDefinition", "Definitions")["Grass_1"];
				// The same grass item goes in twice: once as save data and once as a prefab.
				stone().CustomLootBundle.AddLoot(game.Call("DrawnObject", "Create_SaveData", grass));
				stone().CustomLootBundle.AddLoot(game.Call("PrefabDB", "GetPrefab", "Grass_1"));
				// Set after adding and before leaving, so on reload the prefab-named loot must
				// come back as an entry and not be lost.
				grass.DisallowAsPrefabLoot = true;
				game.Run(s_leaveToMap);
				game.Run("click Loc_" + k_level, "click PlayButton", "wait 1");
				Assert.Equal(2, (int)stone().CustomLootBundle.InstanceLoot.Count);
			}
			finally { game.DeleteData(); }
		}

		// Job 22 -----------------------------------------------------------------------------------

		[Fact]
		public void Job22_PlayerDataDragonsLevelsSettingsTutorialAndMetricsComeBackAtTheNextStart()
		{
			string data;
			int energy, coins, monsters;
			List<string> board, tipsRead;
			using (GameStart first = new GameStart())
			{
				data = first.DataPath;
				first.Boot();
				// Sound, the tap-confirm setting and an ad count are changed so each can be
				// checked after the restart.
				first.Get("AudioManager", "Instance").SoundToggled(false);
				first.Set("Game", "TapConfirmSettingOn", true);
				first.Set("InnerMetrics", "NumAdsWatched", 3);
				first.Run("click CampButton", "wait 1");
				// Owned monsters are counted after entering the camp.
				monsters = first.Get("OwnedMonsterManager", "OwnedMonsters").Count;
				Assert.True(monsters > 0);
				first.Run("click Obj_HomeArea_ExitToWorldButton", "wait 1");
				first.Run(s_enterFirstLevel);
				// Drags between fixed world positions, so the board snapshot differs from the
				// level's starting layout.
				first.Run("drag 7.06 2.61 4 4", "wait 1");
				board = BoardState(first);
				tipsRead = ((IEnumerable)first.Get("TomeTip", "TipsShownBefore")).Cast<string>().ToList();
				Assert.NotEmpty(tipsRead);
				first.Run(s_leaveToMap);
				// Currencies are read after leaving the level, so the entry cost is already taken.
				energy = first.Get("Currencies", "Energy");
				coins = first.Get("Currencies", "Emblems");
				first.Run("quit");
			}
			try
			{
				using GameStart second = new GameStart(data);
				string printed = second.Boot();
				Assert.Equal("Scene_WorldMap", second.Scene);
				Assert.Equal(energy, (int)second.Get("Currencies", "Energy"));
				Assert.Equal(coins, (int)second.Get("Currencies", "Emblems"));
				Assert.Equal(monsters, (int)second.Get("OwnedMonsterManager", "OwnedMonsters").Count);
				Assert.False((bool)second.Get("AudioManager", "Instance").IsSoundOn);
				Assert.True((bool)second.Get("Game", "TapConfirmSettingOn"));
				Assert.Equal(3, (int)second.Get("InnerMetrics", "NumAdsWatched"));
				Assert.Equal(tipsRead, ((IEnumerable)second.Get("TomeTip", "TipsShownBefore")).Cast<string>());
				// Leaving the level once without ending it must be counted as a single unfinished
				// exit.
				Assert.Equal(1, (int)second.Level(k_level).TimesExitedWithoutEnd);
				Assert.True((bool)second.Game.IsCampUnlocked());

				second.Run("click Loc_" + k_level, "click PlayButton", "wait 1");
				Assert.Equal(board, BoardState(second));
				NothingWentWrong(second, printed);
			}
			finally { Directory.Delete(data, true); }
		}

		// Job 30 -----------------------------------------------------------------------------------

		[Fact]
		public void Job30_TextsComeFromTheProjectsTermsAndFollowALanguageChange()
		{
			using GameStart game = new GameStart(systemLanguage: "English");
			try
			{
				game.Boot();
				dynamic name = game.Location(k_level).TextToggler_LevelName;
				// The banner term has its "{#}" placeholder replaced with "1", and that must equal
				// what the toggler reports.
				Assert.Equal(((string)game.Call("I2.Loc.ScriptLocalization", "Get", "Level/Level_Grasslands_1_Banner")).Replace("{#}", "1"), (string)name.GetText());
				Assert.Equal("1-1: Withered Meadow", (string)name.m_textMeshPro.text);
				Assert.True((bool)name.IsTextMeshProActive);

				game.Set("I2.Loc.LocalizationManager", "CurrentLanguage", "Russian");
				// Twenty-five frames give the language change time to reach the map texts before
				// the screen is printed.
				string shown = game.Run("frames 25", "screen");
				// Russian letters are not in the TextMeshPro fonts: the name shows on the Unity text mesh.
				Assert.False((bool)name.IsTextMeshProActive);
				Assert.True((bool)name.IsUnityTextMeshActive);
				Assert.Equal("1-1: Увядший луг", (string)name.m_unityTextObjs[0].text);
				Assert.Contains("text \"1-1: Увядший луг\"", shown);
				game.Run("click Loc_" + k_level);
				Assert.Equal("Играть", (string)game.Get("WorldMap_UIEventHandler", "Instance").LevelInfoPanel.Label_PlayButtonText.text);

				// Switching back to English moves the name back onto the TextMeshPro object.
				game.Set("I2.Loc.LocalizationManager", "CurrentLanguage", "English");
				game.Run("frames 25");
				Assert.True((bool)name.IsTextMeshProActive);
				Assert.Equal("1-1: Withered Meadow", (string)name.m_textMeshPro.text);
			}
			finally { game.DeleteData(); }
		}

		[Fact]
		public void Job30_TheStartKeepsTheLanguageChosenBefore_ElseTakesTheDevicesWhenTheTermsHaveIt_ElseEnglish()
		{
			// Reads the language the game has chosen.
			Func<GameStart, string> language = g => (string)g.Get("I2.Loc.LocalizationManager", "CurrentLanguage");
			string data;
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("ru-RU"); // the sheets' numbers are read the same under any culture
			try
			{
				// With no save and a Russian device, the start picks Russian.
				using (GameStart russianDevice = new GameStart(systemLanguage: "Russian"))
				{
					data = russianDevice.DataPath;
					Assert.Equal("Russian", language(russianDevice));
					russianDevice.Step(3.3f);
					// The loading tip must contain Cyrillic letters, so a translated tip was
					// shown.
					Assert.Matches("[А-я]", (string)russianDevice.Get("GameLoader", "Instance").m_loadingText.text);
					russianDevice.Boot();
					string camp = russianDevice.Run("click CampButton", "wait 3", "screen", "click Obj_HomeArea_ExitToWorldButton", "wait 3");
					Assert.Contains("label \"Ничего не выбрано\"", camp);
					Assert.DoesNotMatch("\"[^\"]*(Script|Shouts|Objects)/", camp); // no term shows as itself
					russianDevice.NothingWentWrong();
					russianDevice.Run("quit");
				}
				// A German device under the de-DE culture, again with no save.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				using (GameStart germanDevice = new GameStart(systemLanguage: "German"))
				{
					// The start settles on English for this device.
					Assert.Equal("English", language(germanDevice));
					germanDevice.Boot();
					// 0.05 must be read with a decimal point under de-DE, where a comma is the
					// decimal separator.
					Assert.Equal(0.05f, (float)germanDevice.Get("MatchObjectDefinition", "Definitions")["Grass_2"].DupeChance);
					// The currency bar reads back the count it writes, a thousand and more too.
					germanDevice.Console.SetPremium(1500);
					// The bar shows a comma-grouped "1,500" though the culture is German.
					Assert.Contains("label \"1,500\"", germanDevice.Run("click CampButton", "wait 3", "screen"));
					germanDevice.NothingWentWrong();
					// Only the German start's data is deleted; data still points to the Russian
					// start's save for the third start.
					germanDevice.DeleteData();
				}
			}
			finally { CultureInfo.CurrentCulture = culture; }
			try
			{
				using (GameStart again = new GameStart(data, systemLanguage: "German"))
				{
					// A saved language choice wins over the device language.
					Assert.Equal("Russian", language(again));
					Assert.Contains("text \"1-1: Увядший луг\"", again.Boot());
				}
			}
			finally { Directory.Delete(data, true); }
		}
	}
}
