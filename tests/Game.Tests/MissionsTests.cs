/*
 * Drives the missions feature through the Host's command runner and asserts on the screen dump
 * from "show", the saved Config values and the MissionController components under
 * missionsContainer. Missions are saved as a "#"-joined list of "id:value" pairs for nine ids,
 * shown three at a time per group, together with a group number and a level. A test sets Config
 * first when it needs a starting state, then opens the panel from the menu and waits for its
 * animation before clicking or reading. Progress, skipping, group rewards, level wrapping and the
 * reset on game start each get their own test.
 */
using GameAnalyticsSDK;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MissionsTests : HostTest
	{
		/// <summary>
		/// Group 1's three missions saved at their targets (10 points, 20 coins, 3 games), so a
		/// values string starting with it has the first group complete.
		/// </summary>
		private const string Done1 = "1:10#2:20#3:3#";

		/// <summary>
		/// Returns the MissionController of the child at this index under missionsContainer; index
		/// 0 is the first mission of the group on show.
		/// </summary>
		private static MissionController Mission(int index)
		{
			return Commands.Find("missionsContainer/" + index).GetComponent<MissionController>();
		}

		[Fact]
		public void PanelShowsTheCurrentGroupFromDefaultsThenItsSavedProgress()
		{
			// Opening the panel on a fresh save writes the defaults: all nine values at 0, group
			// 1, level 1.
			Assert.Contains("missions/level: 1", Run("click canvas_ui_menu MissionsClicked", "wait 1", "show"));
			Assert.Equal("1:0#2:0#3:0#4:0#5:0#6:0#7:0#8:0#9:0", Config.playerPrefsKeyMissionsValues);
			Assert.Equal(1, Config.playerPrefsKeyMissionsGroup);
			Assert.Equal(1, Config.playerPrefsKeyMissionsLevel);
			// Mission 1 at its target of 10 and mission 2 at 5 of 20; the panel is closed and
			// reopened so it reads the new saved string.
			Config.playerPrefsKeyMissionsValues = "1:10#2:5#3:0#4:0#5:0#6:0#7:0#8:0#9:0";

			string screen = Run("click canvas_ui_menu HomeClicked", "wait 1", "click canvas_ui_menu MissionsClicked", "wait 1", "show");

			Assert.Contains("mission(Clone)/description: Score 10 points in one game", screen);
			Assert.Contains("mission(Clone)/counter: 10/10", screen);
			Assert.Contains("mission(Clone)/description: Collect 20 coins", screen);
			Assert.Contains("mission(Clone)/counter: 5/20", screen);
			Assert.Contains("mission(Clone)/description: Play 3 games", screen);
			Assert.Contains("mission(Clone)/counter: 0/3", screen);
			// Only mission 1 is done, so the counter reads 1/9 and the unfinished missions show
			// the 200-coin skip cost.
			Assert.Contains("mission(Clone)/cost/costValue: 200", screen);
			Assert.Contains("missions/missionsCompleted: COMPLETED 1/9", screen);
			Assert.Contains("missions/missionsCost: Skip a mission for 200 coins", screen);
			// A completed mission shows its check and hides its cost, and an unfinished one does
			// the opposite.
			Assert.True(Mission(0).check.activeSelf);
			Assert.False(Mission(0).cost.activeSelf);
			Assert.True(Mission(1).cost.activeSelf);
			Assert.False(Mission(1).check.activeSelf);
			// Mission 2's gauge is progress over target: 5 / 20 = 0.25.
			Assert.Equal(0.25f, Commands.Find("missionsContainer/1/jauge").GetComponent<Image>().fillAmount);
		}

		[Fact]
		public void ProgressIsClampedSavedAndEachCompletionNotifiedInTurn()
		{
			// The label is captured once so every later assert reads the same Text that the hud
			// updates.
			Text label = Commands.Find("hud_mission_completed").GetComponent<MissionNotifController>().label;
			Run("click canvas_ui_menu MissionsClicked", "wait 1", "click missions AddValueForMission 2 5");
			// Progress short of the target sends no notification.
			Assert.Equal("", label.text);

			// Mission 1 gets +15 but is clamped at its target of 10, and the later +4 leaves it at
			// 10; UpdateValueForMission sets mission 3 to 7, clamped to 3.
			string screen = Run("click missions AddValueForMission 1 15", "click missions UpdateValueForMission 3 7", "click missions AddValueForMission 1 4", "show");

			Assert.StartsWith("1:10#2:5#3:3#", Config.playerPrefsKeyMissionsValues);
			Assert.Contains("mission(Clone)/counter: 10/10", screen);
			Assert.Contains("mission(Clone)/counter: 5/20", screen);
			// Two completions are queued; the first shows at once and the second replaces it after
			// the hud's cycle of about two seconds.
			Assert.Equal("Score 10 points in one game", label.text);
			Run("wait 2.1");
			Assert.Equal("Play 3 games", label.text);
			Run("wait 2.1");
			// With the queue empty the label keeps the last text.
			Assert.Equal("Play 3 games", label.text);

			// the hud hidden during its animation shows the next notification once back
			Run("click hud_mission_completed NotifMission Hidden", "click hud_mission_completed SetActive false", "wait 2.1", "click hud_mission_completed SetActive true", "click hud_mission_completed NotifMission Back");
			Assert.Equal("Back", label.text);

			// a mission won in the game gets its check when the panel opens while the game's time is stopped
			Run("click missions AddValueForMission 2 15");
			Time.timeScale = 0;
			// Timescale 0 stops scaled time, and the triggers are cleared so the asserts below see
			// only what the panel sets.
			Mission(1).GetComponent<Animator>().triggers.Clear();
			// Mission 2 reached 5 + 15 = 20, its target, during play; opening the panel sets
			// MissionCheck on it, and showing the popup afterwards adds MissionEnd2.
			Run("click missions AnimOpenCompleted true", "wait 1");
			Assert.Contains("MissionCheck", Mission(1).GetComponent<Animator>().triggers);
			Run("click popup_missions SetActive true", "wait 0.1");
			Assert.Contains("MissionEnd2", Mission(1).GetComponent<Animator>().triggers);

			// a notification sent in the frame the scene loads, before the hud's Start
			Scene.Build(SystemLanguage.English, false);
			Run("click hud_mission_completed NotifMission First");
			// The hud is looked up again because the rebuilt scene has a new one, not the label
			// captured above.
			Assert.Equal("First", Commands.Find("hud_mission_completed").GetComponent<MissionNotifController>().label.text);
		}

		[Fact]
		public void SkipTakes200CoinsOrPromptsWhenTooFew()
		{
			// 250 coins pays one 200-coin skip but not a second.
			Config.playerPrefsKeyCoins = 250;
			Run("click canvas_ui_menu MissionsClicked", "wait 1");

			// Skipping mission 3 sets it to its target of 3 and takes 200 coins, leaving 50.
			string screen = Run("click missionsContainer/2 MissionClicked", "show");

			Assert.Equal(50, Config.playerPrefsKeyCoins);
			Assert.StartsWith("1:0#2:0#3:3#", Config.playerPrefsKeyMissionsValues);
			Assert.True(Mission(2).check.activeSelf);
			Assert.Contains("missions/missionsCompleted: COMPLETED 1/9", screen);
			Assert.DoesNotContain("popup_prompt", screen);

			// With 50 coins, skipping mission 1 opens the prompt, and coins, values and check stay
			// as they were.
			screen = Run("click missionsContainer/0 MissionClicked", "show");

			Assert.Contains("popup_prompt/panel/message: 金币不足！", screen);
			Assert.Equal(50, Config.playerPrefsKeyCoins);
			Assert.StartsWith("1:0#2:0#3:3#", Config.playerPrefsKeyMissionsValues);
			Assert.False(Mission(0).check.activeSelf);
		}

		[Fact]
		public void CompletedGroupOpensTheBadgeThenCollectsTheNextGroupsCoins()
		{
			GameAnalytics.events.Clear();
			Config.playerPrefsKeyCoins = 400;
			// From 400 coins, mission 1 is reached by progress and missions 2 and 3 are skipped
			// for 200 each, which completes group 1 and leaves 0 coins.
			Run("click canvas_ui_menu MissionsClicked", "wait 1", "click missions AddValueForMission 1 10", "click missionsContainer/1 MissionClicked", "click missionsContainer/2 MissionClicked");

			string screen = Run("wait 1", "click canvas_ui_menu HomeClicked", "wait 1", "show");

			Assert.Contains("missions/buttonEarning/reward: OPEN", screen);
			Assert.Contains("missions/buttonEarning/level: 2", screen);
			// While the badge waits to be opened, the home screen has no tap-to-play button.
			Assert.DoesNotContain("home/tapToPlay", screen);

			// Validating moves to group 2 and level 2 and shows the level's coin reward, which is
			// credited only after the badge animation: 0 now, 200 eight seconds later.
			screen = Run("click missions ValidGroupMissions", "wait 1", "show");

			Assert.Contains("missions/buttonEarning/reward: +200", screen);
			Assert.Contains("missions/buttonEarning/label: COINS", screen);
			Assert.Equal(0, Config.playerPrefsKeyCoins);
			Assert.Equal(2, Config.playerPrefsKeyMissionsGroup);
			Assert.Equal(2, Config.playerPrefsKeyMissionsLevel);
			Assert.Contains("design missions:level:level2 2", GameAnalytics.events);

			screen = Run("wait 8", "show");

			Assert.Equal(200, Config.playerPrefsKeyCoins);
			// Once collected, the badge is gone and group 2's first mission, 30 points, is shown
			// at 0.
			Assert.DoesNotContain("buttonEarning", screen);
			Assert.Contains("mission(Clone)/description: Score 30 points in one game", screen);
			Assert.Contains("mission(Clone)/counter: 0/30", screen);
			Assert.Contains("home/tapToPlay", Run("click canvas_ui_menu HomeClicked", "wait 1", "show"));
		}

		[Fact]
		public void LevelRewardsUnlockACustomizationOrAnUpgradeInsteadOfCoins()
		{
			// Level 9 with group 1 finished; the level here earns a customization instead of
			// coins.
			Config.playerPrefsKeyMissionsLevel = 9;
			// Group 2 is saved complete as well, so the second validation below can advance again
			// without new progress.
			Config.playerPrefsKeyMissionsValues = Done1 + "4:30#5:50#6:3#7:0#8:0#9:0";

			string screen = Run("click canvas_ui_menu MissionsClicked", "wait 4", "click missions ValidGroupMissions", "wait 1", "show");

			Assert.Contains("missions/buttonEarning/reward: NEW SKIN!", screen);
			Assert.Contains("btShop/notifShop: !", screen);
			// Level 9 unlocks customization 4 and shows its icon on the earning badge.
			Assert.Contains(4, Config.playerPrefsKeyCustomizationsUnlocked);
			Assert.Equal("gaz-ico", Commands.Find("earningCustomization/icon").GetComponent<Image>().sprite.name);
			// Lowering the level to 4 before the next validation earns an upgrade; the validation
			// then raises the level to 5.
			Config.playerPrefsKeyMissionsLevel = 4;

			screen = Run("wait 9", "click missions ValidGroupMissions", "wait 1", "show");

			Assert.Contains("missions/buttonEarning/reward: NEW UPGRADE!", screen);
			Assert.Contains("btUpgrades/notifUpgrades: !", screen);
			Assert.Equal(5, Config.playerPrefsKeyMissionsLevel);
			Run("wait 9");
			// Neither reward gives coins, so the balance stays 0 after both animations.
			Assert.Equal(3, Config.playerPrefsKeyMissionsGroup);
			Assert.Equal(0, Config.playerPrefsKeyCoins);
		}

		[Fact]
		public void LastGroupWrapsToTheFirstResetAndLevelStaysAt99()
		{
			GameAnalytics.events.Clear();
			// Group 3 complete at level 99.
			Config.playerPrefsKeyMissionsGroup = 3;
			Config.playerPrefsKeyMissionsLevel = 99;
			Config.playerPrefsKeyMissionsValues = Done1 + "4:0#5:0#6:0#7:50#8:10#9:5";

			string screen = Run("click canvas_ui_menu MissionsClicked", "wait 4", "show");
			Assert.Contains("missions/buttonEarning/level: 99", screen);

			// Validating the last group wraps to group 1, resets all nine values, credits 100
			// coins, keeps the level at 99 and sends no level analytics event.
			screen = Run("click missions ValidGroupMissions", "wait 10", "show");

			Assert.Equal(1, Config.playerPrefsKeyMissionsGroup);
			Assert.Equal(99, Config.playerPrefsKeyMissionsLevel);
			Assert.Equal("1:0#2:0#3:0#4:0#5:0#6:0#7:0#8:0#9:0", Config.playerPrefsKeyMissionsValues);
			Assert.Equal(100, Config.playerPrefsKeyCoins);
			Assert.Contains("mission(Clone)/counter: 0/10", screen);
			Assert.DoesNotContain(GameAnalytics.events, e => e.StartsWith("design missions:level"));
		}

		[Fact]
		public void GameStartResetsTheUnfinishedMissionsThatAreNotContinuous()
		{
			// Missions 1 and 2 are unfinished at 5, and mission 3 is at 2 of 3.
			Config.playerPrefsKeyMissionsValues = "1:5#2:5#3:2#4:0#5:0#6:0#7:0#8:0#9:0";

			Run("click home TapToPlayClicked", "wait 1");

			// Starting a game resets only mission 1, the score-in-one-game mission, while the coin
			// and game counts carry over.
			Assert.StartsWith("1:0#2:5#3:2#", Config.playerPrefsKeyMissionsValues);
		}
	}
}
