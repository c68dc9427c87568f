/*
 * Base controller for one game session. It tracks started, ended and paused flags, and adds up
 * score and coins from EventManager events. It counts duration each frame only while the game
 * runs. StartGame resets the counters and logs analytics. EndGame first asks Revive, which shows
 * the revive popup and pauses. Only when Revive declines does the game end and schedule GameOver,
 * which saves the last score and coins for the current mode and shows the end screen after a
 * delay. Each revive choice closes the popup and calls EndRevive, which unpauses. Initialize must
 * run before pausing or starting, because it looks up _menu.
 */
using UnityEngine;
using System.Collections;

public class GameSocleController : MonoBehaviour {
    
	//public definitions

	[SerializeField] public AudioClip musicGame;
	[SerializeField] public GameObject popupRevive;
	[SerializeField] public MissionsController missionsController;

	//protected references
	protected MenuController _menu;

	//protected var
	private int _numRevive;
	protected bool _isStarted;
	protected bool _isEnded;
	protected bool _isPaused;
	protected int _score;
	protected int _coins;
	protected float _gameDuration;

	//getters - setters
	public bool IsStarted {
		get {
			return _isStarted;
		}
	}

	public bool IsEnded {
		get {
			return _isEnded;
		}
	}

	public bool IsPaused {
		get {
			return _isPaused;
		}
	}

	public float GameDuration {
		get {
			return _gameDuration;
		}
	}

	/// <summary>
	/// Recomputed every frame in Update from the three state flags.
	/// </summary>
	protected bool _isOnGame;

	public bool isOnGame {
		get {
			return _isOnGame;
		}
	}

	protected virtual void Update() {
		// Duration only grows while started, not ended and not paused, so time spent on the revive
		// popup or the pause menu is not counted.
		if (!_isPaused && _isStarted && !_isEnded)
		{
			_gameDuration += Time.deltaTime;
			_isOnGame = true;
		} else {
			_isOnGame = false;
		}
	}

	protected virtual void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled controller from
        // collecting score or coins.
        EventManager.OnAddScore += AddScore;
        EventManager.OnAddCoin += AddCoin;
        
        Singleton<SoundManager>.Instance.PlayMusic (musicGame);
	}

	protected virtual void OnDisable() {
        EventManager.OnAddScore -= AddScore;
        EventManager.OnAddCoin -= AddCoin;
    }

	protected void Initialize() {
		// A GameObject named canvas_ui_menu carrying a MenuController must exist in the scene when
		// this runs.
		GameObject menuGO = GameObject.Find("canvas_ui_menu");
		_menu = menuGO.GetComponent<MenuController>();

		//Initialize MissionsController
		if(!missionsController.IsInitialized) {
			missionsController.Initialize();
		}
	}

	public virtual void Hide() {
	}

	public virtual void Show() {
	}

	/* PLAY */
	public virtual void SetPause() {
		_isPaused = true;
		_menu.DisplayPause();

		Singleton<SDKManager>.Instance.PlayAds(50, 2, null, 0.2f);
	}

	public virtual void QuitPause() {
		_isPaused = false;
	}

	public virtual void Replay() {
	}

	public virtual void Restart() {
	}

	protected virtual void StartGame() {
		_numRevive = 0;
		_gameDuration = 0;
		_menu.IsHome = false;

		GetUpgradesValues();
		missionsController.Synchronize();
		missionsController.CheckContinousMissions();

		Singleton<SoundManager>.Instance.PlayMusic(musicGame);

		// The stored mode id is 1-based, so 1 is subtracted for the index; id 1 reads
		// gameModes[0].
		HelperGameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Start, "playGame", Constants.gameModes[HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")-1].modeName, "", 0);
		HelperGameAnalytics.NewDesignEvent (("game:playGame:"+Constants.gameModes[HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")-1].modeName));
	}

	protected virtual void GetUpgradesValues() {
	}

	public virtual void EndGame(bool win) {
		// _isEnded is checked first so an ended game never offers a revive; when Revive returns
		// true the popup is shown and ending waits for the player's choice.
		if (!_isEnded && !Revive()) {
			_isStarted = false;
			_isEnded = true;

			// Clears the pause left by a revive offer.
			EndRevive(false);

			StartCoroutine(GameOver(_score, _coins, 0.5f));
		}
	}

	protected virtual IEnumerator GameOver(int score, int coins, float delayTime) {
		yield return new WaitForSeconds(delayTime);

		// Keys are suffixed with the current mode id, e.g. mode 2 writes "ppKeyLastScore2".
		HelperPlayerPrefs.SetInt("ppKeyLastScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), score);
		HelperPlayerPrefs.SetInt("ppKeyLastCoins" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), coins);

		_menu.DisplayEndGame ();

		string gameModeName = Constants.gameModes[HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")-1].modeName;
		HelperGameAnalytics.NewDesignEvent (("game:endGame:" + gameModeName + ":score"), score);
		HelperGameAnalytics.NewDesignEvent (("game:endGame:" + gameModeName + ":gameCoins"), coins);
		HelperGameAnalytics.NewDesignEvent (("game:endGame:" + gameModeName + ":gameDuration"), Mathf.RoundToInt(_gameDuration));
		// Reset after it has been reported so the next session starts from zero.
		_gameDuration = 0;

		Singleton<SDKManager>.Instance.PlayAds(50, 2, null, 0.2f);
	}

	public bool Revive() {
		//check number of time player re-plays
		if(++_numRevive > 999) {
			return false;
		}
			
		// Last score and coins are saved before the popup opens.
		HelperPlayerPrefs.SetInt("ppKeyLastScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), _score);
		HelperPlayerPrefs.SetInt("ppKeyLastCoins" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), _coins);

		popupRevive.SetActive(true);
		_isPaused = true;

		return true;
	}

	public void ReviveVideoAccepted() {
		popupRevive.GetComponent<PopupRevive>().ClosePopup(false);
		// EndRevive is deferred to didCloseRewardedVideo, the callback passed to PlayAds.
		Singleton<SDKManager>.Instance.PlayAds(100, 1, didCloseRewardedVideo, 0f);

		HelperGameAnalytics.NewDesignEvent ("game:revive:confirm:video");
	}

	public void ReviveCoinsAccepted() {
		popupRevive.GetComponent<PopupRevive>().ClosePopup(false);

		//remove coins
		EventManager.UpdateCoin(-Singleton<GameMain>.Instance.config.playerPrefsKeyCoinsToRevive, true, UpdateCoinType.revive);

		EndRevive(true);

		HelperGameAnalytics.NewDesignEvent ("game:revive:confirm:coins");
	}

	public void RevivePropAccepted() {
		// Only acts when a ResurrectOnce prop exists with a count of at least 1; otherwise the
		// popup stays open and nothing changes.
		if (Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == (int)PreBattlePropType.ResurrectOnce) != null &&
			Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == (int)PreBattlePropType.ResurrectOnce).propCount >= 1) {
			Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == (int)PreBattlePropType.ResurrectOnce).propCount--;

			popupRevive.GetComponent<PopupRevive>().ClosePopup(false);

			EndRevive(true);
		}
	}

	public void ReviveGiftAccepted() {
		popupRevive.GetComponent<PopupRevive>().ClosePopup(false);

		EndRevive(true);

		// This revive also applies a shield pickup to the player when a player instance exists.
		if (PlayerController.Instance != null) {
			PlayerController.Instance.Collision(ItemType.BonusShield, Vector3.zero);
		}
	}

	public void ReviveCancelled() {
		_numRevive = 999;
		popupRevive.GetComponent<PopupRevive>().ClosePopup(false);

		EndRevive(false);

		HelperGameAnalytics.NewDesignEvent ("game:revive:cancel");
	}

	protected virtual void EndRevive(bool revive) {
		_isPaused = false;

		if (revive) {
			HelperGameAnalytics.NewDesignEvent ("game:revive:complete");
		}
	}

	private void didCloseRewardedVideo() {
		EndRevive(true);
	}

	/// <summary>
	/// Handlers for EventManager's score and coin events; they only add values and do not reset
	/// them.
	/// </summary>
	protected void AddScore(int value) {
		_score += value;
	}

	protected void AddCoin(int value) {
		_coins += value;
	}
}
