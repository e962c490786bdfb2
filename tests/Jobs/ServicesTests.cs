using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs
{
	/// <summary>One start of the game (Tests.GameStart: statics of its own) that the services tests share.</summary>
	public sealed class ServicesGame : IDisposable
	{
		public readonly GameStart Game = new GameStart();

		public ServicesGame()
		{
			Game.Boot();
		}

		public void Dispose()
		{
			Game.Dispose();
			Game.DeleteData();
		}
	}

	/// <summary>
	/// The services around play (jobs 23-29, 31-37), run from the start of the game: each test begins on the
	/// world map and leaves the game there, with the settings it changed put back.
	/// </summary>
	public class ServicesTests : IClassFixture<ServicesGame>
	{
		readonly GameStart m_game;

		public ServicesTests(ServicesGame start)
		{
			m_game = start.Game;
			DismissDevMessages(); // each test judges the errors of its own steps
			ToWorldMap();
		}

		#region Helpers

		string Run(params string[] commands) { return m_game.Run(commands); }
		Type T(string name) { return m_game.Type(name); }
		dynamic Get(string type, string member) { return m_game.Get(type, member); }
		dynamic Call(string type, string method, params object[] args) { return m_game.Call(type, method, args); }
		object Enum(string type, string value) { return System.Enum.Parse(T(type), value); }
		dynamic Game { get { return m_game.Game; } }
		dynamic Db { get { return Call("BrataRen.MergeDragons.GGServices", "GetDB"); } }
		string GameState { get { return Get("Game", "GameState").ToString(); } }

		/// <summary>The active components of that type in the scene.</summary>
		List<dynamic> Found(string type)
		{
			return ((IEnumerable)Call("UnityEngine.Object", "FindObjectsOfType", T(type))).Cast<dynamic>().ToList();
		}

		/// <summary>The board objects of that prefab (not icons).</summary>
		List<dynamic> Objects(string prefab)
		{
			return Found("DrawnObject").Where(o => o.Definition != null && (string)o.Definition.PrefabName == prefab && o.State.ToString() != "Icon").ToList();
		}

		/// <summary>The texts of the game's current dialog (GuiManager's modal), or null.</summary>
		string Dialog
		{
			get
			{
				dynamic modal = Get("GuiManager", "m_currentModal");
				if (modal == null)
					return null;
				// NGUI colour codes ([RRGGBB] ... [-]) are markup, not text.
				return System.Text.RegularExpressions.Regex.Replace(string.Join(" | ", ((IEnumerable)modal.GetComponentsInChildren(T("UILabel"))).Cast<dynamic>().Select(l => (string)l.text)), "\\[([0-9A-Fa-f]{6}|-)\\]", "");
			}
		}

		/// <summary>What the developer's error overlay holds (GuiManager.ErrorMessage), then the script exceptions.</summary>
		string WhatWentWrong()
		{
			return string.Join("\n", m_game.ErrorMessages) + "\n" + string.Join("\n", m_game.Exceptions.Select(e => e.GetType().Name + ": " + e.Message));
		}

		/// <summary>
		/// The developer's error overlay (a debug build's GuiManager.ErrorMessage) holds back the game's dialogs
		/// until its Okay is pressed; this presses it. Returns the messages it showed.
		/// </summary>
		List<string> DismissDevMessages()
		{
			List<string> shown = m_game.ErrorMessages;
			((dynamic)T("GuiManager").GetField("MessageQueue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			return shown;
		}

		/// <summary>The game's dialogs are closed with their close box until none is left.</summary>
		void CloseDialogs()
		{
			for (int i = 0; i < 10 && (Get("GuiManager", "m_currentModal") != null || Get("GuiManager", "ModalDialogs").Count > 0); i++)
				Run("frames 2", "click CloseBox", "frames 20");
		}

		void ToWorldMap()
		{
			CloseDialogs();
			if (GameState != "WorldMap")
			{
				Game.Request_LoadWorldMap();
				Run("wait 2");
			}
			Assert.Equal("WorldMap", GameState);
		}

		/// <summary>
		/// Into a level or camp from the map (energy topped up with the console), past its level-start tip and a
		/// tip that comes with the entry (the trader's, whose ship comes on the second camp visit).
		/// </summary>
		void EnterLevel(string levelID)
		{
			m_game.Console.SetEnergy(100);
			m_game.EnterLevel(levelID);
			for (int i = 0; i < 4 && (bool)m_game.Instance("InLevel_UIEventHandler").TomeTipWindowComponent.IsShowing; i++)
				Run("click TomeTipWindowComponent", "wait 1");
			Assert.Equal(levelID, (string)Game.CurrentLevel.ID);
		}

		/// <summary>
		/// A callback of the game's delegate type (its types live in the game's load context) that records the
		/// arguments of every call.
		/// </summary>
		static Delegate Recorder(Type delegateType, List<object[]> calls)
		{
			ParameterExpression[] ps = delegateType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression body = Expression.Call(Expression.Constant(calls), typeof(List<object[]>).GetMethod("Add"),
				Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
			return Expression.Lambda(delegateType, body, ps).Compile();
		}

		static string Num(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }

		#endregion

		#region Job 23: cloud save

		/// <summary>
		/// The cloud button opens the cloud settings. A sign-in (the stand-in never signs in, so the test hands on
		/// what a sign-in hands on: an access token) activates the cloud and the current game goes up. The same
		/// account signing in again finds that save: the save-found dialog compares both, keeping the local save
		/// leads to the upload choice, and uploading it over the cloud save says so.
		/// </summary>
		[Fact]
		public void Job23_CloudSave_UploadsTheGame_ThenAMismatchAsksWhichSaveToKeep()
		{
			dynamic cloud = Game.CloudSaveManager;
			string shown = Run("click HUD_Button_CloudSettings", "frames 10");
			Assert.Matches("modals: .*CloudSaveSettingsModal", shown);
			dynamic settings = Found("Modal_CloudSaveSettings").Single();
			Assert.True((bool)settings.Container_NotConnected.activeSelf);
			Assert.Equal("+25", (string)settings.Label_FirstTimeGemBounsAmount.text);
			Run("click CloudSaveSettingsModal/OkayButton", "frames 30");

			Type result = T("BrataRen.MergeDragons.GGCloudSaveManager+Result");
			List<object[]> answers = new List<object[]>();
			Delegate answered = Recorder(typeof(Action<,>).MakeGenericType(result, T("BrataRen.MergeDragons.GGCloudSaveMismatch")), answers);
			try
			{
				Assert.True((bool)cloud.isReady); // the game backend (Mock) authenticated at start
				cloud.Activate("token-of-a-signed-in-player", (dynamic)answered);
				Assert.Equal("Success", answers.Single()[0].ToString());
				Assert.True((bool)cloud.isActive);

				bool? uploaded = null;
				Call("BrataRen.MergeDragons.GGSaveLoad", "CloudSaveAll", (Action<bool>)(ok => uploaded = ok));
				Assert.True(uploaded);
				Assert.NotNull(cloud.lastSuccessfullSync);
				m_game.Instance("HUD_Button_CloudSettings").RefreshVisualState();
				Assert.True((bool)m_game.Instance("HUD_Button_CloudSettings").Container_Connected.activeSelf);

				// Another device of the same player: the cloud now holds a save.
				cloud.Deactivate();
				cloud.Activate("token-of-a-signed-in-player", (dynamic)answered);
				Assert.Equal("Fail_Mismatch", answers.Last()[0].ToString());
				Assert.False((bool)cloud.isActive);
				dynamic mismatch = answers.Last()[1];
				Assert.Equal((int)Get("LevelDataManager", "TotalStarsEarned"), (int)mismatch.remoteMetadata.stars);

				m_game.Instance("WorldMap_UIEventHandler").ShowCloudSaveFoundDialog(mismatch);
				shown = Run("frames 10", "screen");
				Assert.Matches("modals: .*CloudSaveFoundModal", shown);
				dynamic found = m_game.Instance("WorldMap_UIEventHandler").CloudSaveFoundModal;
				Assert.Equal("Stars: " + mismatch.remoteMetadata.stars, (string)found.m_label_starProgress_cloud.text);
				Assert.True((bool)found.m_cloudSaveArea_normal.activeSelf); // saved by this very version

				// Retrieving the cloud save asks twice, then loads it and reloads the game onto the map.
				int goals = (int)Get("GoalManager", "AllGoals").Count;
				Run("click RetrieveCloudSaveButton", "frames 10");
				Assert.Contains("Load Cloud Save", Dialog);
				Run("click GreenButton", "frames 30");
				Run("click GreenButton", "wait 3");
				Assert.True((bool)cloud.isActive, Dialog + WhatWentWrong());
				Assert.Equal("WorldMap", GameState);
				Assert.Equal((int)mismatch.remoteMetadata.stars, (int)Get("LevelDataManager", "TotalStarsEarned"));
				Assert.Equal(goals, (int)Get("GoalManager", "AllGoals").Count); // the goals are made anew, not added twice

				// Keeping the local save instead leads to the upload choice.
				cloud.Deactivate();
				cloud.Activate("token-of-a-signed-in-player", (dynamic)answered);
				Assert.Equal("Fail_Mismatch", answers.Last()[0].ToString());
				m_game.Instance("WorldMap_UIEventHandler").ShowCloudSaveFoundDialog((dynamic)answers.Last()[1]);
				shown = Run("frames 10", "click KeepLocalSaveButton", "frames 30");
				Assert.Contains("CloudSaveUploadChoiceModal", shown);
				Run("click UploadButton", "frames 30");
				Assert.Contains("Upload Now", Dialog);
				Run("click GreenButton", "frames 30");
				Assert.Contains("Your current game is now in the cloud", Dialog);
				Assert.True((bool)cloud.isActive);
			}
			finally
			{
				cloud.Deactivate();
				CloseDialogs();
			}
		}

		/// <summary>
		/// Only errors that say the player is gone deactivate the device; anything else, or a body that does not
		/// parse, is a plain failure. A mismatch whose remote data holds no save cannot be loaded: the player is
		/// told the retrieval failed and the cloud stays off.
		/// </summary>
		[Fact]
		public void CloudSave_DeactivatesOnlyForAMissingPlayer_AndAnEmptyCloudSaveFailsToLoad()
		{
			Type error = T("BrataRen.Framework.Services.GameBackend.GameBackendServiceException");
			Func<string, bool> deactivates = body => (bool)Call("BrataRen.MergeDragons.GGCloudHandler", "ShouldDeactivatePlayer",
				body == null ? Activator.CreateInstance(error, "no body") : Activator.CreateInstance(error, "error", body));
			Assert.True(deactivates("{\"result\":{\"status\":\"error\",\"type\":\"ERROR_PLAYER_NOT_FOUND\"}}"));
			Assert.True(deactivates("{\"result\":{\"type\":\"ERROR_INVALID_PLAYER_ID\"}}"));
			Assert.False(deactivates("{\"result\":{\"type\":\"ERROR_TIMEOUT\"}}"));
			Assert.False(deactivates(null));
			Assert.False((bool)Call("BrataRen.MergeDragons.GGCloudHandler", "HasRemoteSaveData", new Dictionary<string, string> { { "save_data", "x" } }));

			dynamic broken = Activator.CreateInstance(T("BrataRen.MergeDragons.GGCloudSaveMismatch"));
			broken.remoteData = new Dictionary<string, string> { { "save_metadata", "{}" } };
			bool? loaded = null;
			Game.CloudSaveManager.ResolveMismatch(broken, (dynamic)Enum("BrataRen.MergeDragons.GGCloudSaveMismatch+Action", "LoadFromRemote"), (Action<bool>)(ok => loaded = ok));
			Assert.False(loaded);
			Assert.False((bool)Game.CloudSaveManager.isActive);
			m_game.Instance("WorldMap_UIEventHandler").CloudSaveFoundModal.Event_RetrieveCloudSaveFailed();
			Run("frames 10");
			Assert.Equal("Load Failed | Your cloud save could not be loaded. | Okay", Dialog);
			CloseDialogs();
		}

		#endregion

		#region Job 24: settings

		/// <summary>
		/// Child mode sits behind a parental gate: the settings' child mode button opens the dialog, its toggle
		/// asks to type back a code spelled out in words. A wrong code gets a new one; the right one turns child
		/// mode on, and the store button then refuses to open the store. Turning it off again takes the gate too.
		/// </summary>
		[Fact]
		public void Job24_ChildMode_IsBehindTheSpokenCodeGate_AndBlocksTheStore()
		{
			Assert.False((bool)Get("Game", "ChildModeOn"));
			string shown = Run("click ChildModeButton", "frames 10", "screen");
			Assert.Contains("Child mode is now - Off -", shown);
			dynamic gate = m_game.Instance("WorldMap_UIEventHandler").GetComponentInChildren(T("Modal_ChildModeToggle"), true);
			Run("click ToggleButton", "frames 10");
			string firstCode = gate.m_codeLabel.text;
			Assert.Matches("^(zero|one|two|three|four|five|six|seven|eight|nine)( (zero|one|two|three|four|five|six|seven|eight|nine)){3}$", firstCode);

			Run("type CodeInput " + (Code(firstCode) == "0000" ? "1111" : "0000"), "frames 10");
			Assert.False((bool)Get("Game", "ChildModeOn"));
			Assert.Equal("That code is not right. Please try again.", (string)gate.m_bodyLabel.text);

			Run("type CodeInput " + Code((string)gate.m_codeLabel.text), "frames 10");
			try
			{
				Assert.True((bool)Get("Game", "ChildModeOn"));
				Assert.True((Dialog ?? "").StartsWith("Child Mode On"), Dialog + WhatWentWrong());
				Assert.True((bool)m_game.Instance("Component_NGUI_PremiumPurchaseButton").m_childLockIcon.activeSelf);
				CloseDialogs();
				Run("click PremiumPurchaseButton", "frames 10");
				Assert.StartsWith("Child Mode |", Dialog);
				Assert.False((bool)m_game.Instance("WorldMap_UIEventHandler").PremiumMenu_Menu.activeInHierarchy);
				Assert.True((bool)Call("SaveData_Settings", "GetSaveDataObject").m_childModeOn);
				CloseDialogs();

				Run("click ChildModeButton", "frames 10", "click ToggleButton", "frames 10");
				Run("type CodeInput " + Code((string)gate.m_codeLabel.text), "frames 10");
				Assert.False((bool)Get("Game", "ChildModeOn"));
				Assert.StartsWith("Child Mode Off", Dialog);
			}
			finally
			{
				m_game.Set("Game", "ChildModeOn", false);
				CloseDialogs();
			}
		}

		/// <summary>The digits of a code shown as number words, as the player reads them.</summary>
		static string Code(string words)
		{
			string[] names = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
			return string.Concat(words.Split(' ').Select(w => Array.IndexOf(names, w)));
		}

		/// <summary>
		/// The settings' toggles: sound off plays no more sounds, music off mutes the playing track, tap to
		/// confirm makes a chest ask before it opens; the settings are what the game saves.
		/// </summary>
		[Fact]
		public void Job24_SoundMusicAndTapToConfirm_FollowTheirToggles()
		{
			dynamic audio = m_game.Instance("AudioManager");
			dynamic music = m_game.Instance("MusicManager");
			Func<int> players = () => Found("Component_PlayingAudio").Count(p => ((string)p.gameObject.name).StartsWith("AudioPlayer3D"));
			try
			{
				Run("click SoundToggle", "click MusicToggle", "click TapConfirmToggle");
				Assert.False((bool)audio.IsSoundOn);
				Assert.False((bool)music.IsMusicOn);
				Assert.True((bool)music.CurrentMusicSource.mute);
				Assert.Same(music.CurrentMusicSource, Get("MusicManager", "AudioPlayer").m_source);
				Assert.True((bool)Get("Game", "TapConfirmSettingOn"));
				Assert.Equal("Off", (string)Found("ToggleButton").Single(t => (string)t.name == "SoundToggle").m_text.text);
				dynamic saved = Call("SaveData_Settings", "GetSaveDataObject");
				Assert.False((bool)saved.m_soundOn);
				Assert.False((bool)saved.m_musicOn);
				Assert.True((bool)saved.m_tapConfirmOn);

				int before = players();
				audio.Play(audio.SFX_OptionToggleOn);
				Assert.Equal(before, players());

				EnterLevel("Level_Home");
				dynamic chest = Objects("Chest_2").First();
				Run("tap " + Num((float)chest.Root.transform.position.x) + " " + Num((float)chest.Root.transform.position.y + 0.1f));
				dynamic confirm = Found("Component_ConfirmButton").Single();
				Assert.Same(chest, confirm.forObject);
				Assert.Contains(chest, Objects("Chest_2"));
				Run("click NGUI_InWorld_Confirmation(Clone)", "wait 2"); // confirmed, it opens
				Assert.DoesNotContain(chest, Objects("Chest_2"));
				ToWorldMap();

				Run("click SoundToggle", "click MusicToggle", "click TapConfirmToggle");
				Assert.True((bool)audio.IsSoundOn);
				Assert.False((bool)music.CurrentMusicSource.mute);
				Assert.False((bool)Get("Game", "TapConfirmSettingOn"));
				before = players();
				audio.Play(audio.SFX_OptionToggleOn);
				Assert.Equal(before + 1, players());
			}
			finally
			{
				audio.IsSoundOn = true;
				music.MusicToggled(true);
				m_game.Set("Game", "TapConfirmSettingOn", false);
				ToWorldMap();
			}
		}

		#endregion

		#region Jobs 25, 26: dragon names, dragon book and discoveries

		/// <summary>
		/// In camp, with enough dragon power the dragon book button shows; the book lists every dragon with its
		/// power. Tapping a dragon's name opens the naming dialog: a name is kept in quotes and shown in the
		/// book, a profane one is refused with its dialog and the dragon keeps its name.
		/// </summary>
		[Fact]
		public void Job25_Job26_DragonBook_ListsTheDragons_AndNamingRefusesAProfaneName()
		{
			EnterLevel("Level_Home");
			m_game.Console.SpawnObjectType("Dragon_Crimson_2_Root", 2);
			Run("frames 30");
			m_game.Console.SpawnObjectType("Dragon_Crimson_1_Root", 1);
			Run("wait 2");
			Assert.True((int)Get("Monster", "TotalDragonPower") >= 5);
			string shown = Run("click DragonBookButton", "frames 10", "screen");
			Assert.Matches("modals: .*Modal_DragonBook", shown);
			dynamic book = m_game.Instance("InLevel_UIEventHandler").Modal_DragonBook;
			Assert.Equal(Get("Monster", "TotalDragonPower").ToString(), (string)book.m_dragonPowerNumber.text);
			List<dynamic> rows = ((IEnumerable)book.m_grid.GetComponentsInChildren(T("ScrollItem_DragonBookDragon"))).Cast<dynamic>().ToList();
			Assert.Equal((int)Get("Monster", "Monsters").Count, rows.Count);
			Assert.All(rows, r => Assert.Equal("Tap to set a name", (string)r.m_dragonName.text));

			dynamic row = rows[1];
			dynamic dragon = GameStart.Field(row, "m_dragon");
			Run("click " + m_game.PathOf(row.m_dragonName.gameObject), "frames 10");
			Assert.False((bool)book.gameObject.activeSelf);
			Run("type NameInput Puff", "click OkayButton", "frames 10");
			Assert.Equal("\"Puff\"", (string)dragon.FirstName);
			Assert.Equal("\"Puff\"", (string)row.m_dragonName.text);
			Assert.True((bool)book.gameObject.activeSelf);

			Run("click " + m_game.PathOf(row.m_dragonName.gameObject), "frames 10", "type NameInput B4dA55", "click OkayButton", "frames 10");
			Assert.Equal("\"Puff\"", (string)dragon.FirstName);
			Assert.True((Dialog ?? "").StartsWith("Name Not Allowed | \"B4dA55\""), Dialog + WhatWentWrong());
			ToWorldMap();
		}

		/// <summary>
		/// Names are judged on a reduced form (lower case, look-alike digits and signs turned into letters, other
		/// signs dropped), refused when any part is on the list, unless the whole name is a known safe one.
		/// </summary>
		[Fact]
		public void DragonNames_AreReducedBeforeTheCheck_AndSafeNamesPass()
		{
			Func<string, bool> profane = name => (bool)Call("ProfanityCheck", "IsProfane", name);
			Assert.True(profane("B4dA55"));
			Assert.True(profane("a.s.s.hat"));
			Assert.False(profane("Cassandra"));
			Assert.True(profane("Cassandra7"));
			Assert.False(profane("a$$"));
			Assert.False(profane("Ember"));
		}

		/// <summary>
		/// An item of a chain made for the first time is a discovery: the HUD's discovery button shows, and it
		/// opens the chain's page with every item of the chain, where a tap on the new item unlocks it and gives its gems.
		/// </summary>
		[Fact]
		public void Job26_ANewChainItem_IsADiscovery_ShownWithItsWholeChain_AndUnlockingItGivesGems()
		{
			EnterLevel("Level_Home");
			dynamic coin = Get("MatchObjectDefinition", "Definitions")["Magic_Coin_2_Root"];
			coin.m_discoveryState = (dynamic)Enum("DiscoveryItemStateID", "NONE");
			dynamic discoveries = Get("Menu_ItemsDiscovered", "NewDiscoveryList");
			discoveries.Clear();
			Run("click ConsoleCommands.SpawnObjectType Magic_Coin_2_Root 1");
			Run("wait 2");
			Assert.Equal("JustDiscoveredAndUnlockable", coin.m_discoveryState.ToString());
			Assert.Equal(1, (int)discoveries.Count);
			Assert.Same(coin, discoveries[0]);
			Assert.True((bool)Get("HUD_Button_Discovery", "Instance").WantsToShow());

			string shown = Run("click DiscoveryHudButton", "frames 10", "screen");
			Assert.Contains("DiscoveryMenu", shown);
			dynamic menu = m_game.Instance("InLevel_UIEventHandler").DiscoveryMenu;
			Assert.Equal("Coins", (string)menu.m_labelChain.text);
			dynamic chain = Get("DiscoveryChain", "DiscoveryChains")["Coins"];
			Assert.Equal(4, (int)chain.ChainSize);
			Assert.Equal("Magic_Coin_4_Root", (string)chain.Chain[3].PrefabName);
			List<dynamic> rows = ((IEnumerable)menu.m_grid.GetComponentsInChildren(T("ScrollItem_ItemDiscovered"))).Cast<dynamic>().ToList();
			Assert.Equal(4, rows.Count);
			Assert.Same(coin, GameStart.Field(rows[1], "m_def"));

			// Unlocking it gives the gems of its level in the chain: for level 2, two of the small size.
			string[] gems = { "Premium_1_Root", "Premium_2_Root", "Premium_3_Root" };
			int[] before = gems.Select(g => Objects(g).Count).ToArray();
			Run("click " + m_game.PathOf(rows[1].gameObject), "wait 2");
			Assert.Equal("Discovered", coin.m_discoveryState.ToString());
			Assert.False((bool)discoveries.Contains(coin));
			Assert.Equal(new[] { before[0] + 2, before[1], before[2] }, gems.Select(g => Objects(g).Count).ToArray());
			Run("click DiscoveryMenu/CloseButton");
			discoveries.Clear();
			ToWorldMap();
		}

		#endregion

		#region Job 27: tome tips

		/// <summary>
		/// The first level opens with its two-page welcome tip: the next page shows its focal object and the
		/// arrow at the goal stars (until a goal is opened), the previous arrow goes back, finishing it records
		/// it; a once-only tip does not come again, until the tutorial is reset. The camp's tome opens its tip.
		/// </summary>
		[Fact]
		public void Job27_TheLevelStartTip_PagesThrough_AndShowsOnlyOnce()
		{
			m_game.Console.ResetTutorial();
			m_game.Console.SetEnergy(100);
			Run("click Loc_Level_Grasslands_1", "click PlayButton", "wait 3");
			dynamic tip = m_game.Instance("InLevel_UIEventHandler").TomeTipWindowComponent;
			Assert.True((bool)tip.IsShowing);
			Assert.Equal("Tip_Welcome", (string)tip.m_currentTomeTip.ID);
			Assert.Equal("1/2", (string)tip.m_label_pageCount.text);
			Assert.False((bool)tip.m_drawnFocalObject.gameObject.activeSelf);

			Assert.DoesNotContain("sprite Arrow_Bounce", Run("screen"));
			Run("click TomeTipWindowComponent");
			Assert.Equal("2/2", (string)tip.m_label_pageCount.text);
			Assert.Equal("Grass Tuft", (string)tip.m_label_focusObject.text);
			Assert.Contains("sprite Arrow_Bounce", Run("screen")); // the page's arrow at the goal stars
			Assert.True((bool)tip.m_obj_doneCheckmark.activeSelf);
			Run("click m_obj_prevArrow");
			Assert.Equal("1/2", (string)tip.m_label_pageCount.text);
			Run("click TomeTipWindowComponent", "click TomeTipWindowComponent", "wait 1");
			Assert.False((bool)tip.IsShowing);
			Assert.Contains("Tip_Welcome", (IEnumerable<string>)Get("TomeTip", "TipsShownBefore"));
			Run("click GoalButtons_Empty_0");
			Assert.DoesNotContain("sprite Arrow_Bounce", Run("screen"));

			ToWorldMap();
			Run("click Loc_Level_Grasslands_1", "click PlayButton", "wait 3");
			Assert.False((bool)m_game.Instance("InLevel_UIEventHandler").TomeTipWindowComponent.IsShowing);
			dynamic welcome = Get("TomeTip", "Tips")["Tip_Welcome"];
			Assert.False((bool)welcome.Show());
			m_game.Console.ResetTutorial();
			Assert.True((bool)welcome.Show());
			Run("click TomeTipWindowComponent", "click TomeTipWindowComponent", "wait 1");
			ToWorldMap();

			// The camp's tome (the camp's tip in the level data) shows a question mark and an arrow until it is read.
			EnterLevel("Level_Home");
			dynamic tome = Objects("TomeTip_Object").Single();
			Assert.True((bool)tome.ObjContainer.m_object.activeSelf);
			Assert.Contains("sprite Arrow_Bounce", Run("screen"));
			Run("tap " + Num((float)tome.transform.position.x) + " " + Num((float)tome.transform.position.y), "wait 1");
			dynamic campTip = m_game.Instance("InLevel_UIEventHandler").TomeTipWindowComponent;
			Assert.True((bool)campTip.IsShowing);
			Assert.Equal("Tip_Camp", (string)campTip.m_currentTomeTip.ID);
			Assert.DoesNotContain("sprite Arrow_Bounce", Run("screen"));
			Run("click TomeTipWindowComponent", "wait 1");
			Assert.False((bool)tome.ObjContainer.m_object.activeSelf);
			ToWorldMap();
		}

		#endregion

		#region Job 28: enemies

		/// <summary>
		/// Level 1-3 has a gloom portal and an onslaught scenario. Left alone, zomblins come through rifts within
		/// the first minutes; a forced spawn opens a rift that lets a zomblin out and goes; the next onslaught wave
		/// brings more. A shooting dragon fires at a zomblin until it falls (a tap sends it at one out of its range),
		/// and the level saves its enemy director all the while.
		/// </summary>
		[Fact]
		public void Job28_Enemies_ComeThroughRiftsAndOnslaughts_AndADragonShootsThemDown()
		{
			int exceptions = m_game.Exceptions.Count;
			m_game.Console.ToggleLevelUnlocks();
			try
			{
				EnterLevel("Level_Grasslands_3");
				EnemiesComeAndADragonShootsThemDown(exceptions);
			}
			finally
			{
				m_game.Console.EnemiesOn();
				ToWorldMap();
				m_game.Console.ToggleLevelUnlocks(); // the map's locked levels hide again
			}
			Assert.False((bool)m_game.Location("Level_Grasslands_3").gameObject.activeSelf);
		}

		void EnemiesComeAndADragonShootsThemDown(int exceptions)
		{
			Assert.True((bool)Game.CurrentLevel.Data.EnemyScenario.HasOnslaughts);
			Assert.Single(Objects("Enemy_Spawn_Nexus_0_Root"));
			dynamic enemies = Get("Enemy", "Enemies");

			// Left alone, the scenario's own timing (fractions of the level's 10-minute good time) brings the
			// first zomblins through rifts within the first minutes.
			for (int i = 0; i < 90 && ((int)enemies.Count == 0 || Objects("Nexus_Zomblin1_Root").Count > 0); i++)
				Run("wait 1");
			int natural = (int)enemies.Count;
			Assert.InRange(natural, 1, 2);

			m_game.Console.ForceAnEnemy();
			Run("frames 2");
			Assert.Single(Objects("Nexus_Zomblin1_Root"));
			Run("wait 6");
			Assert.Empty(Objects("Nexus_Zomblin1_Root"));
			Assert.Equal(natural + 1, (int)enemies.Count);

			m_game.Console.NextOnslaught();
			Run("wait 30");
			Assert.True((int)enemies.Count >= 3, "enemies after a wave: " + enemies.Count);
			dynamic saved = Game.CurrentLevel.GetSaveDataObject();
			Assert.True((bool)saved.m_enemyDirector_exists);
			Assert.True((int)saved.m_enemyDirector.m_onslaughtWave >= 2);

			m_game.Console.EnemiesOff(); // the console sends every enemy to dying and stops the spawns
			Assert.All(((IEnumerable)enemies).Cast<dynamic>(), e => Assert.Equal("Dying", e.State.ToString()));
			Run("wait 8"); // rifts already open still let theirs out
			m_game.Console.ForceAnEnemy();
			Run("wait 6");
			Assert.True((int)enemies.Count >= 1);
			m_game.Console.SpawnObjectType("Dragon_Crimson_2_Root", 1);
			bool shot = false;
			for (int i = 0; i < 1200 && (int)enemies.Count > 0; i++)
			{
				Run("frames 6");
				shot |= Found("Component_Projectile").Count > 0;
				if (i % 100 == 99 && (int)enemies.Count > 0) // a zomblin out of the dragon's range: the player taps it
					Run("tap " + Num((float)enemies[0].transform.position.x) + " " + Num((float)enemies[0].transform.position.y));
			}
			Assert.True(shot);
			Assert.True(0 == (int)enemies.Count, string.Join(", ", ((IEnumerable)enemies).Cast<dynamic>().Select(e => "enemy " + GameStart.Field(e, "EnemyState") + " hp " + e.HP + " at " + e.transform.position))
				+ string.Join(", ", ((IEnumerable)Get("Monster", "Monsters")).Cast<dynamic>().Select(m => " dragon " + GameStart.Field(m, "MonsterState") + " at " + m.transform.position)));
			Assert.Equal("", string.Join("\n", m_game.Exceptions.Skip(exceptions).Select(e => e.GetType().Name + ": " + e.Message)));

		}

		#endregion

		#region Job 29: alarms and notifications

		/// <summary>
		/// Alarm bonuses are an A/B-tested feature (off without a test); with a variant that turns them on, the
		/// camp reaching 10 stars drops an alarm clock, timed by the wall clock, which goes when its time is up.
		/// </summary>
		[Fact]
		public void Job29_ACampAt10Stars_GetsAnAlarmBonus_UntilItsTimeIsUp()
		{
			Assert.False((bool)Get("BrataRen.MergeDragons.MergeDragonsAppConfig", "ALARM_BONUSES_ENABLED"));
			Db.SetString("md__abtestvariantdata", "{\"abonus_enabled\":true}", true);
			Call("BrataRen.MergeDragons.GGABTestUtils", "ReadPersistedABTestConfigToContext");
			try
			{
				Assert.True((bool)Get("BrataRen.MergeDragons.MergeDragonsAppConfig", "ALARM_BONUSES_ENABLED"));
				EnterLevel("Level_Home");
				ToWorldMap(); // the camp's goal set comes from its save
				EnterLevel("Level_Home");
				m_game.Console.AddCampStars(9);
				Run("wait 3");
				Assert.Equal(9, (int)Game.CurrentLevel.Data.GoalsCompleteInAllChains);
				Assert.Empty(Found("Component_AlarmBonus"));
				ToWorldMap();
				EnterLevel("Level_Home");
				Assert.Empty(Found("Component_AlarmBonus"));
				// The tenth star: the player skips the last camp goal for gems, from its info panel.
				List<dynamic> active = ((IEnumerable)Game.CurrentLevel.Data.ActiveStarGoals).Cast<dynamic>().ToList();
				int open = active.FindIndex(g => !(bool)g.Complete);
				string skipped = Run("click GoalButtons_Empty_" + open, "click SkipQuestPanel", "wait 3");
				Assert.True(10 == (int)Game.CurrentLevel.Data.GoalsCompleteInAllChains, open + " " + string.Join(",", active.Select(g => (string)g.LocalID + ":" + g.Complete + ":" + g.SkipCostGems)) + skipped + WhatWentWrong());
				dynamic alarm = Found("Component_AlarmBonus").Single();
				Assert.Equal("alarm_bonus_1", (string)alarm.alarmClock.id);
				Assert.InRange((float)alarm.GetTimeRemaining(), 30 * 60 - 60, 30 * 60);
				Assert.NotNull(alarm.drawnObject.GetComponent(T("Component_ProgressMeter")));

				alarm.startingTime = DateTime.Now.AddMinutes(-31).Ticks;
				Run("wait 1");
				Assert.Empty(Found("Component_AlarmBonus"));
				ToWorldMap();
			}
			finally
			{
				Db.Remove("md__abtestvariantdata");
				Call("BrataRen.MergeDragons.GGABTestUtils", "ReadPersistedABTestConfigToContext");
			}
		}

		/// <summary>
		/// The local notifications toggle is kept in the local DB and asks for permission only when it turns
		/// on; a player of the earlier provider (the toggle key exists) is registered once at launch.
		/// </summary>
		[Fact]
		public void Notifications_ToggleAndMigrateOnce()
		{
			dynamic notifications = Game.Notifications;
			bool was = notifications.isLocalNotificationsOn;
			try
			{
				notifications.ToggleLocalNotifications();
				Assert.Equal(!was, (bool)notifications.isLocalNotificationsOn);
				Assert.Equal(!was, (bool)Db.GetBool("local_notif_toggle", was));
				notifications.ToggleLocalNotifications();
				Assert.Equal(was, (bool)notifications.isLocalNotificationsOn);

				Db.Remove("local_notif_migration");
				notifications.OnLaunch();
				Assert.True((bool)Db.GetBool("local_notif_migration", false));
			}
			finally
			{
				notifications.isLocalNotificationsOn = was;
			}
		}

		#endregion

		#region Job 31: analytics and A/B tests

		/// <summary>
		/// A game event from play (opening the cloud settings) goes through the analytics SDK: it lands in the
		/// SDK's encrypted buffer file and stays there, since the analytics server is never reached. The A/B test
		/// service's registration (the Mock) failed at start, so the game runs on its defaults.
		/// </summary>
		[Fact]
		public void Job31_AGameEvent_ReachesTheAnalyticsBuffer_AndWaitsThereUnsent()
		{
			Assert.False((bool)Get("BrataRen.MergeDragons.MergeDragonsAppConfig", "REWARDED_VIDEO_ENABLED"));
			Run("click HUD_Button_CloudSettings", "wait 1", "click CloudSaveSettingsModal/OkayButton", "frames 30");

			Type buffer = T("BrataRen.Framework.GGAnalytics.SDK.BufferSync");
			string path = Path.Combine(m_game.DataPath, "brasabex_buffer");
			object key = buffer.GetField("encryptionkey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			object iv = buffer.GetField("encryptioniv", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			dynamic reader = Activator.CreateInstance(T("BrataRen.Framework.GGAnalytics.SDK.EncryptedLocalReader"), path, key, iv);
			List<JObject> events = new List<JObject>();
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
				events.Add(JObject.Parse(line));
			reader.Close();

			Assert.DoesNotContain("fb_cloud_funnel", File.ReadAllText(path)); // encrypted
			JObject opened = events.LastOrDefault(e => (string)e["e"] == "c" && (string)e["d"]["ev"] == "fb_cloud_funnel" && (string)e["p"]["type"] == "open");
			Assert.True(opened != null, string.Join("\n", events));
			Assert.Equal("map", (string)opened["p"]["screen"]);
			Assert.False(string.IsNullOrEmpty((string)opened["u"]));
		}

		#endregion

		#region Job 32: ads

		/// <summary>
		/// The HUD's rewarded-ad offer: the game's ad manager never meets its criteria, so the button stays hidden;
		/// its handler still asks to watch, and watching gives nothing. Rewarded videos are off without an A/B
		/// test, and even switched on the ad stand-in has no video, so no reward is ever paid.
		/// </summary>
		[Fact]
		public void Job32_TheAdOffer_StaysHidden_AndNoVideoEverPaysAReward()
		{
			dynamic ad = ((IEnumerable)Get("GuiManager", "UIRoot").GetComponentsInChildren(T("HUD_Button_Ad"), true)).Cast<dynamic>().Single();
			Assert.False((bool)ad.gameObject.activeSelf);
			Assert.DoesNotContain("HUD_Button_Ad", Run("screen"));

			ad.Event_Pressed();
			Run("frames 10");
			Assert.Contains("Free Reward", Dialog);
			Assert.Contains("Watch a short video for a reward?", Dialog);
			Assert.False((bool)ad.gameObject.activeSelf);
			Run("click GreenButton", "frames 10");
			Assert.Null(Dialog);

			Assert.False((bool)Call("BrataRen.MergeDragons.GGAds", "CanShowRewardedVideo"));
			dynamic settings = Call("BrataRen.Framework.Context.Context", "GetInstance");
			settings.PutData("mdsettingsctx", "sttg/rewardedenabled", true, false);
			try
			{
				Assert.True((bool)Get("BrataRen.MergeDragons.MergeDragonsAppConfig", "REWARDED_VIDEO_ENABLED"));
				Call("BrataRen.MergeDragons.GGAds", "PrepareRewardedVideo");
				Run("frames 10");
				Assert.False((bool)Call("BrataRen.MergeDragons.GGAds", "CanShowRewardedVideo"));
				List<string> rewarded = new List<string>();
				Call("BrataRen.MergeDragons.GGAds", "ShowRewardedVideo", "wake_dragons", null, (Action<string, object>)((tag, data) => rewarded.Add(tag)));
				Run("frames 10");
				Assert.Empty(rewarded);
			}
			finally
			{
				settings.RemoveData("mdsettingsctx", "sttg/rewardedenabled");
			}
		}

		#endregion

		#region Job 33: rate the app

		/// <summary>
		/// The rate button opens the rate dialog. "Remind me" closes it and keeps the button; "Yes" hides the
		/// button, thanks the player and sends them to the store, which the stand-in cannot reach: the game
		/// records the failure on the developer's error overlay; the next start offers the button no more. The
		/// pre-rate question (a console command) answered
		/// "Meh" declines for this version and asks for feedback instead.
		/// </summary>
		[Fact]
		public void Job33_RateTheApp_RemindLater_ThenRate_AndMehDeclines()
		{
			dynamic rate = Get("UniRate", "Instance");
			rate.Reset();
			string shown = Run("click RateButton", "frames 10", "screen");
			Assert.Matches("modals: .*ModalRateApp", shown);
			Assert.Contains("label \"+55\"", shown);
			Run("click RemindMeButton", "frames 30");
			Assert.NotNull(rate.RemindRequestedAt);
			Assert.True((bool)m_game.Instance("WorldMap_UIEventHandler").RateButton.activeSelf);

			Run("click RateButton", "frames 10", "click YesButton", "frames 10");
			Assert.False((bool)m_game.Instance("WorldMap_UIEventHandler").RateButton.activeSelf);
			Assert.Equal(new[] { "UniRate Error: NetworkError" }, DismissDevMessages().Select(m => m.Split('\n')[0].Trim()));
			Run("frames 10");
			Assert.StartsWith("Thank You! | Thanks for rating the game!", Dialog);
			CloseDialogs();
			// The answer is kept: the next start (on a copy of this game's folder) offers no rate button.
			string copy = Path.Combine(Path.GetTempPath(), "gamestart-" + Guid.NewGuid().ToString("N"));
			foreach (string file in Directory.GetFiles(m_game.DataPath, "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(copy, Path.GetRelativePath(m_game.DataPath, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			using (GameStart next = new GameStart(copy))
			{
				Assert.DoesNotContain("button RateButton", next.Boot() + next.Run("screen"));
				next.DeleteData();
			}

			m_game.Console.ShowPreRateDialog();
			Run("frames 10");
			Assert.Contains("Having Fun? | Are you enjoying the game?", Dialog);
			Run("click RedButton", "frames 30");
			Assert.True((bool)rate.DeclinedThisVersion);
			Assert.StartsWith("Feedback", Dialog);
			CloseDialogs();
			rate.Reset();
		}

		#endregion

		#region Job 34: help and discussion

		/// <summary>
		/// The help button's mail pip stays hidden while the support desk reports no messages (the stand-in has
		/// none) and shows when the desk's delegate is told of new ones; told of none again, it hides for good.
		/// The discuss button asks first, then opens the forum page (the stand-in only prints the address).
		/// </summary>
		[Fact]
		public void Job34_TheMailPipFollowsTheSupportDesk_AndDiscussOpensTheForum()
		{
			Func<bool> pipShows = () => ((IEnumerable)Get("GuiManager", "UIRoot").GetComponentsInChildren(T("UISprite"), true)).Cast<dynamic>().Single(x => (string)x.name == "Pip").enabled;
			Assert.False(pipShows());
			dynamic desk = m_game.Instance("GGHelpshiftDelegate");
			desk.didReceiveNotificationCount("2");
			Assert.True(pipShows());
			desk.didReceiveNotificationCount("0");
			Run("frames 1");
			Assert.False(pipShows());
			Assert.Empty(Found("HUD_HelpshiftMailPip"));
			desk.didReceiveNotificationCount("3");
			Assert.False(pipShows());

			EnterLevel("Level_Home");
			dynamic discuss = m_game.Instance("Discuss_Button");
			Assert.False((bool)discuss.ButtonContainerObj.activeSelf);
			TextWriter output = System.Console.Out;
			StringWriter printed = new StringWriter();
			System.Console.SetOut(printed);
			try
			{
				Run("click Discuss_Button.Event_Pressed", "frames 10");
				Assert.Contains("Discuss | Open the discussion page?", Dialog);
				Run("click GreenButton", "frames 10");
			}
			finally
			{
				System.Console.SetOut(output);
			}
			Assert.Contains("OpenURL: http://www.gameforum.example/discuss.html", printed.ToString());
			ToWorldMap();
		}

		#endregion

		#region Job 35: Facebook

		/// <summary>
		/// Connecting Facebook from the cloud settings goes through the sign-in stand-in, where nobody ever signs
		/// in: the player is told the sign-in failed and the cloud stays off. Signed out, there is no token, no
		/// profile, no friends, and the friends' scoreboard is empty.
		/// </summary>
		[Fact]
		public void Job35_FacebookConnect_FailsWithItsDialog_AndNoFriendsOrScores()
		{
			Run("click HUD_Button_CloudSettings", "frames 10");
			Run("click ConnectFacebookButton", "frames 30");
			Assert.Equal("Sign-in Failed | Signing in did not work. Please try again. | Okay", Dialog);
			Assert.False((bool)Game.CloudSaveManager.isActive);
			Assert.True((bool)m_game.Instance("HUD_Button_CloudSettings").Container_Disconnected.activeSelf);
			CloseDialogs();

			dynamic facebook = Call("BrataRen.MergeDragons.GGServices", "GetFacebookAdapter");
			Assert.Null(facebook.GetCurrentAccessToken());
			Assert.Null(facebook.GetMe());
			Assert.Null(facebook.GetFriends());
			List<int> boards = new List<int>();
			Type scored = T("BrataRen.Framework.Services.SocialNetwork.Facebook.ScoredFBUser").MakeArrayType();
			List<object[]> calls = new List<object[]>();
			facebook.fbScore.GetScoredFriends(facebook, true, (dynamic)Recorder(typeof(Action<>).MakeGenericType(scored), calls), (Action)(() => boards.Add(-1)));
			Assert.Empty((IEnumerable)calls.Single()[0]);
			Assert.Empty(boards);
		}

		#endregion

		#region Job 37: developer console

		/// <summary>
		/// The developer console's commands, as its buttons run them: on the map it shows locked levels and hides
		/// them again; in a level it spawns objects, sets gems, kills and heals land (HealTiles heals that many,
		/// HealAllLand the rest), and the ToggleUI key hides and shows the UI.
		/// </summary>
		[Fact]
		public void Job37_ConsoleCommands_UnlockLevels_Spawn_SetGems_KillAndHealLand_ToggleUI()
		{
			dynamic locked = m_game.Location("Level_Grasslands_3");
			Assert.False((bool)locked.gameObject.activeSelf);
			Run("click ConsoleCommands.ToggleLevelUnlocks");
			Assert.True((bool)locked.gameObject.activeSelf);
			Run("click ConsoleCommands.ToggleLevelUnlocks");
			Assert.False((bool)locked.gameObject.activeSelf);

			EnterLevel("Level_Home");
			int stones = Objects("Stone_3_Root").Count;
			m_game.Console.SpawnObjectType("Stone_3_Root", 2);
			Run("wait 2");
			Assert.Equal(stones + 2, Objects("Stone_3_Root").Count);
			dynamic premium = Enum("CurrencyID", "Premium");
			int gems = Get("Currencies", "CurrencyAmounts")[premium];
			m_game.Console.SetPremium(gems + 7);
			Assert.Equal(gems + 7, (int)Get("Currencies", "CurrencyAmounts")[premium]);

			dynamic board = m_game.Instance("Board");
			int dead = board.DeadCells.Count;
			m_game.Console.KillTiles(4);
			Assert.Equal(dead + 4, (int)board.DeadCells.Count);
			m_game.Console.HealTiles(3);
			Run("frames 2");
			Assert.Equal(dead + 1, (int)board.DeadCells.Count);
			m_game.Console.HealAllLand();
			Run("frames 2");
			Assert.Equal(0, (int)board.DeadCells.Count);

			dynamic ui = Get("GuiManager", "UIRoot");
			Run("key ToggleUI");
			Assert.False((bool)ui.activeSelf);
			Run("key ToggleUI");
			Assert.True((bool)ui.activeSelf);
			m_game.Console.SetPremium(gems);
			ToWorldMap();
		}

		#endregion
	}
}
