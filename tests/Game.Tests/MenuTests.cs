/*
 * Checks the menus of a freshly built scene: the choice of language, the home screen's records and
 * rewards, the mode arrows, panel navigation and its badges, menu ads, the tutorial and the
 * frame-rate helper. The test class is itself the frame-rate listener and records each callback in
 * order, so a test can read the latest rate. Many asserts come between wait commands, so they
 * depend on transition and reward delays measured in the Host's time.
 */
using System.Collections.Generic;
using Ads;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : HostTest, HelperFPS.IFpsListener
	{
		/// <summary>
		/// Holds the rate names in callback order. The frame-rate test checks only the last one.
		/// </summary>
		private readonly List<string> _rates = new List<string>();

		void HelperFPS.IFpsListener.onLowFramerate()
		{
			_rates.Add("low");
		}

		void HelperFPS.IFpsListener.onMediumFramerate()
		{
			_rates.Add("medium");
		}

		void HelperFPS.IFpsListener.onFullFramerate()
		{
			_rates.Add("full");
		}

		private static bool Active(string path)
		{
			// Includes inactive objects in the search, so a hidden panel gives false rather than a
			// failed lookup.
			return Commands.Find(path, true).activeInHierarchy;
		}

		[Fact]
		public void LanguageIsPickedOnlyWhenNoneIsSaved()
		{
			Assert.Equal("English", Config.playerPrefsKeyLanguage);
			Assert.Contains("home/tapToPlay: TAP TO PLAY", Run("show"));
			Application.systemLanguage = SystemLanguage.French;
			Run("click canvas_ui_menu SetActive false", "click canvas_ui_menu SetActive true");
			// A saved language stays in place even after the system language changes and the menu
			// is re-enabled.
			Assert.Equal("English", Config.playerPrefsKeyLanguage);

			Config.playerPrefsKeyLanguage = "";
			string screen = Run("click canvas_ui_menu SetActive false", "click canvas_ui_menu SetActive true", "show");
			// Once the saved language is cleared, re-enabling the menu picks Chinese here, and the
			// home screen's text follows.
			Assert.Equal("Chinese", Config.playerPrefsKeyLanguage);
			Assert.Contains("home/tapToPlay: 点击开始", screen);
		}

		[Fact]
		public void HomeShowsTheModeRecordsAndChecksRewardsAfterOneSecond()
		{
			Assert.Equal(1, PlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
			// The best-round data asked for with 2 holds RoundID 2.
			Assert.Equal(2, Singleton<GameMain>.Instance.GetBestRoundData(2).RoundID);
			Run("click btOptions", "wait 1");
			PlayerPrefs.SetInt("ppKeyBestScore1", 42);
			PlayerPrefs.SetInt("ppKeyBestRound1", 3);
			PlayerPrefs.SetInt("ppKeyGamesPlayed1", 4);
			Config.playerPrefsKeyFacebookReward = 100;

			string screen = Run("click canvas_ui_menu HomeClicked", "wait 0.5", "show");
			Assert.Contains("home/bestScore: Best score : 42 (Round : 3)", screen);
			Assert.Contains("home/gamesPlayed: Games played : 4", screen);
			Assert.Equal(0, Config.playerPrefsKeyStarterPackDisplayed);
			// The Facebook reward of 100 is not yet paid 0.5 s after HomeClicked. It is paid by
			// 1.1 s.
			Assert.Equal(0, Config.playerPrefsKeyCoins);
			Run("wait 0.6");
			Assert.Equal(100, Config.playerPrefsKeyCoins);

			Text tap = Commands.Find("home/tapToPlay").GetComponent<Text>();
			float alpha = tap.color.a;
			Run("wait 0.1");
			// The tap-to-play label's alpha changes within 0.1 s.
			Assert.NotEqual(alpha, tap.color.a);

			PlayerPrefs.SetInt("ppKeyGamesPlayed1", 5);
			Run("click btOptions", "wait 1", "click canvas_ui_menu HomeClicked");
			// Four games played leave the starter pack undisplayed, while five games mark it
			// displayed on the next return home.
			Assert.Equal(1, Config.playerPrefsKeyStarterPackDisplayed);
		}

		[Fact]
		public void ArrowsSwitchModesWithinBothEndsAndHomeFollows()
		{
			// Exactly two mode blocks exist, so the arrows stop at mode ids 1 and 2.
			Assert.Equal(2, Commands.Find("modes").GetComponentsInChildren<GameModeController>(true).Length);
			PlayerPrefs.SetInt("ppKeyBestScore2", 30);
			// Previous at the first mode keeps CLASSIC and id 1.
			Assert.Contains("modes/game_mode_block(Clone): CLASSIC", Run("click modes PreviousArrowClicked", "show"));
			Assert.Equal(1, PlayerPrefs.GetInt("ppKeyCurrentGameModeId"));

			Run("click modes NextArrowClicked", "click modes NextArrowClicked");
			// Two Next clicks go no further than 2.
			Assert.Equal(2, PlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
			string screen = Run("click btOptions", "wait 1", "click canvas_ui_menu HomeClicked", "show");
			Assert.Contains("modes/game_mode_block(Clone): ARCADE", screen);
			Assert.DoesNotContain("CLASSIC", screen);
			// The home record is the one saved under the key ending in 2, the current mode.
			Assert.Contains("home/bestScore: Best score : 30 (Round : 0)", screen);

			Run("click modes PreviousArrowClicked");
			Assert.Equal(1, PlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		}

		[Fact]
		public void NavButtonsOpenPanelsHideThePreviousAndLockASecondTap()
		{
			Assert.Equal("menu-bt-upgrades", Commands.Find("btUpgrades/icon").GetComponent<Image>().sprite.name);
			// Missions is tapped right after Options, and that second tap is ignored. At 0.1 s
			// home and options are both still active.
			Run("click btOptions", "click btMissions", "wait 0.1");
			Assert.True(Active("canvas_ui_menu/home") && Active("canvas_ui_menu/options"));
			Run("wait 0.4");
			// By 0.5 s home is hidden, and missions never opened.
			Assert.False(Active("canvas_ui_menu/home") || Active("canvas_ui_menu/missions"));

			Run("click btUpgrades", "wait 0.6");
			Assert.True(Active("shop_panel_upgrades"));
			Assert.False(Active("canvas_ui_menu/options"));
			Run("click btCoins", "wait 0.6");
			Assert.True(Active("shop_panel_coins") && !Active("shop_panel_upgrades"));
			// ShopClicked with 3 opens the gifts page.
			Run("click canvas_ui_menu ShopClicked 3", "wait 0.6");
			Assert.True(Active("shop_panel_gifts"));
			Run("click btShop", "wait 0.6");
			Assert.True(Active("shop_panel_customization"));
			Run("click btMissions", "wait 0.6");
			Assert.True(Active("canvas_ui_menu/missions") && !Active("canvas_ui_menu/shop"));

			Run("click canvas_ui_menu HomeClicked", "wait 0.1");
			// Home shows at once while missions stays active until somewhere between 0.1 s and 0.3
			// s.
			Assert.True(Active("canvas_ui_menu/home") && Active("canvas_ui_menu/missions"));
			Run("wait 0.2");
			Assert.False(Active("canvas_ui_menu/missions"));
		}

		[Fact]
		public void MenuShowsAnAdEveryTwoSecondsOutOfGameOnly()
		{
			AdNetwork.shown.Clear();
			Run("wait 2");
			// Two seconds in the menu show one ad of type 2.
			Assert.Equal(new[] { 2 }, AdNetwork.shown);
			Run("click home TapToPlayClicked");
			AdNetwork.shown.Clear();
			Run("wait 4");
			// While a game runs, four seconds pass with no ad.
			Assert.Empty(AdNetwork.shown);
		}

		[Fact]
		public void MenuNotifShowsABadgeUntilItsMenuOpens()
		{
			string screen = Run("call EventManager.MenuNotif ppKeyMenuOptionsNotif true", "call EventManager.MenuNotif ppKeyMenuShopNotif true",
				"call EventManager.MenuNotif ppKeyMenuUpgradesNotif true", "show");
			// A notification stores 1 under its key and puts a "!" badge on its button.
			Assert.Equal(1, Config.playerPrefsKeyMenuOptionsNotif);
			Assert.Contains("btOptions/notifOptions: !", screen);
			Assert.Contains("btShop/notifShop: !", screen);
			Assert.Contains("btUpgrades/notifUpgrades: !", screen);
			Assert.DoesNotContain("notifMissions", screen);

			screen = Run("click btOptions", "wait 0.6", "click btUpgrades", "wait 0.6", "show");
			// Opening a menu resets its key to 0 and removes its badge, while other badges stay.
			Assert.Equal(0, Config.playerPrefsKeyMenuOptionsNotif);
			Assert.Equal(0, Config.playerPrefsKeyMenuUpgradesNotif);
			Assert.DoesNotContain("notifOptions", screen);
			Assert.DoesNotContain("notifUpgrades", screen);
			Assert.Contains("btShop/notifShop: !", screen);

			Config.playerPrefsKeyMenuMissionsNotif = 1;
			// A key already set shows its badge when the menu is re-enabled. Sending false removes
			// it.
			screen = Run("click canvas_ui_menu SetActive false", "click canvas_ui_menu SetActive true", "show");
			Assert.Contains("btMissions/notifMissions: !", screen);
			screen = Run("call EventManager.MenuNotif ppKeyMenuMissionsNotif false", "show");
			Assert.DoesNotContain("notifMissions", screen);

			Scene.Build(SystemLanguage.English, false); // a reload destroys this menu: the next one alone takes the notifications
			Commands.Frame();
			// The menu of the new scene takes the notification and shows the badge.
			Assert.Contains("btShop/notifShop: !", Run("call EventManager.MenuNotif ppKeyMenuShopNotif true", "show"));
		}

		[Fact]
		public void TutorialShowsLocalizedStepsAndHidesThemAll()
		{
			Run("click home TapToPlayClicked", "click tutorial SetActive true");
			Assert.Contains("game/tutorial/message: Tap to jump", Run("click tutorial set_Step 2", "show"));
			// Step 3 has no translation, so the key shows between # marks.
			Assert.Contains("game/tutorial/message: #game.tutoStepMessage3#", Run("click tutorial set_Step 3", "show"));
			Run("click tutorial Hide");
			// Hide deactivates the tutorial and its step objects.
			Assert.False(Active("tutorial") || Commands.Find("tutorial/step2", true).activeSelf);
		}

		[Fact]
		public void FpsLabelAndListenerFollowTheFrameRate()
		{
			HelperFPS.iFpsListener = this;
			try
			{
				// The listener reports full at 60 FPS, medium at 10 and low at 5.
				Assert.Contains("GUI: 60.00 FPS", Run("wait 1", "show"));
				Assert.Equal("full", _rates[^1]);
				Application.targetFrameRate = 10;
				Assert.Contains("GUI: 10.00 FPS", Run("wait 1", "show"));
				Assert.Equal("medium", _rates[^1]);
				Application.targetFrameRate = 5;
				Assert.Contains("GUI: 5.00 FPS", Run("wait 1", "show"));
				Assert.Equal("low", _rates[^1]);
			}
			finally
			{
				// Resets the listener and the frame rate so that later tests start unaffected.
				HelperFPS.iFpsListener = null;
				Application.targetFrameRate = Constants.frameRate;
			}
		}
	}
}
