/*
 * Exercises the shop, free-coins gifts, popups, packages, store purchases and the analytics,
 * social and platform services through the Host's command runner. Its SDK classes keep lists of
 * shown sheets, ads, dialogs and sent events that the tests assert on. A test clears those lists
 * first when it counts entries. Any global it changes (console writer, platform, device
 * identifier, config id) is put back in a finally block, so later tests start from the usual
 * state.
 */
using System;
using System.IO;
using System.Linq;
using Ads;
using Facebook.Unity;
using GameAnalyticsSDK;
using Host;
using Packages;
using PlayFab;
using PlayFab.ClientModels;
using TuneSDK;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Game.Tests
{
	public class ShopAndServicesTests : HostTest
	{
		/// <summary>
		/// Prefix for commands clicked on the _sdk_playfab object; the method name and its
		/// arguments follow it.
		/// </summary>
		private const string Sdk = "click _sdk_playfab ";

		// the Host's commands, with what the game logged on the console
		private static string Logged(params string[] commands)
		{
			// Console.Out is swapped for a StringWriter while the commands run and restored in
			// finally, even if a command throws, so the game's log lines are appended to the
			// returned screen text.
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try
			{
				return Run(commands) + log;
			}
			finally
			{
				Console.SetOut(console);
			}
		}

		/// <summary>
		/// Plays one game scoring the given points, ends it, declines the revive and returns home,
		/// so with rising scores each call sets a new best.
		/// </summary>
		private static void NewBest(int score)
		{
			Run("click home TapToPlayClicked", "call EventManager.AddScore " + score, "click canvas_game_2 EndGame false", "click canvas_game_2 ReviveCancelled", "wait 1", "click end_btn_home", "wait 1");
		}

		[Fact]
		public void ShopShowsTheChosenPageAndTheMenuFollowsAPageChange()
		{
			Tune.events.Clear();
			// A pending gifts notification, which showing the gifts page clears.
			Config.playerPrefsKeyMenuGiftsNotif = 1;
			// Page 1 is upgrades and page 3 is gifts, and only the shown page's panel exists.
			Run("click canvas_ui_menu ShopClicked 1", "wait 1");
			Assert.NotNull(Commands.Find("shop_panel_upgrades"));
			Assert.Null(Commands.Find("shop_panel_customization"));

			Run("click shop PageClicked 3", "wait 1");
			Assert.NotNull(Commands.Find("shop_panel_gifts"));
			Assert.Null(Commands.Find("shop_panel_upgrades"));
			Assert.Equal(0, Config.playerPrefsKeyMenuGiftsNotif);
			// Changing page inside the shop does not report OPEN_SHOP a second time.
			Assert.Single(Tune.events, e => e.name == "OPEN_SHOP");
		}

		[Fact]
		public void FreeCoinsItemsOpenTheirAddressAndTheirRewardIsCreditedOnce()
		{
			GameAnalytics.events.Clear();
			NPBinding.Sharing.shown.Clear();
			string screen = Run("click canvas_ui_menu GiftsClicked", "wait 1", "show");
			foreach (string action in new[] { "LIKE", "FOLLOW", "SUBSCRIBE", "SHARE", "RATE", "OFFERS" })
			{
				Assert.Contains("free_coins_item(Clone)/actionValue: " + action, screen);
			}
			// Five items show +100 and one shows +++, counted by splitting on the text: n
			// occurrences give n + 1 pieces.
			Assert.Equal(5, screen.Split("coinsValue: +100").Length - 1);
			Assert.Contains("coinsValue: +++", screen);
			Assert.Equal("shop-itemFreeCoins-icon-youtube", Commands.Find("shop_panel_gifts/2/icon").GetComponent<Image>().sprite.name);

			// Twelve clicks, two on each of items 0 to 5 (i / 2 gives 0, 0, 1, 1, ..., 5, 5), then
			// a wait; the repeat clicks check that each reward is counted once.
			string log = Logged(Enumerable.Range(0, 12).Select(i => "click shop_panel_gifts/" + i / 2 + " ItemClicked").Append("wait 2").ToArray());
			Assert.Contains("OpenURL fb://page/000000000000000", log);
			Assert.Contains("OpenURL https://www.facebook.com/example_games", log);
			Assert.Contains("OpenURL https://twitter.com/example_games", log);
			Assert.Contains("OpenURL https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID", log);
			Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.jumpgame&hl=fr", log);
			Assert.Equal("https://social.example/studio", NPBinding.Sharing.shown.Last().URL);
			foreach (string item in new[] { "facebook", "twitter", "youtube", "share", "rate" })
			{
				Assert.Single(GameAnalytics.events, "design offerwall:" + item + "Clicked");
			}
			// The offers item is the only one that reports every click.
			Assert.Equal(2, GameAnalytics.events.Count(e => e == "design offerwall:supersonicClicked"));
			// The share reward is recorded, but no coins are credited while the gifts page stays
			// open.
			Assert.Equal(100, Config.playerPrefsKeyShareReward);
			Assert.Equal(0, Config.playerPrefsKeyWebsiteReward);
			Assert.Equal(0, Config.playerPrefsKeyCoins);

			Run("click canvas_ui_menu HomeClicked", "wait 2", "click canvas_ui_menu GiftsClicked", "wait 1", "click shop_panel_gifts/0 ItemClicked", "click canvas_ui_menu HomeClicked", "wait 2");
			// Returning home credits the pending rewards, 500 coins in all, and sets the Facebook
			// reward to -1.
			Assert.Equal(500, Config.playerPrefsKeyCoins);
			Assert.Equal(-1, Config.playerPrefsKeyFacebookReward);
		}

		[Fact]
		public void OfflineFreeCoinsShowNoInternetAndPopupsCloseThroughTheirAnimation()
		{
			// Offline, the item opens the no-internet popup and leaves the reward at 0.
			Application.internetReachability = NetworkReachability.NotReachable;
			string screen = Run("click canvas_ui_menu GiftsClicked", "wait 1", "click shop_panel_gifts/0 ItemClicked", "show");
			Assert.Contains("popup_no_internet/title: NO INTERNET", screen);
			Assert.Contains("popup_no_internet/message: Check your internet connection and try again.", screen);
			Assert.Contains("popup_no_internet/okButton: OK", screen);
			Assert.Equal(0, Config.playerPrefsKeyFacebookReward);

			// ClosePopup only starts the closing animation, so the popup stays in the dump until
			// after a wait.
			screen = Run("click popup_no_internet ClosePopup true", "click popup_quit SetActive true", "show");
			Assert.Contains("popup_no_internet/title", screen);
			Assert.Contains("popup_quit/title: QUIT", screen);
			Assert.Contains("popup_quit/message: Do you really want to quit?", screen);
			Assert.Contains("popup_quit/yesButton: YES", screen);
			Assert.Contains("popup_quit/noButton: NO", screen);

			screen = Run("click popup_quit ClosePopup true", "wait 1", "show");
			Assert.DoesNotContain("popup_", screen);
		}

		[Fact]
		public void PopupNoCoinGivesFiftyCoinsForAVideoOrOpensTheCoinsShop()
		{
			AdNetwork.shown.Clear();
			string screen = Run("click popup_no_coin SetActive true", "show");
			Assert.Contains("popup_no_coin/title: NOT ENOUGH COINS", screen);
			Assert.Contains("popup_no_coin/message: You don't have enough coins.", screen);
			Assert.Contains("popup_no_coin/buyLabelButton: BUY", screen);
			Assert.Contains("popup_no_coin/buyValueButton: +200", screen);
			Assert.Contains("popup_no_coin/videoLabelButton: WATCH A VIDEO", screen);
			Assert.Contains("popup_no_coin/videoValueButton: +50", screen);
			Assert.Contains("popup_no_coin/laterButton: LATER", screen);

			// Watching ad 1 credits 50 coins and the popup is gone after its animation.
			Run("click popup_no_coin VideoClicked", "wait 1");
			Assert.Contains(1, AdNetwork.shown);
			Assert.Equal(50, Config.playerPrefsKeyCoins);
			Assert.Null(Commands.Find("popup_no_coin"));

			Run("click popup_no_coin SetActive true", "click popup_no_coin LaterClicked", "wait 1");
			Assert.Null(Commands.Find("popup_no_coin"));
			// Buy closes the popup and opens the shop on its coins page.
			Run("click popup_no_coin SetActive true", "click popup_no_coin BuyClicked", "wait 1");
			Assert.Null(Commands.Find("popup_no_coin"));
			Assert.NotNull(Commands.Find("shop_panel_coins"));
		}

		[Fact]
		public void PackagesAreRecordedOnlyWhenTheStorePays()
		{
			// Until the store pays, clicking the new-player pack records nothing and its button
			// stays.
			Run("wait 1", "click btnNewplayer SetActive true", "click btnNewplayer");
			Assert.False(Singleton<GameMain>.Instance.ifPackageExit(PackageType.NewPlayer));
			Assert.NotNull(Commands.Find("btnNewplayer"));

			// Once the store pays, the package is recorded and its button removed.
			PackageControl.TestPays = true;
			Run("click btnNewplayer");
			Assert.True(Singleton<GameMain>.Instance.ifPackageExit(PackageType.NewPlayer));
			Assert.Null(Commands.Find("btnNewplayer"));

			// The confirm package bought at game end adds one revive prop, shown on the revive
			// popup.
			string screen = Run("click home TapToPlayClicked", "click canvas_game_2 EndGame false", "wait 1", "click back_img_yes_confirmPackage SetActive true", "click back_img_yes_confirmPackage", "show");
			Assert.True(Singleton<GameMain>.Instance.ifPackageExit(PackageType.Confirm));
			Assert.Contains("popup_revive/propCount: 1", screen);
		}

		[Fact]
		public void StarterPackGrantsItsBundleAndRefreshesTheOpenGrid()
		{
			Assert.Equal(3, HelperPlayFab.instance.playfabItems.Count);
			Run("click canvas_ui_menu ShopClicked 0", "wait 1");
			Assert.NotNull(Commands.Find("shop_panel_customization/1/lock"));

			// The starter pack removes the lock from the open grid's second entry at once, gives
			// 2000 coins, premium and skin visibility, and unlocks customizations 2 and 3.
			Run(Sdk + "StartPlayFabPurchaseAction com.example.tanoojump.starterpack1");
			Assert.Null(Commands.Find("shop_panel_customization/1/lock"));
			Assert.Equal(2000, Config.playerPrefsKeyCoins);
			Assert.Equal(1, Config.playerPrefsKeyIsPremium);
			Assert.Equal(1, Config.playerPrefsKeySkinVisibility);
			Assert.Equal(new[] { 2, 3 }, Config.playerPrefsKeyCustomizationsUnlocked.Where(id => id < 4));

			// Together these two purchases add 1000 coins, for 3000.
			Run(Sdk + "StartPlayFabPurchaseAction com.example.tanoojump.coins1000", Sdk + "StartPlayFabPurchaseAction com.privavel.tanoo.coinsdoublerfull");
			Assert.Equal(3000, Config.playerPrefsKeyCoins);
		}

		[Fact]
		public void RealMoneyPurchasesGrantOnlyWhenPaidAndPacksRestore()
		{
			StoreItemsManager.instance.items.Clear();
			// A full purchase: start it, then validate the receipt, each followed by a short wait
			// for the callbacks.
			string[] buy = { Sdk + "StartPlayFabPurchase com.example.tanoojump.coins1000", "wait 0.1", Sdk + "ValidatePurchase receipt signature EUR 99 com.example.tanoojump.coins1000 consumable", "wait 0.1" };
			// GetShop loads the three store items first; while purchases go unpaid, no coins are
			// granted.
			Run(buy.Prepend(Sdk + "GetShop").ToArray());
			Assert.Equal(3, StoreItemsManager.instance.items.Count);
			Assert.Equal(0, Config.playerPrefsKeyCoins);

			PlayFabClientAPI.TestPaysPurchases = true;
			Run(buy);
			Assert.Equal(2000, Config.playerPrefsKeyCoins);

			// Restoring the starter pack grants its bundle again, taking the coins from 2000 to
			// 4000.
			Run(Sdk + "RestorePack com.example.tanoojump.starterpack1");
			Assert.Equal(4000, Config.playerPrefsKeyCoins);
			Assert.Equal(1, Config.playerPrefsKeyIsPremium);
			Assert.Equal(1, Config.playerPrefsKeySkinVisibility);
			Assert.Contains(3, Config.playerPrefsKeyCustomizationsUnlocked);
		}

		[Fact]
		public void PlayFabReachesTheServerOnlyOnceLoggedInAndKeepsTheUserData()
		{
			GetUserCombinedInfoResult info = null;
			// Reads the account from the server and runs one frame so the callback fills info.
			Func<GetUserCombinedInfoResult> server = () =>
			{
				PlayFabClientAPI.GetUserCombinedInfo(new GetUserCombinedInfoRequest(), r => info = r, null);
				Run("wait 0");
				return info;
			};
			// With an empty device id the helper stays logged out, so its calls below do not reach
			// the server; the id is put back in finally.
			SystemInfo.deviceUniqueIdentifier = "";
			try
			{
				Scene.Build(SystemLanguage.English, false);
				Commands.Frame();
				PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "host-device", CreateAccount = true }, null, null);
				Run(Sdk + "AddVirtualCurrency 10", Sdk + "AddInventoryItem skin_gaz 0");
				Assert.False(HelperPlayFab.instance.IsLogin);
				Assert.Equal(0, server().VirtualCurrency["CO"]);
				Assert.Empty(info.Inventory);
			}
			finally
			{
				SystemInfo.deviceUniqueIdentifier = "host-device";
			}

			// After Initialize logs the helper in, currency and inventory changes reach the
			// server.
			Run(Sdk + "Initialize", Sdk + "AddVirtualCurrency 10", Sdk + "SubtractVirtualCurrency 3", Sdk + "AddInventoryItem skin_gaz 5");
			Assert.True(HelperPlayFab.instance.IsLogin);
			Assert.Equal(2, server().VirtualCurrency["CO"]);
			Assert.Equal("skin_gaz", Assert.Single(info.Inventory).ItemId);

			// Ending a game writes the saved progress to the user data under the ppKey names.
			Run("click home TapToPlayClicked", "call EventManager.AddScore 30", "call EventManager.AddCoin 5", "click canvas_game_2 EndGame false", "click canvas_game_2 ReviveCancelled", "wait 1");
			GetUserDataResult data = null;
			PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => data = r, null);
			Run("wait 0");
			Assert.Equal("30", data.Data["ppKeyBestScore1"].Value);
			Assert.Equal("1", data.Data["ppKeyGamesPlayed1"].Value);
			Assert.Equal("5", data.Data["ppKeyCoins"].Value);
			Assert.Equal(Config.playerPrefsKeyMissionsValues, data.Data["ppKeyMissionsValues"].Value);
			Assert.Equal(Config.playerPrefsKeyMissionsGroup.ToString(), data.Data["ppKeyMissionsGroup"].Value);
			// The 5 coins from the game are added to the server balance: 2 + 5 = 7.
			Assert.Equal(7, server().VirtualCurrency["CO"]);
		}

		[Fact]
		public void ChangeConfigCyclesTheIdsAndIgnoresAClickWhileLoading()
		{
			try
			{
				Run("click canvas_ui_menu OptionsClicked", "wait 1");
				// Each click moves to the next config id, and the first click gives configA.
				string screen = Run("click options ChangeConfigClicked", "show");
				Assert.Equal("configA", Constants.configId);
				Assert.Equal("configA", GameController.config["configId"]);
				Assert.Contains("options/labelButton: CONFIGA", screen);

				// While the PlayFab config is loading, a click is ignored.
				GameLoader.instance.isConfigPlayFabLoaded = false;
				Run("click options ChangeConfigClicked");
				Assert.Equal("configA", Constants.configId);

				GameLoader.instance.isConfigPlayFabLoaded = true;
				// Two more clicks wrap back to default.
				screen = Run("click options ChangeConfigClicked", "click options ChangeConfigClicked", "show");
				Assert.Equal("default", GameController.config["configId"]);
				Assert.Contains("options/labelButton: DEFAULT", screen);

				GameController.config = null;
				Run(Sdk + "LoadDefaultConfig");
				Assert.Equal("default", GameController.config["configId"]);
			}
			finally
			{
				// Restores the default id for the other tests.
				Constants.configId = "default";
			}
		}

		[Fact]
		public void NewBestsAskToShareOnceEnoughAndTheDialogButtonsAnswer()
		{
			// A dialog left by an earlier test is dismissed with its second button first.
			if (NPBinding.UI.Dialog != null)
			{
				NPBinding.UI.Press(NPBinding.UI.Dialog.Buttons[1]);
			}
			NPBinding.Sharing.shown.Clear();
			RuntimePlatform platform = Application.platform;
			Application.platform = RuntimePlatform.Android;
			try
			{
				// Four new bests, 10 to 40, bring no prompt; the fifth, 50, does.
				for (int score = 10; score <= 40; score += 10)
				{
					NewBest(score);
				}
				Assert.Null(NPBinding.UI.Dialog);
				NewBest(50);
				Assert.Equal(new[] { "Share", "Not now", "Never" }, NPBinding.UI.Dialog.Buttons);

				Run("press Share");
				ShareSheet sheet = Assert.Single(NPBinding.Sharing.shown);
				Assert.Equal("I scored 50 points on Tanoo Jump! https://play.google.com/store/apps/details?id=com.example.tanoojump&hl=fr", sheet.Text);
				Assert.Equal("fbimage", sheet.Image.name);

				// Not now only postpones the prompt; Never stops it, so the best of 80 shows no
				// dialog.
				NewBest(60);
				Run("press Not now");
				NewBest(70);
				Assert.Contains("dialog: New best score!", Run("show", "press Never"));
				NewBest(80);
				Assert.Null(NPBinding.UI.Dialog);
			}
			finally
			{
				Application.platform = platform;
			}
		}

		[Fact]
		public void AnalyticsStopAtHalfAMillionCoinsButDimensionsAlwaysGo()
		{
			// At 499999 coins the design event is still sent; at 500000 only the custom dimension
			// goes out.
			Config.playerPrefsKeyCoins = 499999;
			Run("click canvas_ui_menu GiftsClicked", "wait 1");
			GameAnalytics.events.Clear();
			Run("click shop_panel_gifts/5 ItemClicked");
			Assert.Equal(new[] { "design offerwall:supersonicClicked" }, GameAnalytics.events);

			Config.playerPrefsKeyCoins = 500000;
			GameAnalytics.events.Clear();
			Run("click shop_panel_gifts/5 ItemClicked", "call HelperGameAnalytics.SetCustomDimension01 whale");
			Assert.Equal(new[] { "dimension01 whale" }, GameAnalytics.events);
		}

		[Fact]
		public void TuneAndFacebookMeasureTheSessionPurchasesAndSpentCredits()
		{
			Tune.events.Clear();
			FB.events.Clear();
			// Building the scene and running one frame starts one more Tune session.
			int sessions = Tune.sessions;
			Scene.Build(SystemLanguage.English, false);
			Commands.Frame();
			Assert.Equal(sessions + 1, Tune.sessions);
			Assert.Equal("com.example.tanoojump", Tune.packageName);

			Run("click canvas_ui_menu ShopClicked 2", "call HelperTune.CompletePurchaseEvent 199 EUR coins1000 receipt signature", "call HelperTune.SpentCredits 10 skin");
			// LOGIN comes from the scene start, before the shop opens.
			Assert.Equal(new[] { "LOGIN", "OPEN_SHOP", "PURCHASE", "SPENT_CREDITS" }, Tune.events.Select(e => e.name));
			TuneEvent purchase = Tune.events[2];
			// Revenue is passed in cents: 199 becomes 1.99.
			Assert.Equal(1.99, purchase.revenue.Value, 2);
			Assert.Equal(1.99, purchase.eventItems[0].revenue.Value, 2);
			Assert.Equal("EUR", purchase.currencyCode);
			Assert.Equal("signature", purchase.receiptSignature);
			Assert.Equal(10, Tune.events[3].quantity);
			Assert.Equal("skin", Tune.events[3].contentType);

			Singleton<HelperFacebookTracking>.Instance.LogPurchase(1.99f, "EUR", "pack");
			Singleton<HelperFacebookTracking>.Instance.LogSpentCredits(10, "skin");
			// The Facebook purchase and spent-credit logs carry the package name and the item as
			// parameters.
			Assert.Equal(new[] { "purchase 1.99 EUR tanoojump_packagename=pack", "fb_mobile_spent_credits 10 tanoojump_purchased_item=skin" }, FB.events);
		}

		[Fact]
		public void LeaderboardReachesSocialAndNotificationsAreScheduledOnce()
		{
			Social.localUser.authenticated = false;
			Social.scores.Clear();
			Social.progress.Clear();
			// Login authenticates the local user; shown leaderboards and achievements print their
			// entries to the console.
			string log = Logged(Sdk + "Login", Sdk + "ReportScoreToLeaderboard best 42", Sdk + "ReportProgressToLeaderboard ach 50", Sdk + "ShowLeaderboard", Sdk + "ShowAchievements");
			Assert.True(Social.localUser.authenticated);
			Assert.Contains("Leaderboard best: Player 42", log);
			Assert.Contains("Achievement ach: 50%", log);
			Assert.Equal("1#2#", Config.playerPrefsKeyNotifications);

			Scene.Build(SystemLanguage.English, false);
			PlayerPrefs.SetString("ppKeyNotifications", "2#");
			Commands.Frame();
			// Rebuilding with "2#" already saved schedules only the missing 1, appended after it.
			Assert.Equal("2#1#", Config.playerPrefsKeyNotifications);
		}
	}
}
