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
	/// A fresh start of the game (Tests.GameStart: its own statics) with what the economy's jobs use:
	/// the currencies, the developer console's setters (the game's own ConsoleCommands), the dialog on
	/// screen and the ways into the camp and back.
	/// </summary>
	public sealed class EconomyGame : IDisposable
	{
		public readonly GameStart Game = new GameStart();

		public EconomyGame()
		{
			Game.Boot();
		}

		public void Dispose()
		{
			Game.Dispose();
			Game.DeleteData();
		}

		public string Run(params string[] commands) { return Game.Run(commands); }

		/// <summary>A text of the game's own localization (I2.Loc.ScriptLocalization.Script).</summary>
		public string Text(string term) { return Get("I2.Loc.ScriptLocalization+Script", term); }

		public dynamic Get(string type, string member) { return Game.Get(type, member); }
		public dynamic Call(string type, string method, params object[] args) { return Game.Call(type, method, args); }
		public dynamic Enum(string type, string name) { return System.Enum.Parse(Game.Type(type), name); }
		public static List<dynamic> List(object collection) { return ((IEnumerable)collection).Cast<dynamic>().ToList(); }

		public int Currency(string name) { return (int)Get("Currencies", name); }
		public int Cap(string currency) { return (int)Get("Currencies", "CurrencyCaps")[Enum("CurrencyID", currency)]; }

		public string State { get { return Get("Game", "GameState").ToString(); } }
		public bool InCamp { get { return State == "InLevel" && (bool)Get("Game", "InAHomeArea"); } }

		/// <summary>A live object of the engine: not null and not destroyed.</summary>
		public static bool Alive(object o) { return o != null && (bool)(dynamic)o; }

		/// <summary>The dialog GuiManager shows, if any (it shows the next queued one on its next frame).</summary>
		public dynamic Modal { get { dynamic m = Get("GuiManager", "m_currentModal"); return Alive(m) ? m : null; } }

		public int Count(string prefab)
		{
			return List((object)Call("DrawnObject", "GetAllDrawnObjects")).Count(o => (string)o.Definition.PrefabName == prefab && !(bool)o.IsIcon);
		}

		public List<string> DeveloperNotes { get { return List((object)Get("GuiManager", "MessageQueue")).Select(m => (string)GameStart.Field(m, "m_message")).ToList(); } }

		/// <summary>
		/// A declined purchase also puts a note up for the developer (Billing.OnPurchaseFailed calls
		/// GuiManager.ErrorMessage). In a debug build that overlay holds back every dialog until its Okay is
		/// pressed (GuiManager.OnGUI); this checks the note's text and takes it off the queue.
		/// </summary>
		public void OkayOnDeveloperNote(string expected)
		{
			dynamic queue = Get("GuiManager", "MessageQueue");
			Assert.True((int)queue.Count > 0, "no note for the developer");
			Assert.StartsWith(expected, (string)GameStart.Field(queue.Peek(), "m_message"));
			queue.Dequeue();
		}

		/// <summary>The confirm button of the purchase confirmation on screen.</summary>
		public void Confirm()
		{
			Run("frames 1");
			Assert.True(Modal != null, string.Join("\n", DeveloperNotes));
			Run("click m_confirmButton", "wait 1");
		}

		/// <summary>A menu row's button, clicked by the path the screen shows for it.</summary>
		public string Press(dynamic row) { return Run("click " + Game.PathOf(row.m_button.gameObject)); }

		/// <summary>The one-button dialog on screen: its header, then its button pressed.</summary>
		public string DismissDialog()
		{
			Run("wait 1");
			Assert.True(Modal != null, string.Join("\n", DeveloperNotes));
			string header = Modal.GetComponent(Game.Type("Component_NGUI_ModalDialog1ButtonPlain")).m_header.text;
			Run("click MainButton", "wait 1");
			return header;
		}

		public void ToWorldMap()
		{
			if (InCamp)
				Run("click Obj_HomeArea_ExitToWorldButton", "wait 3");
			else if (State == "InLevel")
				Run("click Obj_NormalLevel_ExitButton", "click WorldButton", "wait 3");
			Assert.Equal("WorldMap", State);
		}

		public string ToCamp()
		{
			if (InCamp)
				return "";
			ToWorldMap();
			string shown = Run("click CampButton", "wait 3");
			Assert.True(InCamp);
			return shown;
		}

		public string OpenUberShopTab(string tab)
		{
			ToCamp();
			return Run("click UberShopButton", "click " + tab, "wait 1");
		}

		public void CloseUberShop()
		{
			Run("click CloseShopButton", "wait 1");
		}

		/// <summary>A Google Play receipt in the store's form: the purchase data and its signature in the payload.</summary>
		public static string Receipt(string productId)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(new
			{
				Store = "GooglePlay",
				TransactionID = "test-" + productId,
				Payload = Newtonsoft.Json.JsonConvert.SerializeObject(new
				{
					json = Newtonsoft.Json.JsonConvert.SerializeObject(new { orderId = "order-" + productId, productId, purchaseToken = "token-" + productId }),
					signature = "signature-" + productId,
				}),
			});
		}

		/// <summary>The test's own approval of the next store purchase of the product (the store stand-in's).</summary>
		public void ApproveNextPurchase(string productId, string receipt)
		{
			Call("UnityEngine.Purchasing.StandInStore", "ApproveNextPurchase", productId, receipt);
		}

		/// <summary>Taps the tome tips away.</summary>
		public void PastTips()
		{
			for (int i = 0; i < 4 && (bool)Game.Instance("InLevel_UIEventHandler").TomeTipWindowComponent.IsShowing; i++)
				Run("click TomeTipWindowComponent");
		}

		public dynamic Object(string prefab)
		{
			return List((object)Call("DrawnObject", "GetAllDrawnObjects")).First(o => (string)o.Definition.PrefabName == prefab && !(bool)o.IsIcon);
		}

		/// <summary>
		/// Plays the level to its win (the developer console's Win: the land healed, the level complete), through
		/// the win screen's tallies to its continue tap. What the host printed.
		/// </summary>
		public string WinLevel(string levelID)
		{
			string shown = Run("click Loc_" + levelID, "click PlayButton", "wait 3");
			PastTips();
			Game.Console.Win();
			for (int i = 0; i < 60 && GameStart.Field(Game.Game.CurrentLevel, "m_pointsTallyState").ToString() != "WaitForContinueTap"; i++)
				shown += Run("wait 1");
			return shown + Run("tap 0 0", "wait 2");
		}

		/// <summary>
		/// Taps the board object (the first tap on it selects it and uses it: its tap behaviour) until what it
		/// does has happened; a tip it brings up first (an immovable object's) is tapped away, and a dragon
		/// walking past may take a tap. Two seconds apart, so no two taps make a double tap. What the taps printed.
		/// </summary>
		public string TapUntil(object drawnObject, Func<bool> happened)
		{
			string shown = "";
			for (int i = 0; i < 10 && !happened(); i++)
			{
				shown += Run("tap " + At(drawnObject));
				shown += "selected " + GameStart.Field(Get("MasterObjectMover", "Instance"), "m_activeObject") + " state " + Get("MasterObjectMover", "Instance").State + "\n";
				PastTips();
				Run("wait 2");
			}
			Assert.True(happened(), shown);
			return shown;
		}

		/// <summary>The world point of the object, as the host's tap takes it.</summary>
		public static string At(dynamic drawnObject)
		{
			dynamic p = drawnObject.DrawnCenter;
			return ((float)p.x).ToString("0.###", CultureInfo.InvariantCulture) + " " + ((float)p.y).ToString("0.###", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The economy (jobs 9-12, 14-16), each test on a fresh start of the game: currencies and energy, the
	/// shops, premium purchases, offers, daily chests and gems, victory chests and the daily pass.
	/// </summary>
	public class EconomyTests
	{
		// Job 9: currencies and energy -------------------------------------------------------------

		[Fact]
		public void Job9_EnergyPaysForALevelAndRefillsWithTimeUpToTheCap()
		{
			using EconomyGame game = new EconomyGame();
			int energy = game.Currency("Energy");
			Assert.True(energy > game.Cap("Energy")); // a new game starts over the cap
			game.Run("click Loc_Level_Grasslands_1", "click PlayButton", "wait 3");
			Assert.Equal("Level_Grasslands_1", (string)game.Game.Game.CurrentLevel.ID);
			Assert.Equal(energy - (int)game.Game.Level("Level_Grasslands_1").EnergyCost, game.Currency("Energy"));
			Assert.Matches("label \"" + game.Currency("Energy") + "\" +InLevelUI/Bar_Energy/m_valueLabel", game.Run("screen"));

			// Over the cap nothing comes back; below it one per period (Component_EnergyAppointment), up to the cap.
			int period = (int)game.Get("Currencies", "k_energyEveryNSeconds");
			game.Game.Console.SetEnergySecsLeft(-period - 1); // two periods have passed
			game.Run("frames 70");
			Assert.Equal(energy - 2, game.Currency("Energy"));
			int cap = game.Cap("Energy");
			game.Game.Console.SetEnergy(cap - 3);
			game.Game.Console.SetEnergySecsLeft(-period - 1);
			game.Run("frames 70");
			Assert.Equal(cap - 1, game.Currency("Energy"));
			game.Game.Console.SetEnergySecsLeft(-10 * period);
			game.Run("frames 70");
			Assert.Equal(cap, game.Currency("Energy"));
			game.Game.NothingWentWrong();
		}

		[Fact]
		public void Job9_WithoutEnoughEnergyALevelOffersARefillForGems()
		{
			using EconomyGame game = new EconomyGame();
			int cap = game.Cap("Energy");
			game.Game.Console.SetEnergy(1);
			int gems = game.Currency("Premium");
			string shown = game.Run("click Loc_Level_Grasslands_1", "click PlayButton");
			Assert.Equal("WorldMap", game.State);
			Assert.Matches("modals: .*ModalDialogConfirmPurchase", shown);

			game.Confirm();
			Assert.Equal(cap, game.Currency("Energy"));
			Assert.Equal(gems - (cap - 1) * (int)game.Get("Currencies", "k_energyCostInPremium"), game.Currency("Premium"));
			game.Game.NothingWentWrong();
		}

		[Fact]
		public void Job9_GemsSpeedUpABuildingOnlyWhenThePlayerHasThem()
		{
			using EconomyGame game = new EconomyGame();
			game.OpenUberShopTab("Tab_Build");
			game.Press(EconomyGame.List((object)game.Get("Component_NGUI_BuildMenu", "NGUI_MenuItems")).Single(r => (string)r.m_itemName.text == "Dragon Hut"));
			game.Run("wait 1");
			game.CloseUberShop();
			game.ToWorldMap();
			game.ToCamp(); // the speed-up button shows from the second visit to camp on
			game.PastTips();
			dynamic site = game.Object("BuildSite_1x1").GetComponent(game.Game.Type("Component_Constructible"));
			Assert.Equal("MonsterHouse_1", (string)site.m_targetDefinition.PrefabName);
			int huts = game.Count("MonsterHouse_1");

			// Short of gems: the confirmation sends the player to the gems instead; the building waits.
			game.Game.Console.SetPremium(1);
			site.AddProgress(0.1f); // a dragon's building work shows the meter with its speed-up button
			game.Run("click SpeedUp");
			game.Confirm();
			Assert.Equal(game.Text("Dialog_NotEnoughGems_Title"), game.DismissDialog());
			Assert.Equal(1, game.Currency("Premium"));
			Assert.True((float)site.m_timeLeft.TimeLeft > 50f);
			game.Run("click CloseButton");

			// With them: paid, the build is a second from done, and the next work of a dragon finishes the hut.
			game.Game.Console.SetPremium(100);
			site.AddProgress(0.1f);
			game.Run("click SpeedUp");
			game.Confirm();
			Assert.Equal(100 - (int)GameStart.Field(site, "m_speedUpCost"), game.Currency("Premium")); // the hut's speed-up price (2)
			Assert.InRange((float)site.m_timeLeft.TimeLeft, 0f, 1f);
			if (game.Count("MonsterHouse_1") == huts)
				site.AddProgress(1f); // a second of a dragon's building work (what Monster's build calls)
			game.Run("wait 2");
			Assert.Equal(huts + 1, game.Count("MonsterHouse_1"));
			Assert.Equal(0, game.Count("BuildSite_1x1"));
			game.Game.NothingWentWrong();
		}

		// Job 10: shops ----------------------------------------------------------------------------

		[Fact]
		public void Job10_UberShopTabsSellEggsForGemsAndBuildSitesForCoins()
		{
			using EconomyGame game = new EconomyGame();
			Assert.DoesNotMatch("(^|\n)! ", game.OpenUberShopTab("Tab_Eggs"));
			dynamic eggRow = EconomyGame.List((object)game.Get("Component_NGUI_ShopMenu", "NGUI_EggButton_ShopItems")).Single(r => (string)r.m_itemName.text == "Ember Egg");
			Assert.Contains("label \"Ember Egg\"", game.Run("screen"));
			int eggs = game.Count("Dragon_Crimson_0"), gems = game.Currency("Premium"), price = eggRow.CurrentCost;

			game.Press(eggRow); // a gem price asks first
			Assert.Equal(gems, game.Currency("Premium"));
			game.Confirm();
			Assert.Equal(gems - price, game.Currency("Premium"));
			Assert.Equal(eggs + 1, game.Count("Dragon_Crimson_0"));
			Assert.Equal(price + 2, (int)eggRow.CurrentCost); // the eggs' lasting price rise
			Assert.Equal((price + 2).ToString(), (string)eggRow.m_cost.text);

			game.Run("click Tab_Build", "wait 1");
			Assert.False((bool)game.Game.Instance("InLevel_UIEventHandler").EggMenu_Container.gameObject.activeSelf);
			dynamic hutRow = EconomyGame.List((object)game.Get("Component_NGUI_BuildMenu", "NGUI_MenuItems")).Single(r => (string)r.m_itemName.text == "Dragon Hut");
			int sites = game.Count("BuildSite_1x1"), coins = game.Currency("Emblems"), hutPrice = hutRow.CurrentCost;
			game.Press(hutRow); // coins buy at once
			game.Run("wait 1");
			Assert.Equal(coins - hutPrice, game.Currency("Emblems"));
			Assert.Equal(sites + 1, game.Count("BuildSite_1x1"));
			game.CloseUberShop();
			game.Game.NothingWentWrong();
		}

		[Fact]
		public void Job10_TimedShopSellsEachSlotUpToItsLimitThenTheMysteryItem()
		{
			using EconomyGame game = new EconomyGame();
			game.ToCamp();
			game.ToWorldMap();
			game.ToCamp(); // the trader's timed shop comes with the second visit to camp
			game.Game.Console.SetCoins(500);
			game.Game.Console.SetPremium(500);
			game.OpenUberShopTab("Tab_TimedShop");
			List<dynamic> rows = EconomyGame.List((object)game.Get("Component_NGUI_TimedShopMenu", "NGUI_MenuItems"));
			Assert.Equal(3, rows.Count); // the mystery slot waits
			Assert.NotNull(game.Get("Component_NGUI_TimedShopMenu", "NGUI_MysteryItemUnlockPanel"));
			List<dynamic> entries = EconomyGame.List((object)game.Get("ShopSaveManager", "SmartTimedShopEntries"));

			for (int slot = 0; slot < 3; slot++)
			{
				dynamic entry = entries[slot], row = rows[slot];
				while ((int)entry.m_timesPurchased < (int)entry.m_saleLimit)
				{
					int bought = entry.m_timesPurchased;
					game.Press(row);
					if ((int)entry.m_timesPurchased == bought)
						game.Confirm(); // the gem-priced slot asks first
					Assert.Equal(bought + 1, (int)entry.m_timesPurchased);
				}
				int coins = game.Currency("Emblems"), gems = game.Currency("Premium");
				game.Press(row); // sold out
				game.Run("frames 1");
				Assert.Null(game.Modal);
				Assert.Equal((coins, gems), (game.Currency("Emblems"), game.Currency("Premium")));
				Assert.Equal((int)entry.m_saleLimit, (int)entry.m_timesPurchased);
			}

			// All three sold out: the mystery slot opens, hidden until pressed, then sells.
			game.Run("click Tab_Eggs", "click Tab_TimedShop", "wait 1");
			rows = EconomyGame.List((object)game.Get("Component_NGUI_TimedShopMenu", "NGUI_MenuItems"));
			Assert.Equal(4, rows.Count);
			dynamic mystery = rows[3];
			Assert.False((bool)mystery.m_container_unlockedItems.activeSelf);
			game.Press(mystery);
			Assert.True((bool)mystery.m_container_unlockedItems.activeSelf);
			game.Press(mystery);
			game.Confirm();
			Assert.Equal(1, (int)entries[3].m_timesPurchased);
			game.CloseUberShop();
			game.Game.NothingWentWrong();
		}

		// Job 11: premium purchases ----------------------------------------------------------------

		[Fact]
		public void Job11_GemPacksAreCreditedOnlyForAPaidPurchaseWhichIsThenChecked()
		{
			using EconomyGame game = new EconomyGame();
			// On the world map before any level, its gem packs go to the channel's pay too: paid (the test's own
			// approval of the small pack's item "6"), the pack's gems are credited.
			game.Run("click PremiumPurchaseButton", "wait 1");
			int mapGems = game.Currency("Premium");
			dynamic tiny = EconomyGame.List((object)game.Get("Component_NGUI_PremiumCurrencyMenu", "NGUI_MenuItems")).Single(r => (string)GameStart.Field(r, "m_packDefinition").UnityID == "tiny");
			game.Call("YCoolSDK.ChannelSDK.Common.StandInChannelPay", "ApproveNextPurchase", "6");
			tiny.Event_Pressed();
			game.Run("wait 1");
			Assert.Equal(mapGems + (int)game.Get("PremiumCurrencyPackDefinition", "DefinitionMap")["tiny"].NumberOfGems, game.Currency("Premium"));
			game.Run("click CloseButton", "wait 1");

			game.OpenUberShopTab("Tab_Gems");
			dynamic packRow = EconomyGame.List((object)game.Get("Component_NGUI_PremiumCurrencyMenu", "NGUI_MenuItems")).Single(r => (string)r.m_premiumCurrencyAmount.text == "+300");
			Assert.True((bool)packRow.drawnObjectIcons[0].HasDrawnObject); // its bonus item shows
			int gems = game.Currency("Premium"), chests = game.Count("Chest_2");

			// The pack's button goes to the channel's pay, which answers unpaid: nothing is credited.
			game.Press(packRow);
			game.Run("wait 1");
			Assert.Equal(gems, game.Currency("Premium"));
			game.Run("click CloseButton");

			// Through the store (Billing): unpaid, declined, nothing credited.
			dynamic billing = game.Get("Billing", "Instance");
			dynamic pack = game.Get("PremiumCurrencyPackDefinition", "DefinitionMap")["medium"];
			billing.TryMakePurchase(pack);
			game.OkayOnDeveloperNote("OnPurchaseFailed: FAIL. Product: 'medium', PurchaseFailureReason: PaymentDeclined");
			Assert.Equal(game.Text("Dialog_Purcahase_Declined_Title"), game.DismissDialog());
			Assert.Equal(gems, game.Currency("Premium"));

			// Paid (the test's own approval): the gems and the bonus chest come at once (the verification
			// policy's default checks afterwards), and the receipt goes to the verifier, whose fixed remote
			// server the network refuses: the purchase is marked as failing verification, nothing counts as verified.
			int verifiedCents = game.Get("InnerMetrics", "DollarsSpentVerified");
			game.ApproveNextPurchase("medium", EconomyGame.Receipt("medium"));
			billing.TryMakePurchase(pack);
			game.Run("wait 2");
			Assert.Equal(gems + (int)pack.NumberOfGems, game.Currency("Premium"));
			Assert.Equal(chests + 1, game.Count("Chest_2"));
			Assert.True((bool)game.Game.Instance("InLevel_UIEventHandler").BoughtGemsModal.m_transitioner.IsShowing);
			Assert.True((bool)game.Get("InnerMetrics", "HasEverFailedIapVerification"));
			Assert.Equal(verifiedCents, (int)game.Get("InnerMetrics", "DollarsSpentVerified"));

			// The approval was for one purchase only.
			billing.TryMakePurchase(pack);
			game.OkayOnDeveloperNote("OnPurchaseFailed: FAIL");
			Assert.Equal(game.Text("Dialog_Purcahase_Declined_Title"), game.DismissDialog());
			Assert.Equal(gems + (int)pack.NumberOfGems, game.Currency("Premium"));
			game.Game.NothingWentWrong();
		}

		[Fact]
		public void Job11_WhenThePolicyChecksFirstAPurchaseTheServerCannotConfirmCreditsNothing()
		{
			using EconomyGame game = new EconomyGame();
			dynamic context = game.Call("BrataRen.Framework.Context.Context", "GetInstance");
			Assert.Equal(2, (int)context.GetData("mdsettingsctx", "sttg/iapvpolicy")); // the default: credit, then check
			context.PutData("mdsettingsctx", "sttg/iapvpolicy", 1, true); // VERIFICATION_POLICY_SYNC: check, then credit
			int gems = game.Currency("Premium");
			game.ApproveNextPurchase("tiny", EconomyGame.Receipt("tiny"));
			game.Game.Console.TestPurchase(); // the developer console's store purchase of the test pack
			game.Run("wait 1");
			game.OkayOnDeveloperNote("OnPurchaseFailed: FAIL. Product: 'tiny', PurchaseFailureReason: ProductUnavailable");
			Assert.Equal(game.Text("Dialog_Purcahase_Unavailable_Title"), game.DismissDialog());
			Assert.Equal(gems, game.Currency("Premium"));
			Assert.True((bool)game.Get("InnerMetrics", "HasEverFailedIapVerification"));

			// A receipt that cannot be read is refused before anything is sent.
			game.ApproveNextPurchase("tiny", "not a receipt");
			game.Game.Console.TestPurchase();
			game.OkayOnDeveloperNote("OnPurchaseFailed: FAIL. Product: 'tiny', PurchaseFailureReason: ProductUnavailable");
			Assert.Equal(game.Text("Dialog_Purcahase_Unavailable_Title"), game.DismissDialog());
			Assert.Equal(gems, game.Currency("Premium"));
			game.Game.NothingWentWrong();
		}

		// Job 12: offers ---------------------------------------------------------------------------

		[Fact]
		public void Job12_ATimedBundleChestFallsAtTenCampStarsAndSellsItsContentsWhileItsTimerRuns()
		{
			using EconomyGame game = new EconomyGame();
			// Timed bundle chests are on in this A/B test variant (the settings the A/B service hands in).
			game.Call("BrataRen.Framework.Context.Context", "GetInstance").PutData("mdsettingsctx", "sttg/timedchestbundlesenabled", true, true);
			game.ToCamp();
			game.PastTips();
			Assert.Equal(0, game.Count("TimedBundleChest_1"));

			// The camp's tenth star (the console's stars; the goals report the total): the first chest falls, its timer runs.
			game.Game.Console.AddCampStars(10);
			game.Call("BrataRen.MergeDragons.GGServices", "GetStatsManager").Update("hometotalstar", (int)game.Game.Game.CurrentLevel.Data.GoalsCompleteInAllChains);
			game.Run("wait 2");
			Assert.Equal(1, game.Count("TimedBundleChest_1"));
			dynamic timer = game.Call("BrataRen.MergeDragons.GGServices", "GetTimerManager").GetTimer("timedbundlechest_1");
			Assert.InRange((double)timer.RemainingTime, 1190, 1200);

			// A tap offers its contents for 100 gems; short of them, nothing is bought.
			dynamic chest = game.Object("TimedBundleChest_1");
			dynamic offer = game.Game.Instance("InLevel_UIEventHandler").ModalTimedBundle;
			game.TapUntil((object)chest, () => (bool)offer.m_transitioner.IsShowing);
			Assert.Matches("modals: .*ModalTimedBundle", game.Run("screen"));
			Assert.Equal("100", (string)offer.Label_Price.text);
			game.Game.Console.SetPremium(50);
			game.Run("click BuyButton");
			Assert.Equal(game.Text("Dialog_NotEnoughGems_Title"), game.DismissDialog());
			Assert.Equal(50, game.Currency("Premium"));
			Assert.False((bool)game.Call("ShopSaveManager", "HasPurchasedTimedBundleChest", "timedbundlechest_1"));
			game.Run("click CloseButton", "wait 1");

			// With the gems: bought, its timer stops, and the next tap opens it into an orb with its seven things.
			game.Game.Console.SetPremium(150);
			game.Run("click BuyButton");
			game.Run("wait 1");
			Assert.Equal(50, game.Currency("Premium"));
			Assert.True((bool)game.Call("ShopSaveManager", "HasPurchasedTimedBundleChest", "timedbundlechest_1"));
			Assert.True((bool)timer.Stopped);
			game.TapUntil((object)chest, () => game.Count("TimedBundleChest_1") == 0);
			game.Run("wait 2");
			Assert.Equal(7, (int)game.Object("Loot_Orb_1_Root").CustomLootBundle.Count);
			game.Game.NothingWentWrong();
		}

		[Fact]
		public void Job12_AStoreBundleOfferIsBoughtOnlyThroughAPaidStorePurchase()
		{
			using EconomyGame game = new EconomyGame();
			game.ToCamp();
			game.PastTips();
			dynamic bundles = game.Call("BrataRen.MergeDragons.GGServices", "GetBundleManager");
			bundles.StartBundleTimer("starter_pack_bundle", true); // the starter chest opened: its offer runs
			dynamic bundle = bundles.GetBundle("starter_pack_bundle");
			game.Game.Instance("InLevel_UIEventHandler").ShowTimedBundle(bundle); // what tapping its vault shows while the offer runs
			int gems = game.Currency("Premium");

			game.Run("click BuyButton"); // to the store, which answers unpaid
			game.OkayOnDeveloperNote("OnPurchaseFailed: FAIL. Product: 'starter_pack', PurchaseFailureReason: PaymentDeclined");
			Assert.Equal(game.Text("Dialog_Purcahase_Declined_Title"), game.DismissDialog());
			Assert.False((bool)game.Get("ShopSaveManager", "DidPurchaseStarterPack"));

			game.ApproveNextPurchase("starter_pack", EconomyGame.Receipt("starter_pack"));
			game.Game.Instance("InLevel_UIEventHandler").ShowTimedBundle(bundle);
			game.Run("click BuyButton", "wait 1");
			Assert.True((bool)game.Get("ShopSaveManager", "DidPurchaseStarterPack"));
			Assert.True((bool)game.Call("BrataRen.MergeDragons.GGServices", "GetTimerManager").GetTimer("starter_pack_bundle").Stopped);
			Assert.Equal(gems, game.Currency("Premium")); // the pack's gems come with its contents, from the vault
			game.Game.NothingWentWrong();
		}

		// Job 14: daily chests and gems ------------------------------------------------------------

		[Fact]
		public void Job14_TheCampsPlinthGivesAFreeChestThenWaits23Hours()
		{
			using EconomyGame game = new EconomyGame();
			const string chests = "BrataRen.MergeDragons.GGDailyChestsManager";
			game.ToCamp();
			game.PastTips();
			game.Run("drag 3 6 0 2", "wait 1"); // the camera up to the plinth
			dynamic plinth = game.Object("DailyChestPlinth_Root");
			Assert.True((bool)game.Call(chests, "IsDailyChestUnlocked"));
			int woodenChests = game.Count("Chest_1");

			game.TapUntil((object)plinth, () => game.Count("Chest_1") > woodenChests);
			game.Run("wait 1");
			Assert.Equal(woodenChests + 1, game.Count("Chest_1")); // the first in the daily chests' list
			Assert.False((bool)game.Call(chests, "IsDailyChestUnlocked"));
			Assert.InRange((double)game.Call(chests, "GetTimeUntilDailyChestUnlocked").TotalHours, 22.9, 23);
			Assert.Equal(1, (int)game.Call(chests, "GetTotalChestsCollected"));
			game.Run("tap " + EconomyGame.At(plinth), "wait 1", "tap " + EconomyGame.At(plinth), "wait 2");
			Assert.Equal(woodenChests + 1, game.Count("Chest_1"));

			// A day later the next one in the list comes (what the plinth's tap calls): the third day's is an iron chest.
			int ironChests = game.Count("Chest_2");
			for (int day = 2; day <= 3; day++)
			{
				game.Game.Set(chests, "timeOfLastDailyChest", DateTime.Now.AddHours(-23.01));
				plinth.Definition.TapBehavior.ActivateTapBehavior(plinth);
				game.Run("wait 2");
			}
			Assert.Equal(woodenChests + 2, game.Count("Chest_1"));
			Assert.Equal(ironChests + 1, game.Count("Chest_2"));
			Assert.Equal(3, (int)game.Call(chests, "GetTotalChestsCollected"));
			game.Game.NothingWentWrong();
		}

		// Job 16: daily pass (with job 14's daily gems) --------------------------------------------

		[Fact]
		public void Job16_ThePaidDailyPassGivesItsGemsOnceADayForItsDays()
		{
			using EconomyGame game = new EconomyGame();
			game.OpenUberShopTab("Tab_Gems");
			dynamic passRow = EconomyGame.List((object)game.Get("Component_NGUI_PremiumCurrencyMenu", "NGUI_MenuItems")).Single(r => (bool)r.m_premiumCurrencyAmount_small.gameObject.activeSelf);
			Assert.Equal("30 " + game.Text("Days") + " x 20", (string)passRow.m_premiumCurrencyAmount_small.text);
			dynamic hud = game.Game.Instance("InLevel_UIEventHandler").DailyPassHudButton;
			int gems = game.Currency("Premium");

			// The channel's pay answers unpaid: no pass.
			game.Press(passRow);
			game.Run("wait 1", "click CloseButton", "wait 1");
			Assert.Null(game.Get("DailyPass", "Instance"));
			Assert.Equal(gems, game.Currency("Premium"));

			// Paid (the test's own approval of the channel's item "3"): the pass starts with its first day's gems.
			game.Call("YCoolSDK.ChannelSDK.Common.StandInChannelPay", "ApproveNextPurchase", "3");
			game.OpenUberShopTab("Tab_Gems");
			game.Press(EconomyGame.List((object)game.Get("Component_NGUI_PremiumCurrencyMenu", "NGUI_MenuItems")).Single(r => (bool)r.m_premiumCurrencyAmount_small.gameObject.activeSelf));
			string shown = game.Run("wait 1", "screen");
			Assert.Matches("modals: Modal_CollectDailyGems", shown);
			Assert.Contains("label \"+20\"", shown);
			dynamic pass = game.Get("DailyPass", "Instance");
			Assert.Equal((1, 29), ((int)pass.DaysCollected, (int)pass.DaysLeftToCollect));
			Assert.Equal(gems + 20, game.Currency("Premium"));
			Assert.False((bool)hud.activeSelf); // today's are in
			dynamic dialog = game.Game.Instance("InLevel_UIEventHandler").Modal_CollectDailyGems;
			Assert.Equal(game.Text("Dialog_CollectDailyGems_Body").Replace("{0}", "1").Replace("{1}", "0").Replace("{2}", "29"), (string)dialog.BodyText.text);
			game.Run("click Modal_CollectDailyGems/OkayButton");

			// The next day the HUD button shows; a press collects that day's gems, once.
			game.Game.Console.DailyPass_ClearToday();
			game.Game.Instance("HUDButtonSpotManager").UpdateButtonVisibility();
			Assert.True((bool)hud.activeSelf);
			game.Run("click DailyPassHudButton", "wait 1");
			Assert.Equal(gems + 40, game.Currency("Premium"));
			Assert.Equal((2, 28), ((int)pass.DaysCollected, (int)pass.DaysLeftToCollect));
			Assert.False((bool)hud.activeSelf);
			game.Call("DailyPass", "ShowDailyGemsCollectedDialogAndTryGiveGems");
			Assert.Equal(gems + 40, game.Currency("Premium"));

			// Days not come for are lost: back after four days, three are missed.
			pass.LastCollectedTime = DateTime.Now.AddDays(-4);
			pass.LastUpdatedTime = DateTime.Now.AddDays(-4);
			Assert.True((bool)game.Call("DailyPass", "HasGemsToCollectToday"));
			Assert.Equal((2, 25, 3), ((int)pass.DaysCollected, (int)pass.DaysLeftToCollect, (int)pass.DaysMissed));
			game.Game.NothingWentWrong();
		}

		// Job 15: victory chests -------------------------------------------------------------------

		const string k_victoryChests = "BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager";

		[Fact]
		public void Job15_ChestsWonByWinningUnlockByTimeOrGemsInTheChestRoom()
		{
			using EconomyGame game = new EconomyGame();
			// The bring-home rewards, and with them the victory chests, come from the third level on.
			game.WinLevel("Level_Grasslands_1");
			game.WinLevel("Level_Grasslands_2");
			Assert.Equal("WorldMap", game.State);
			Assert.Equal(0, (int)game.Call(k_victoryChests, "NumberOfOccupiedSlots"));
			Assert.Contains("label \"Bronze Victory Chest", game.WinLevel("Level_Grasslands_3") + game.Run("screen"));
			dynamic slots = game.Get(k_victoryChests, "chestsInventory");
			string first = slots[0].m_chestPrefabName;
			Assert.StartsWith("VictoryChest_T1", first); // the first tier: little camp land healed yet
			game.Run("click DoneButton", "wait 3");
			game.WinLevel("Level_Grasslands_3"); // won again: a second chest
			string second = slots[1].m_chestPrefabName;
			Assert.StartsWith("VictoryChest_T1", second);
			game.Run("click DoneButton", "wait 3");

			game.ToCamp();
			game.PastTips();
			Assert.Matches("modals: .*VictoryChestRoom", game.Run("click VictoryChestsEntryButton"));
			Assert.Contains("ChestSlot_0/buttonStartUnlocking", game.Run("screen"));

			// The first starts unlocking; only one at a time, so the second can only be opened with gems.
			game.Run("click ChestSlot_0", "wait 1");
			Assert.Equal("Unlocking", slots[0].GetState().ToString());
			Assert.Equal("Locked", slots[1].GetState().ToString());
			int gems = game.Currency("Premium"), price = game.Get("MatchObjectDefinition", "Definitions")[second].OnTapGemCost;
			Assert.True(price > 0);
			Assert.Matches("modals: .*VictoryChestPurchaseConfirmation", game.Run("click ChestSlot_1"));
			int secondOnBoard = game.Count(second);
			game.Run("click BuyButton", "wait 2");
			Assert.Equal(gems - price, game.Currency("Premium"));
			Assert.Equal("Empty", slots[1].GetState().ToString());
			Assert.Equal(secondOnBoard + 1, game.Count(second));

			// Once its time has passed the first is ready and comes out free, already paid for.
			slots[0].m_timeUnlockStarted = DateTime.Now - slots[0].TimeToUnlockFromDefinition() - TimeSpan.FromSeconds(1);
			game.Run("click VictoryChestsEntryButton", "wait 1");
			Assert.Equal("Ready", slots[0].GetState().ToString());
			int firstOnBoard = game.Count(first);
			game.Run("click ChestSlot_0", "wait 2");
			Assert.Equal(firstOnBoard + 1, game.Count(first));
			Assert.Equal(0, (int)game.Call(k_victoryChests, "NumberOfOccupiedSlots"));
			Assert.Equal(gems - price, game.Currency("Premium"));

			// A chest that gets ready while its purchase confirmation is open comes out free from its button too.
			game.Call(k_victoryChests, "AddNewChestToInventory", first);
			game.Run("click VictoryChestsEntryButton", "wait 1", "click ChestSlot_0", "wait 1");
			Assert.Matches("modals: .*VictoryChestPurchaseConfirmation", game.Run("click ChestSlot_0"));
			slots[0].m_timeUnlockStarted = DateTime.Now - slots[0].TimeToUnlockFromDefinition() - TimeSpan.FromSeconds(1);
			game.Run("click BuyButton", "wait 2");
			Assert.Equal(firstOnBoard + 2, game.Count(first));
			Assert.Equal(0, (int)game.Call(k_victoryChests, "NumberOfOccupiedSlots"));
			Assert.Equal(gems - price, game.Currency("Premium"));
			game.Game.NothingWentWrong();
		}
	}

	/// <summary>Tests that move the process's time zone: they run alone, after the others.</summary>
	[CollectionDefinition("Time zone", DisableParallelization = true)]
	public class TimeZoneCollection { }

	[Collection("Time zone")]
	public class ChestTimeZoneTests
	{
		/// <summary>
		/// The chests' times are saved as UTC file times and come back as local times, as DateTime.Now that they
		/// are compared with: nine hours east of UTC, after a restart the daily chest still waits its 23 hours
		/// and an unlocking victory chest its ten minutes.
		/// </summary>
		[Fact]
		public void ChestTimersHoldAcrossARestartOutsideUtc()
		{
			const string daily = "BrataRen.MergeDragons.GGDailyChestsManager";
			const string victory = "BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager";
			string zone = Environment.GetEnvironmentVariable("TZ");
			Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
			TimeZoneInfo.ClearCachedData();
			GameStart first = new GameStart();
			try
			{
				first.Boot();
				first.Call(daily, "ResetDailyChestTimer");
				first.Call(victory, "AddNewChestToInventory", "VictoryChest_T1");
				first.Call(victory, "StartUnlocking", 0);
				first.Dispose();

				using GameStart next = new GameStart(first.DataPath);
				next.Boot();
				Assert.False((bool)next.Call(daily, "IsDailyChestUnlocked"));
				Assert.InRange((double)next.Call(daily, "GetTimeUntilDailyChestUnlocked").TotalHours, 22.9, 23);
				dynamic chest = next.Get(victory, "chestsInventory")[0];
				Assert.Equal("Unlocking", chest.GetState().ToString());
				Assert.InRange((int)chest.TimeToUnlockInSeconds(), 540, 600);
				next.NothingWentWrong();
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", zone);
				TimeZoneInfo.ClearCachedData();
				first.DeleteData();
			}
		}
	}
}
