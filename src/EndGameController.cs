/*
 * Settles a finished game each time the end panel is enabled. It reads the last score and coins
 * for the current mode from saved values, doubles the coins when isDoubleCoins is set, and counts
 * the game. A score strictly above the best is saved and offered for sharing. It then credits the
 * coins locally and on the server, saves user data and fills the three texts. GoToSkinShop and
 * GoToUpgradeShop pass page 0 or 1 to the MenuController found in a parent at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameController : MonoBehaviour
{
	public Text score;
	public Text bestScore;
	public Text coins;

	private MenuController _menu;

	void Awake()
	{
		_menu = GetComponentInParent<MenuController>();
	}

	// settles the game that just ended
	void OnEnable()
	{
		int mode = HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId");
		// The keys carry the mode id as a suffix, so mode 2 reads ppKeyLastScore2 and
		// ppKeyLastCoins2.
		int lastScore = HelperPlayerPrefs.GetInt("ppKeyLastScore" + mode);
		int lastCoins = HelperPlayerPrefs.GetInt("ppKeyLastCoins" + mode);
		if (Singleton<GameMain>.Instance.config.isDoubleCoins)
		{
			lastCoins *= 2;
		}

		HelperPlayerPrefs.SetInt("ppKeyGamesPlayed" + mode, HelperPlayerPrefs.GetInt("ppKeyGamesPlayed" + mode) + 1);
		if (lastScore > HelperPlayerPrefs.GetInt("ppKeyBestScore" + mode))
		{
			HelperPlayerPrefs.SetInt("ppKeyBestScore" + mode, lastScore);
			HelperSharing.AttachScreenShot(true);
			HelperSharing.AskToShareHighScore();
		}
		EventManager.UpdateCoin(lastCoins, true, UpdateCoinType.endGame);
		HelperPlayFab.instance.SetUserData();

		score.text = lastScore.ToString();
		bestScore.text = Localization.GetText("ui.homeBestScore") + " : " + HelperPlayerPrefs.GetInt("ppKeyBestScore" + mode);
		coins.text = "+" + lastCoins;
	}

	void GoToSkinShop()
	{
		GoToShop(0);
	}

	void GoToUpgradeShop()
	{
		GoToShop(1);
	}

	private void GoToShop(int page)
	{
		_menu.QuitEndToShopStart(page);
		_menu.QuitEndToShopFinish();
	}
}
