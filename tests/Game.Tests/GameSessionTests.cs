/*
 * Plays whole game sessions through the Host's text commands and checks what follows: the printed
 * screen, the saved preferences and config, the analytics events, and the ads and purchases of the
 * stub SDK. Each test begins on a scene the HostTest constructor has just built. The static lists
 * that outlive that scene, meaning analytics events, ads shown and shares, are cleared first by
 * the tests that assert on them. A game starts with TapToPlayClicked on home. The Die steps end a
 * game without a revive and print the end screen.
 */
using System.Collections.Generic;
using System.Linq;
using Ads;
using GameAnalyticsSDK;
using Host;
using Packages;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Game.Tests
{
	public class GameSessionTests : HostTest
	{
		private const string Revive = "canvas_game_2/popup_revive";
		/// <summary>
		/// Ends the game, refuses the revive, waits one second for the end screen, and then prints
		/// the screen. Because "show" comes last, Run(Die) returns the end screen's text.
		/// </summary>
		private static readonly string[] Die = { "click canvas_game_2 EndGame false", "click canvas_game_2 ReviveCancelled", "wait 1", "show" };

		private static bool Shown(string path)
		{
			// Commands.Find without a second argument returns null for a hidden object. Tests that
			// need a hidden one, like the skip button, pass true instead.
			return Commands.Find(path) != null;
		}

		[Fact]
		public void TapToPlayStartsAGameOfTheChosenMode()
		{
			GameAnalytics.events.Clear();
			AdNetwork.shown.Clear();
			Config.playerPrefsKeyMissionsValues = "1:4#2:7#3:0#4:0#5:0#6:0#7:0#8:0#9:0";

			// One NextArrowClicked before starting selects the arcade mode, which the progression
			// event then names.
			Run("click modes NextArrowClicked", "click home TapToPlayClicked", "wait 3");

			Assert.True(Shown("canvas_ui_menu/game") && !Shown("canvas_ui_menu/home"));
			// Starting a game resets the first mission's value from 4 to 0, while the second
			// mission keeps its 7.
			Assert.StartsWith("1:0#2:7#", Config.playerPrefsKeyMissionsValues);
			Assert.Equal("musicGame", Singleton<SoundManager>.Instance.GetComponent<AudioSource>().clip.name);
			// The doubled space is part of the expected event text.
			Assert.Contains("progression Start playGame arcade  0", GameAnalytics.events);
			Assert.Empty(AdNetwork.shown); // no interstitial while the game runs
		}

		[Fact]
		public void ScoreAndCoinsReachTheRunningGame()
		{
			Run("click home TapToPlayClicked", "call EventManager.AddScore 30", "call EventManager.AddCoin 5", "click canvas_game_2 EndGame false");

			// The keys ending in 1 receive the score and coins only once EndGame has run.
			Assert.Equal(30, PlayerPrefs.GetInt("ppKeyLastScore1"));
			Assert.Equal(5, PlayerPrefs.GetInt("ppKeyLastCoins1"));
		}

		[Fact]
		public void PauseResumesRestartsOrQuitsToHome()
		{
			GameAnalytics.events.Clear();
			Run("click home TapToPlayClicked", "click canvas_game_2 SetPause");
			Assert.True(Shown("canvas_ui_menu/pause") && !Shown("canvas_ui_menu/game") && GameController.Instance.IsPaused);

			Run("click canvas_ui_menu QuitPauseToGame");
			Assert.True(Shown("canvas_ui_menu/game") && !Shown("canvas_ui_menu/pause") && !GameController.Instance.IsPaused);

			Run("click canvas_game_2 SetPause", "click canvas_ui_menu QuitPauseToRestartGame");
			Assert.True(Shown("canvas_ui_menu/game") && !Shown("canvas_ui_menu/pause") && !GameController.Instance.IsPaused);
			// A restart sends its own progression Start, so one tap to play plus one restart gives
			// two.
			Assert.Equal(2, GameAnalytics.events.Count(e => e.StartsWith("progression Start")));

			// Returning home takes two clicks, a start and a finish, and leaves the game not
			// started.
			Run("click canvas_game_2 SetPause", "click canvas_ui_menu QuitPauseToHomeStart", "click canvas_ui_menu QuitPauseToHomeFinish");
			Assert.True(Shown("canvas_ui_menu/home") && !Shown("canvas_ui_menu/pause") && !Shown("canvas_ui_menu/game"));
			Assert.False(GameController.Instance.IsStarted);
		}

		[Fact]
		public void EndGameOffersAReviveThatCoinsResume()
		{
			GameAnalytics.events.Clear();
			Config.playerPrefsKeyCoins = 150;
			string popup = Run("click home TapToPlayClicked", "wait 2", "call EventManager.AddScore 3", "click canvas_game_2 EndGame false", "show");
			// With a score of 3 and no revive props owned, the popup shows a prop count of 0.
			Assert.Contains(Revive + "/propCount: 0", popup);
			Assert.Contains(Revive + "/noButton: NO THANKS", popup);

			Run("click canvas_game_2 ReviveCoinsAccepted", "call EventManager.AddScore 4", "wait 1");

			Assert.True(!Shown(Revive) && !GameController.Instance.IsPaused);
			// The revive took 100 coins here: 150 before, 50 after.
			Assert.Equal(50, Config.playerPrefsKeyCoins);
			// The end screen shows 7, the 3 scored before the revive plus the 4 after it, so a
			// revive keeps the score.
			Assert.Contains("canvas_ui_menu/end/score: 7", Run(Die));
			// The 3 seconds are the 2 waited before the revive plus the 1 waited inside Die.
			Assert.Contains("design game:endGame:classic:gameDuration 3", GameAnalytics.events); // the time played before and after the revive
		}

		[Fact]
		public void VideoPropAndGiftRevivesResumeOnlyWhenGranted()
		{
			AdNetwork.shown.Clear();
			GameAnalytics.events.Clear();
			// The video revive shows an ad of type 1. The stub network closes the ad at once, so
			// 0.1 s is enough for the game to resume.
			Run("click home TapToPlayClicked", "click canvas_game_2 EndGame false", "click canvas_game_2 ReviveVideoAccepted", "wait 0.1");
			Assert.Contains(1, AdNetwork.shown);
			Assert.Contains("design game:revive:complete", GameAnalytics.events);
			Assert.True(!Shown(Revive) && !GameController.Instance.IsPaused);

			Run("click canvas_game_2 EndGame false", "click canvas_game_2 RevivePropAccepted");
			// With no prop to spend, the prop revive leaves the popup open and the game paused.
			Assert.True(Shown(Revive) && GameController.Instance.IsPaused); // no prop to spend

			// TestPays makes the stub store report the purchase as paid, so confirming the package
			// adds one prop with id 20003.
			PackageControl.TestPays = true;
			string bought = Run("click " + Revive + "/back_img_yes_confirmPackage SetActive true", "click " + Revive + "/back_img_yes_confirmPackage", "show");
			Assert.Contains(Revive + "/propCount: 1", bought);
			Run("click " + Revive + "/back_img_yes_reviveProp");
			// Spending that prop on the revive brings its count back to 0.
			Assert.Equal(0, Singleton<GameMain>.Instance.GetPropData(20003).propCount);
			Assert.True(!Shown(Revive) && !GameController.Instance.IsPaused);

			Run("click canvas_game_2 EndGame false", "click " + Revive + "/back_img_yes_revivePackage");
			// The package revive also gives the player a shield.
			Assert.True(PlayerController.Instance.hasShield && !Shown(Revive) && !GameController.Instance.IsPaused);
		}

		[Fact]
		public void GameOverShowsTheEndScreenThenHomeCountsTheGame()
		{
			Run("click home TapToPlayClicked", "call EventManager.AddScore 30", "call EventManager.AddCoin 5", "click canvas_game_2 EndGame false", "click canvas_game_2 ReviveCancelled", "wait 0.3");
			// Only 0.3 s after refusing the revive, the end screen is still hidden. It appears by
			// 0.8 s.
			Assert.False(Shown("canvas_ui_menu/end"));

			string end = Run("wait 0.5", "show");
			Assert.Contains("canvas_ui_menu/end/score: 30", end);
			Assert.Contains("canvas_ui_menu/end/coins: +5", end);
			// The 5 coins earned are added to a total that started at 0.
			Assert.Equal(5, Config.playerPrefsKeyCoins);
			Dictionary<string, UserDataRecord> data = null;
			// GetUserData answers through its callback, so the test waits 0.1 s before reading the
			// data. The server keeps best score 30 and one game played as strings.
			PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => data = r.Data, null);
			Run("wait 0.1");
			Assert.Equal("30", data["ppKeyBestScore1"].Value);
			Assert.Equal("1", data["ppKeyGamesPlayed1"].Value);

			string home = Run("click end_btn_home", "wait 1", "show");
			Assert.Contains("home/bestScore: Best score : 30 (Round : 0)", home);
			Assert.Contains("home/gamesPlayed: Games played : 1", home);
			Assert.False(Shown("canvas_ui_menu/end"));
		}

		[Fact]
		public void EndScreenDoublesCoinsSharesOnlyANewBestAndReplaysOrShops()
		{
			NPBinding.Sharing.shown.Clear();
			// With double coins on, the 5 coins earned count as 10.
			Config.isDoubleCoins = true;
			// The shared best is preset to Constants.minHighScore. The test then expects 20 points
			// to give a share, and a later 10 points to open no dialog.
			PlayerPrefs.SetInt("ppKeyShareBestScore", Constants.minHighScore);
			Run("click home TapToPlayClicked", "call EventManager.AddScore 20", "call EventManager.AddCoin 5");
			Run(Die);
			Assert.Equal(10, Config.playerPrefsKeyCoins);

			Run("press Share");
			Assert.StartsWith("I scored 20 points", NPBinding.Sharing.shown.Single().Text);

			// Replay adds only score 10 and no coins. The end screen shows +0, and the best stays
			// 20.
			string end = Run(new[] { "click end_btn_play", "call EventManager.AddScore 10" }.Concat(Die).ToArray());
			Assert.Contains("end/score: 10", end);
			Assert.Contains("end/coins: +0", end);
			Assert.Contains("end/bestScore: Best score : 20", end);
			Assert.Null(NPBinding.UI.Dialog);
			// The replay counts as a second game played.
			Assert.Equal(2, PlayerPrefs.GetInt("ppKeyGamesPlayed1"));

			Run("click end_btn_shop", "wait 1");
			Assert.True(Shown("shop_panel_customization") && !Shown("canvas_ui_menu/end") && !Shown("canvas_ui_menu/home"));
		}

		[Fact]
		public void PopupUnlockLeadsToTheSkinOrUpgradeShop()
		{
			Run("click home TapToPlayClicked");
			Run(Die);
			// The customization mode titles the popup NEW SKIN with the octopus icon, and its
			// button leads to the skins page.
			string skin = Run("click popup_unlock SetActive true", "click popup_unlock SetCustomizationMode", "show");
			Assert.Contains("popup_unlock/title: NEW SKIN", skin);
			Assert.Equal("octopus-ico", Commands.Find("popup_unlock/image").GetComponent<Image>().sprite.name);
			Run("click popup_unlock/button", "wait 1");
			Assert.True(Shown("shop_panel_customization") && !Shown("canvas_ui_menu/end"));

			// The upgrade mode switches the title and icon, and leads to the upgrades page
			// instead.
			string upgrade = Run("click popup_unlock SetUpgradeMode", "click popup_unlock/button", "wait 1", "show");
			Assert.Contains("popup_unlock/title: NEW UPGRADE", upgrade);
			Assert.Equal("upgrade-icon-2", Commands.Find("popup_unlock/image").GetComponent<Image>().sprite.name);
			Assert.True(Shown("shop_panel_upgrades") && !Shown("shop_panel_customization"));
		}

		[Fact]
		public void PopupMissionsSellsDoubleCoinsUnpaidAndFadesHome()
		{
			string popup = Run("click home TapToPlayClicked", "click popup_missions SetActive true", "show");
			Assert.Contains("popup_missions/title: MISSIONS", popup);
			// With no best round saved, the skip button cannot be pressed, and the play button's
			// left anchor is 0.4.
			Assert.False(Commands.Find("popup_missions/btn_skip", true).GetComponent<Button>().interactable);
			Assert.Equal(0.4f, Commands.Find("popup_missions/btn_play").GetComponent<RectTransform>().anchorMin.x);

			string prompt = Run("click popup_missions/doublecoinPackage SetActive true", "click popup_missions/doublecoinPackage", "show");
			Assert.Contains("popup_prompt/panel/message: 是否花费10元", prompt);
			// The prompt stops time with time scale 0, and OK sets it back to 1. Double coins
			// stays off afterward.
			Assert.Equal(0f, Time.timeScale);
			Run("click popup_prompt OkClicked");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Config.isDoubleCoins);

			// QuitToHome returns to the home screen within 2 seconds and hides the popup.
			Run("click popup_missions QuitToHome", "wait 2");
			Assert.True(Shown("canvas_ui_menu/home") && !Shown("popup_missions"));
		}

		[Fact]
		public void PopupMissionsOffersTheSkipOfTheBestRound()
		{
			Config.playerPrefsKeyCoins = 50;
			// A best round of 12 enables the skip button, offers round 10, and moves the play
			// button's anchor to 0.22.
			PlayerPrefs.SetInt("ppKeyBestRound1", 12);
			string popup = Run("click popup_missions SetActive true", "show");
			Assert.True(Commands.Find("popup_missions/btn_skip", true).GetComponent<Button>().interactable);
			Assert.False(Shown("popup_missions/btn_skip"));
			Assert.Contains("skipRoundButton: START AT ROUND 10", popup);
			Assert.Equal(0.22f, Commands.Find("popup_missions/btn_play").GetComponent<RectTransform>().anchorMin.x);
			// For the best rounds 5 and 15, reopening the popup offers those same rounds.
			foreach (int round in new[] { 5, 15 })
			{
				PlayerPrefs.SetInt("ppKeyBestRound1", round);
				Assert.Contains("START AT ROUND " + round, Run("click popup_missions ClosePopup false", "click popup_missions SetActive true", "show"));
			}
		}
	}
}
