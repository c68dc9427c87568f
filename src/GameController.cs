/*
 * Drives a game started from the menu. StartLoader runs Initialize only on its first call, and
 * every start resets score, coins and flags before the base StartGame runs. Show and Hide switch
 * the started flag, and Restart has the menu display the game first. A refused revive ends the
 * game unless it has already ended.
 */
using System.Collections.Generic;

public class GameController : GameSocleController
{
	public static GameController Instance;
	public static Dictionary<string, string> config;

	private bool _isInitialized;

	void Awake()
	{
		Instance = this;
	}

	// starts a game from the menu
	public void StartLoader()
	{
		if (!_isInitialized)
		{
			_isInitialized = true;
			Initialize();
		}
		StartGame();
	}

	protected override void StartGame()
	{
		// These are reset before base.StartGame, so the base starts from zero.
		_score = 0;
		_coins = 0;
		_isStarted = true;
		_isEnded = false;
		_isPaused = false;
		base.StartGame();
	}

	public override void Show()
	{
		_isStarted = true;
	}

	public override void Hide()
	{
		_isStarted = false;
		_isPaused = false;
	}

	public override void Replay()
	{
		StartGame();
	}

	public override void Restart()
	{
		_menu.DisplayGame();
		StartGame();
	}

	// a refused revive ends the game
	protected override void EndRevive(bool revive)
	{
		base.EndRevive(revive);
		if (!revive && !_isEnded)
		{
			EndGame(false);
		}
	}
}
