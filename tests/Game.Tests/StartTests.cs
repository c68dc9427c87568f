/*
 * Checks the home screen's localized texts when the Host runs the game with French as the system
 * language.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : HostTest
	{
		public StartTests() : base(SystemLanguage.French)
		{
		}

		[Fact]
		public void HomeScreenShowsItsLocalizedTexts()
		{
			string screen = Run("show");

			Assert.Contains("canvas_ui_menu/home/tapToPlay: 点击开始", screen);
			Assert.Contains("canvas_ui_menu/home/bestScore: 最高分 : 0 (回合 : 0)", screen);
			Assert.Contains("canvas_ui_menu/home/gamesPlayed: 游戏次数 : 0", screen);
			Assert.Contains("game_mode_block(Clone): 经典模式", screen);
		}
	}
}
