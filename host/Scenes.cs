// The scenes the game loads (the SceneID names), built as the engine would load them from the scene
// files that are not written: the root objects with the game's own classes, one GameObject each, wired
// with the references that the code reads. What only art fills (labels, sprites, objects to show or hide)
// is left to the engine stand-in's blank placeholders (EngineLoop.FillPlaceholders).
// The objects that live through every scene (Game and the managers) carry the game's own
// Component_SurvivesBetweenScenes, as in the game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using BrataRen.MergeDragons.Components;

public static partial class Scenes
{
	/// <summary>Components made by Wire are inactive when their type is one of these (shown later by the code).</summary>
	static readonly Regex s_hiddenUntilShown = new Regex("Modal|Menu|Dialog|Panel|Popup|Shop|Gacha|Victory|Intro|Exit|Offer|Bundle|Leaderboard|Welcome|Book|Rewards|UITransition");
	/// <summary>Parts of those types that show with their dialog: the reward items of the competition's dialogs.</summary>
	static readonly Regex s_shownWithDialog = new Regex("RewardItem$");
	/// <summary>Plain objects and widgets made inactive by Wire (left to the placeholders otherwise).</summary>
	static readonly Regex s_hiddenObject = new Regex("(Container|Panel|Menu|Modal|Dialog)$");
	/// <summary>Types that Wire never makes: objects of the board and the map, the game itself.</summary>
	static readonly Type[] s_neverMade = { typeof(DrawnObject), typeof(WorldMapLocation), typeof(Game), typeof(GameLoader) };
	/// <summary>Scene singletons that are parts of the UI: Wire makes them when the scene has none.</summary>
	static readonly Regex s_uiSingleton = new Regex("^(HUD_|Component_NGUI|Discuss_)");
	const int k_arraySlots = 3;

	static readonly List<GameObject> s_roots = new List<GameObject>();

	/// <summary>The scene built last.</summary>
	public static string Current { get; private set; }

	public static void Build(string scene)
	{
		Current = scene;
		s_roots.Clear();
		if (scene == "GAME_LOADER") BuildLoader();
		else if (scene == "Scene_WorldMap") BuildWorldMap();
		else if (scene == "Scene_Level") BuildLevel();
		else Debug.LogError("The host has no scene named " + scene);

		foreach (GameObject root in s_roots)
			PartButtons(root);
		foreach (GameObject root in s_roots)
			EngineLoop.FillPlaceholders(root);
	}

	#region Scenes

	static void BuildLoader()
	{
		Game game = Persistent<Game>("Game");
		game.UIVFX_Camera = Child<Camera>(game.gameObject, "UIVFX_Camera");
		Persistent<GuiManager>("GuiManager");
		Sounds(Persistent<AudioManager>("AudioManager"));
		MusicManager music = Persistent<MusicManager>("MusicManager");
		music.m_audioPlayer = Child<Component_PlayingAudio>(music.gameObject, "MusicPlayer");
		music.m_audioPlayer.m_isMusic = true;
		// The music player's own source is the one MusicManager mutes (CurrentMusicSource).
		music.CurrentMusicSource = music.m_audioPlayer.m_source = music.m_audioPlayer.gameObject.AddComponent<AudioSource>();
		Sounds(music);
		music.VOLUME_Home = new[] { 0.5f, 0.5f, 0.5f };
		music.VOLUME_Level = new[] { 0.5f, 0.5f, 0.5f };
		music.VOLUME_World = new[] { 0.5f, 0.5f, 0.5f };
		Persistent<ConsoleCommands>("ConsoleCommands");
		Persistent<GGEventManager>("GGEventManager");
		Persistent<Globals>("Globals");
		Persistent<GGHelpshiftDelegate>("GGHelpshiftDelegate");

		MainCamera(null);
		GameObject ui = UIRoot();
		Child<GameLoader>(ui, "GameLoader");
	}

	static void BuildWorldMap()
	{
		MainCamera(typeof(CameraManager));
		Root<Accelerometer>("Accelerometer");
		WorldMapManager manager = Root<WorldMapManager>("WorldMapManager");
		BuildLocations(manager);

		GameObject ui = UIRoot();
		WorldMap_UIEventHandler handler = Child<WorldMap_UIEventHandler>(ui, "WorldMapUI");
		handler.gameObject.AddComponent<HUDButtonSpotManager>();
		Child<HUD_Button_CloudSettings>(ui, "HUD_Button_CloudSettings");
		handler.CampButton = Button(ui, "CampButton", handler, "CampButtonClicked").gameObject;
		handler.DailyPassHudButton = DailyPassHudButton(ui);
		// The energy icon, with the refill countdown beside it (a scene object the code finds by type).
		handler.ChaliceObj = Child<UIWidget>(ui, "ChaliceObj").gameObject;
		Child<Component_EnergyAppointment>(handler.ChaliceObj, "EnergyAppointment");
		Wire(handler, 0);
		PremiumMenu(handler.PremiumMenu_Menu);
		TomeTipTexts(handler.TomeTipWindowComponent);
		Button(handler.EventButton.gameObject, handler, "EventButtonClicked");
		Button(handler.CompetitionEventButton.gameObject, handler, "CompetitionEventButtonClicked");
		DailyGems(handler.Modal_CollectDailyGems);

		// The info panel's egg slots are the icon objects themselves; its rewards label is a widget.
		Component_NGUI_LevelInfoPanel panel = handler.LevelInfoPanel;
		panel.EggIconObjects = panel.EggDrawnObjectIcons.Select(i => i.gameObject).ToArray();
		panel.Obj_LabelRewards = Child<UIWidget>(panel.gameObject, "Obj_LabelRewards").gameObject;
		Button(Child<UIWidget>(panel.gameObject, "PlayButton").gameObject, panel, "PlayLevelButtonClicked");
		handler.Label_Debug_CameraText = Child<UILabel>(ui, "Label_Debug_CameraText");
		handler.Label_Debug_CameraState = Child<UILabel>(ui, "Label_Debug_CameraState");
		handler.Label_Debug_CameraText.gameObject.SetActive(false);
		handler.Label_Debug_CameraState.gameObject.SetActive(false);
		MapServices(ui, handler); // Scenes.Services.cs
		MapEvents(ui, handler); // Scenes.Events.cs
	}

	static void BuildLevel()
	{
		MainCamera(typeof(CameraManager));
		Root<Accelerometer>("Accelerometer");
		Child<UIPanel>(Root<Board>("Board").gameObject, "InWorldUI"); // the panel in-world meters and popups go under
		Root<EnemyDirector>("EnemyDirector");
		Root<GoalManager>("GoalManager");
		Root<ParticleManager>("ParticleManager");
		Root<GGChallengeLevelController>("GGChallengeLevelController");
		GGScorePuzzleLevelController scorePuzzle = Root<GGScorePuzzleLevelController>("GGScorePuzzleLevelController");
		Root<GGBoostersController>("GGBoostersController");
		Root<GGLeaderboardController>("GGLeaderboardController");
		Root<GGProgressionDupeController>("GGProgressionDupeController");
		FloatingTextManager floating = Root<FloatingTextManager>("FloatingTextManager");
		floating.ChainTextPrefabs = new[] { "FloatingTextPro_Chain1", "FloatingTextPro_Chain2", "FloatingTextPro_Chain3" }.Select(n => Resources.Load<GameObject>(n)).ToArray();
		floating.PointsAmountPrefabs = new[] { Resources.Load<GameObject>("FloatingTextPro_Points1") };

		GameObject ui = UIRoot();
		InLevel_UIEventHandler handler = Child<InLevel_UIEventHandler>(ui, "InLevelUI");
		Component_ObjectInfoBar infoBar = handler.gameObject.AddComponent<Component_ObjectInfoBar>();
		infoBar.ObjectInfoPanel = Child<UIWidget>(handler.gameObject, "ObjectInfoPanel");
		Transition(infoBar.ObjectInfoPanel.gameObject);
		infoBar.Button_Action = Button(handler.gameObject, "Button_Action", handler, "ObjectInfoActionButtonClicked");
		infoBar.Button_Sell = Button(handler.gameObject, "Button_Sell", infoBar, "TrashSellButtonClicked");
		Wire(infoBar, 1);
		handler.Obj_HomeArea_ExitToWorldButton = Button(ui, "Obj_HomeArea_ExitToWorldButton", handler, "Event_WorldMapButtonClicked").gameObject;
		handler.Obj_NormalLevel_ExitButton = Button(ui, "Obj_NormalLevel_ExitButton", handler, "LevelOptionsButtonClicked").gameObject;
		handler.gameObject.AddComponent<HUDButtonSpotManager>();
		Child<Discuss_Button>(ui, "Discuss_Button");
		handler.FogGoals_PremiumLand_InfoPanel = ((Component)Part(handler, typeof(Component_NGUI_PremiumLand), "FogGoals_PremiumLand_InfoPanel", 1, true)).gameObject;
		handler.EventTimedOfferButton = Child<UILabel>(Child<UIWidget>(handler.gameObject, "EventTimedOfferButton").gameObject, "Label").transform.parent.gameObject;
		handler.DailyPassHudButton = DailyPassHudButton(ui);
		// The uber shop's five tabs in its order (timed shop, eggs, chests, build, gems): buttons with a pip each.
		handler.UberShop = (Component_NGUI_UberShop)Part(handler, typeof(Component_NGUI_UberShop), "UberShop", 3);
		handler.UberShop.TabButtons = new[] { "Tab_TimedShop", "Tab_Eggs", "Tab_Chests", "Tab_Build", "Tab_Gems" }
			.Select(n => Child<Component_NGUI_ShopButton>(handler.UberShop.gameObject, n).gameObject)
			.Select(g => { g.AddComponent<UIButton>(); return g.AddComponent<Component_NGUI_UberShop_Tab>(); }).ToArray();
		Wire(handler.UberShop, 1);
		Wire(handler, 0);
		PremiumMenu(handler.PremiumMenu_Menu);
		TomeTipTexts(handler.TomeTipWindowComponent);
		// The shop menus' grids lie inside their containers, which show and hide them.
		handler.BuildMenu_Grid = Child<UIGrid>(handler.BuildMenu_Container.gameObject, "BuildMenu_Grid");
		handler.ShopMenu_Grid = Child<UIGrid>(handler.ShopMenu_Container.gameObject, "ShopMenu_Grid");
		handler.EggMenu_Grid = Child<UIGrid>(handler.EggMenu_Container.gameObject, "EggMenu_Grid");
		handler.TimedShopMenu_Grid = Child<UIGrid>(handler.TimedShopMenu_Container.gameObject, "TimedShopMenu_Grid");
		Button(handler.EventButton.gameObject, handler, "EventButtonClicked");
		DailyGems(handler.Modal_CollectDailyGems);
		// The HUD's shop, gacha, offer and booster buttons run the handlers written for them (Component_UIButtonEventHandler).
		Component_UIButtonEventHandler hud = handler.gameObject.AddComponent<Component_UIButtonEventHandler>();
		Button(handler.UberShopButton.gameObject, hud, "UberShop_Buton_Pressed");
		handler.GachaButton = Button(handler.gameObject, "GachaButton", hud, "GachaButton_Pressed").gameObject;
		Button(handler.EventTimedOfferButton, hud, "Event_TimedOffer_Pressed");
		handler.HUD_BoosterShovelButton = Button(handler.gameObject, "HUD_BoosterShovelButton", hud, "BoosterShovel_Pressed").gameObject;
		handler.HUD_BoosterBombButton = Button(handler.gameObject, "HUD_BoosterBombButton", hud, "BoosterBomb_Pressed").gameObject;
		handler.HUD_BoosterSwapperButton = Button(handler.gameObject, "HUD_BoosterSwapperButton", hud, "BoosterSwapper_Pressed").gameObject;
		Button(handler.ModalChallengeLevelsShopTutorial.gameObject, "ShopButton", hud, "ChallengeLevel_ShopTutorialButton_Pressed");
		handler.ObjectInfoBar_ShowHideButton = Button(handler.gameObject, "ObjectInfoBar_ShowHideButton", infoBar, "ShowHideButtonPressed").gameObject;
		Button(handler.HUD_NoMovesBannerAndButton_Transitioner.gameObject, "FinishButton", scorePuzzle, "Event_NoMoves_FinishButtonPressed");
		// Tapping the cloud fog shows the cloud lock's panel; its close button hides it.
		Wire(handler.CloudDungeon_LockInfoPanel_Transitioner.gameObject.AddComponent<Modal_MysticCloudLock>(), 1);
		Button(handler.CloudDungeon_LockInfoPanel_Transitioner.gameObject, "CloseButton", handler.CloudDungeon_LockInfoPanel_Transitioner, "Hide");
		handler.Bar_Coins.m_currencyType = CurrencyID.Emblems;
		handler.Bar_Stone.m_currencyType = CurrencyID.Stone;
		handler.Bar_Premium.m_currencyType = CurrencyID.Premium;
		handler.Bar_Energy.m_currencyType = CurrencyID.Energy;
		handler.ScoreLabel_PointsAmount = Child<UILabel>(handler.gameObject, "ScoreLabel_PointsAmount");
		handler.ScoreLabel_PointsAmount.text = "0"; // the scene's score label starts at 0: GuiManager counts it up to the level's points
		handler.Universal_Goals_InfoPanel.AddComponent<UISprite>(); // the goal info panel's backdrop, anchored by GoalManager
		// The win screen's stars are sprites: Level.StarSlam sets particles over the star's widget.
		foreach (string star in new[] { "Win_Star1_Empty", "Win_Star2_Empty", "Win_Star3_Empty", "Win_Star1_Full", "Win_Star2_Full", "Win_Star3_Full" })
			typeof(InLevel_UIEventHandler).GetField(star).SetValue(handler, Child<UISprite>(handler.Win_Star_Container, star).gameObject);
		Child<Component_EnergyAppointment>(handler.Bar_Energy.gameObject, "EnergyAppointment");
		// The tutorial's arrow at the goal stars, hidden until a tip page names it.
		BouncingArrow questStarArrow = Child<BouncingArrow>(handler.gameObject, "QuestStarArrow");
		questStarArrow.ArrowType = HelpArrowTypeID.QuestStar;
		questStarArrow.ArrowObj = Child<UISprite>(questStarArrow.gameObject, "Arrow_Bounce").gameObject;
		questStarArrow.ArrowObj.GetComponent<UISprite>().spriteName = "Arrow_Bounce";
		questStarArrow.ArrowObj.SetActive(false);

		// HUD buttons that the code reaches through their static instance.
		VictoryChestRoom(handler, Child<UIWidget>(ui, "VictoryChestsEntryButton").gameObject.AddComponent<Component_NGUI_VictoryChestsEntryButton>());
		Wire(Child<Component_NGUI_LevelLootWorldButton>(ui, "LevelLootWorldButton"), 1);
		LevelServices(ui, handler); // Scenes.Services.cs
		LevelEvents(ui, handler); // Scenes.Events.cs
	}

	/// <summary>The tome tip's page count and texts: each label lies inside the object the dialog shows and hides.</summary>
	static void TomeTipTexts(NGUI_TomeTipDialog tip)
	{
		foreach (string part in new[] { "pageCount", "textWide", "textNarrow" })
		{
			GameObject holder = Child<UIWidget>(tip.gameObject, "m_obj_" + part).gameObject;
			typeof(NGUI_TomeTipDialog).GetField("m_obj_" + part).SetValue(tip, holder);
			typeof(NGUI_TomeTipDialog).GetField("m_label_" + part).SetValue(tip, Child<UILabel>(holder, "m_label_" + part));
		}
	}

	#endregion

	#region The world map's locations

	/// <summary>
	/// One location per level that the map shows (not event, test or challenge levels: a challenge
	/// rides on the regular level before it), in the order of the level data, each unlocking the next.
	/// </summary>
	static void BuildLocations(WorldMapManager manager)
	{
		List<WorldMapLocation> locations = new List<WorldMapLocation>();
		WorldMapLocation lastRegular = null;
		foreach (LevelData data in LevelDataManager.LevelData.Values)
		{
			if (data.IsEventLevel || data.IsTest)
				continue;
			if (data.IsChallenge)
			{
				if (lastRegular != null && lastRegular.m_challengeLevelID == string.Empty)
					lastRegular.m_challengeLevelID = data.LevelID;
				continue;
			}

			int i = locations.Count;
			WorldMapLocation location = Root<WorldMapLocation>("Loc_" + data.LevelID);
			location.transform.position = new Vector3(i * 4f, (i % 2) * 3f, 0f);
			location.m_levelID = data.LevelID;
			location.m_challengeLevelID = string.Empty;
			location.MainIcon = Child<SpriteRenderer>(location.gameObject, "MainIcon").gameObject;
			location.TextToggler_LevelName = TextToggler(location.gameObject, "TextToggler_LevelName");
			if (data.IsAHomeArea)
			{
				location.BigHomeStar = new GameObject("BigHomeStar");
				location.BigHomeStar.transform.SetParent(location.transform, false);
				location.BigHomeStar_StarCount = Child<UILabel>(location.BigHomeStar, "BigHomeStar_StarCount");
			}
			else
			{
				location.TextToggler_InProgressIndicator = TextToggler(location.gameObject, "TextToggler_InProgressIndicator");
				Child<Component_MapStarSet>(location.gameObject, "StarSet");
				lastRegular = location;
			}
			if (i > 0)
				locations[i - 1].m_unlocks.Add(location);
			locations.Add(location);
		}

		if (locations.Count > 0)
		{
			manager.MapBoundsMin = new Vector2(locations.Min(l => l.transform.position.x) - 4f, locations.Min(l => l.transform.position.y) - 4f);
			manager.MapBoundsMax = new Vector2(locations.Max(l => l.transform.position.x) + 4f, locations.Max(l => l.transform.position.y) + 4f);
		}
	}

	/// <summary>
	/// The victory chests' HUD button (a press opens the chest room) and the chest room: its three slots (a press
	/// on one runs ChestPressed) and the gem purchase confirmation the slots open.
	/// </summary>
	static void VictoryChestRoom(Component owner, Component_NGUI_VictoryChestsEntryButton entry)
	{
		Button(entry.gameObject, entry, "Event_Pressed");
		var room = (Component_NGUI_ModalVictoryChestRoom)Part(owner, typeof(Component_NGUI_ModalVictoryChestRoom), "VictoryChestRoom", 3);
		var confirmation = (Component_NGUI_ModalVictoryChest_PurchaseConfirmationItem)Part(owner, typeof(Component_NGUI_ModalVictoryChest_PurchaseConfirmationItem), "VictoryChestPurchaseConfirmation", 3);
		entry.m_transitionerForModal = room.transitioner = confirmation.transitionerForChestRoom = room.GetComponent<Component_NGUI_UITransition>();
		room.transitionerForPurchaseConfirmation = confirmation.transitioner = confirmation.GetComponent<Component_NGUI_UITransition>();
		Button(confirmation.gameObject, "BuyButton", confirmation, "ButtonPressed");
		confirmation.buttonCollect = Child<UIButton>(confirmation.gameObject, "buttonCollect");
		Child<UILabel>(confirmation.buttonCollect.gameObject, "Label");
		room.chestItems = new List<Component_NGUI_VictoryChestRoom_ChestItem>();
		for (int i = 0; i < BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.chestCount; i++)
		{
			var slot = Child<Component_NGUI_VictoryChestRoom_ChestItem>(room.gameObject, "ChestSlot_" + i);
			slot.transitionerForChestRoom = room.transitioner;
			slot.transitionerForPurchaseConfirmation = confirmation.transitioner;
			slot.confirmationScreen = confirmation;
			Button(slot.gameObject, slot, "ChestPressed");
			slot.buttonCollect = Child<UIButton>(slot.gameObject, "buttonCollect");
			Child<UILabel>(slot.buttonCollect.gameObject, "Label");
			Wire(slot, 2);
			room.chestItems.Add(slot);
		}
		Wire(confirmation, 2);
		Wire(room, 2);
		Wire(entry, 1);
	}

	/// <summary>The daily gems dialog's "+N" label, as the scene's author wrote it (the code fills in the gems a day).</summary>
	static void DailyGems(Component_NGUI_ModalCollectDailyGems dialog)
	{
		dialog.Label_PlusGems = Child<UILabel>(dialog.gameObject, "Label_PlusGems");
		dialog.Label_PlusGems.text = "+{0}";
	}

	/// <summary>The HUD button that collects the daily pass's gems (HUDButtonSpotManager shows it).</summary>
	static GameObject DailyPassHudButton(GameObject ui)
	{
		Component_NGUI_DailyPassHudButton button = Child<Component_NGUI_DailyPassHudButton>(ui, "DailyPassHudButton");
		return Button(button.gameObject, button, "Pressed").gameObject;
	}

	/// <summary>The gem packs' menu: its script (close button) and the grid its rows go in.</summary>
	static void PremiumMenu(GameObject menu)
	{
		Component_NGUI_PremiumCurrencyMenu script = menu.AddComponent<Component_NGUI_PremiumCurrencyMenu>();
		Button(menu, "CloseButton", script, "HideMenuViaCloseButton");
		Child<UIGrid>(menu, "Grid");
	}

	static Localization_TextObjectToggler TextToggler(GameObject parent, string name)
	{
		return TextTargets(Child<Localization_TextObjectToggler>(parent, name));
	}

	/// <summary>A text toggler needs both of its texts (it switches itself off without them).</summary>
	static Localization_TextObjectToggler TextTargets(Localization_TextObjectToggler toggler)
	{
		toggler.m_textMeshPro = Child<TMPro.TextMeshPro>(toggler.gameObject, "TextMeshPro");
		toggler.m_unityTextObjs = new[] { Child<TextMesh>(toggler.gameObject, "TextMesh") };
		return toggler;
	}

	#endregion

	#region Building blocks

	static T Root<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		s_roots.Add(go);
		return go.AddComponent<T>();
	}

	static T Persistent<T>(string name) where T : Component
	{
		T component = Root<T>(name);
		component.gameObject.AddComponent<Component_SurvivesBetweenScenes>();
		return component;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>The sound bundles (arrays of clips) get three blank clips each, as the scene's author filled them.</summary>
	static void Sounds(Component owner)
	{
		foreach (FieldInfo f in Fields(owner.GetType()).Where(f => f.FieldType == typeof(AudioClip[])))
			f.SetValue(owner, Enumerable.Range(0, k_arraySlots).Select(i => Resources.Load<AudioClip>(f.Name + "_" + i)).ToArray());
	}

	/// <summary>The scene's play camera: orthographic, tagged MainCamera, looking at z = 0 from z = -10.</summary>
	static void MainCamera(Type cameraScript)
	{
		Camera camera = Root<Camera>("MainCamera");
		camera.tag = "MainCamera";
		camera.orthographic = true;
		camera.orthographicSize = 6f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		if (cameraScript != null)
			camera.gameObject.AddComponent(cameraScript);
	}

	/// <summary>The NGUI root with its camera and the panels of UIPanelManager.</summary>
	static GameObject UIRoot()
	{
		UIRoot root = Root<UIRoot>("UI Root");
		root.transform.localScale = GuiManager.k_NGUI_UIRootScale;
		Child<Camera>(root.gameObject, "Camera").orthographicSize = 1f;
		UIPanelManager panels = root.gameObject.AddComponent<UIPanelManager>();
		foreach (FieldInfo f in typeof(UIPanelManager).GetFields().Where(f => f.FieldType == typeof(UIPanel)))
			f.SetValue(panels, Child<UIPanel>(root.gameObject, f.Name));
		return root.gameObject;
	}

	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string handler)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return Button(go, target, handler);
	}

	/// <summary>A button on the object whose click runs the handler, as the scene wires it.</summary>
	static UIButton Button(GameObject go, MonoBehaviour target, string handler)
	{
		UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, handler));
		return button;
	}

	/// <summary>
	/// Fills the component's empty references to the game's own components, as the scene's author
	/// did: each gets a child object of the field's name with that component (parts of the map and
	/// board excepted), wired in turn down to a few levels. Modals, menus and panels start inactive
	/// with a transition on their own object (the code shows them), as do plain objects named so;
	/// arrays of parts, and lists of widgets, get three slots.
	/// </summary>
	static void Wire(Component owner, int depth)
	{
		bool hidden = !owner.gameObject.activeSelf;
		foreach (FieldInfo f in Fields(owner.GetType()))
		{
			Type t = f.FieldType;
			object value = f.GetValue(owner);
			bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
			if ((t.IsArray && t.GetArrayRank() == 1) || list)
			{
				Type e = list ? t.GetGenericArguments()[0] : t.GetElementType();
				if ((value == null || ((System.Collections.ICollection)value).Count == 0) && (e == typeof(GameObject) || IsStub(e) || (Makeable(e) && !list)))
				{
					Array slots = Array.CreateInstance(e, k_arraySlots);
					for (int i = 0; i < k_arraySlots; i++)
						slots.SetValue(Part(owner, e, f.Name + "_" + i, depth), i);
					f.SetValue(owner, list ? Activator.CreateInstance(t, slots) : slots);
				}
			}
			else if ((t == typeof(GameObject) || IsStub(t)) && (value == null || !(UnityEngine.Object)value) && s_hiddenObject.IsMatch(f.Name))
			{
				object part = Part(owner, t, f.Name, depth);
				GameObject go = part as GameObject ?? ((Component)part).gameObject;
				go.SetActive(false);
				Transition(go);
				f.SetValue(owner, part);
			}
			else if (value == null || (value is UnityEngine.Object o && !o))
			{
				if (t == typeof(Component_NGUI_UITransition) && hidden)
					f.SetValue(owner, Transition(owner.gameObject));
				else if (IsSingleton(t) && UnityEngine.Object.FindObjectOfType(t) != null)
					f.SetValue(owner, UnityEngine.Object.FindObjectOfType(t));
				else if (Makeable(t) && (!IsSingleton(t) || s_uiSingleton.IsMatch(t.Name)))
					f.SetValue(owner, Part(owner, t, f.Name, depth));
			}
		}
	}

	static object Part(Component owner, Type t, string name, int depth, bool? hide = null)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(owner.transform, false);
		if (t == typeof(GameObject))
			return go;
		if (t == typeof(Transform))
			return go.transform;
		if (IsStub(t))
			return go.AddComponent(t);

		if (hide ?? (s_hiddenUntilShown.IsMatch(t.Name) && !s_shownWithDialog.IsMatch(t.Name)))
		{
			go.SetActive(false);
			Transition(go);
		}
		Component part = go.GetComponent(t) ?? go.AddComponent(t);
		if (part is Localization_TextObjectToggler toggler)
			TextTargets(toggler);
		if (part is Component_NGUI_DrawnObjectIcon)
		{
			((Behaviour)part).enabled = false; // an icon slot starts disabled until an object is attached
			go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f); // the slot the icon is fitted in
		}
		if (depth < 3)
			Wire(part, depth + 1);
		return part;
	}

	/// <summary>A transition (with the widget it fades) on the object itself.</summary>
	static Component_NGUI_UITransition Transition(GameObject go)
	{
		if (go.GetComponent<UIWidget>() == null)
			go.AddComponent<UIWidget>();
		return go.GetComponent<Component_NGUI_UITransition>() ?? go.AddComponent<Component_NGUI_UITransition>();
	}

	static bool Makeable(Type t)
	{
		return typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly == typeof(Game).Assembly
			&& !s_neverMade.Any(n => n.IsAssignableFrom(t));
	}

	static bool IsSingleton(Type t)
	{
		for (; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>))
				return true;
		return false;
	}

	static bool IsStub(Type t)
	{
		return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != typeof(Game).Assembly;
	}

	/// <summary>The fields the engine serializes: public or [SerializeField], not [NonSerialized] or [HideInInspector].</summary>
	static IEnumerable<FieldInfo> Fields(Type type)
	{
		for (Type t = type; t != null && t.Assembly == typeof(Game).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector)) && !f.IsInitOnly)
					yield return f;
	}

	#endregion
}
