/*
 * Runs the home screen. Each time it is enabled it refreshes the best score, round and
 * games-played labels for the current game mode. It also pulses the tap-to-play label and passes
 * taps on to the game loader and MenuController. It wires the package and ad buttons, and it hides
 * package buttons when GameMain reports a purchase through the static WhichPackageBuy event.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HomeController : MonoBehaviour
{
	public GameObject starterPack = null;
	/// <summary>
	/// Set in Awake to the latest instance that woke.
	/// </summary>
	public static HomeController Instance = null;

	//buttons
	public Button btnNewplayer;
	public Button btnOnsale;
	public Button btnWatchAD;

	//texts
	public Text bestScore;
	public Text gamesPlayed;
	public Text tapToPlay;

    public AdsPanelController adsPanelController;

	private MenuController _menu = null;
	private float _time = 0;

	void Awake()
	{
		Instance = this;
		_menu = GetComponentInParent<MenuController>();

        // Marks the first launch as done as soon as the home screen wakes.
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyIsFirstLaunch ==
            HybridEnums.IsFirstLaunch.NotLanch)
        {
            Singleton<GameMain>.Instance.config.playerPrefsKeyIsFirstLaunch = HybridEnums.IsFirstLaunch.HasLanched;
        }

		// The subscription to this static event is removed in OnDestroy, so a destroyed home
		// screen stops getting purchase notices.
		GameMain.WhichPackageBuy += GameMain_WhichPackageBuy;
    }

	private void GameMain_WhichPackageBuy(PackageType obj)
	{
		// Only the button for the bought package is hidden, and only if it is currently visible.
		if (obj == PackageType.OnSale && btnOnsale.gameObject.activeInHierarchy) {
			btnOnsale.gameObject.SetActive (false);
		} 
		
		if (obj == PackageType.NewPlayer && btnNewplayer.gameObject.activeInHierarchy) {
			btnNewplayer.gameObject.SetActive (false);
		}
	}

	void OnDestroy()
	{
		GameMain.WhichPackageBuy -= GameMain_WhichPackageBuy;
	}

	void Start()
	{
		//set button
		btnNewplayer.onClick.AddListener(() =>
        {
			SDKManager.OpenPackage(PackageType.NewPlayer);
        });
		btnOnsale.onClick.AddListener(() =>
		{
			SDKManager.OpenPackage(PackageType.OnSale);
		});
		// Package and ad buttons start hidden. OnEnable, OnDisable and the purchase handler also
		// only hide them; nothing in this class turns them back on.
		btnNewplayer.gameObject.SetActive(false);
		btnOnsale.gameObject.SetActive(false);
		
		btnWatchAD.onClick.AddListener(() =>
		{
			adsPanelController.OpenAdsPanel();
		});

	    btnWatchAD.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		btnNewplayer.gameObject.SetActive(false);
		btnOnsale.gameObject.SetActive(false);

		// Defaults to mode 1 so the mode-keyed PlayerPrefs lookups below have an id to append.
		if(!PlayerPrefs.HasKey("ppKeyCurrentGameModeId"))
		{
			HelperPlayerPrefs.SetInt("ppKeyCurrentGameModeId",1);
		}

		if (Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues == null)
        {
            Singleton<GameMain>.Instance.config.playerPrefsKeyUpgradesValues = ShopUpgradesController.GetDefaultUpgradesValues();
        }


		// Makes sure each configured game mode has a BestRoundData record, creating one with only
		// its RoundID when it is missing.
		foreach(GameModeData mode in Constants.gameModes)
		{
            var bestRound = Singleton<GameMain>.Instance.GetBestRoundData(mode.modeID);

            if (bestRound == null)
            {
                bestRound = new BestRoundData()
                {
                    RoundID = mode.modeID,
                };

                Singleton<GameMain>.Instance.SetBestRoundData(bestRound);
            }
		}

		tapToPlay.text = Localization.GetText("ui.homeTapToPlay").ToUpper();
		// Best score, best round and games played all use keys suffixed with the current mode id,
		// for example ppKeyBestScore1 for mode 1.
		bestScore.text = Localization.GetText("ui.homeBestScore")+" : " +HelperPlayerPrefs.GetInt("ppKeyBestScore"+HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) +
						" (" + Localization.GetText("game.round")+ " : " +HelperPlayerPrefs.GetInt("ppKeyBestRound"+HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) + ")";
		gamesPlayed.text = Localization.GetText("ui.homeGamesPlayed")+" : "+HelperPlayerPrefs.GetInt("ppKeyGamesPlayed"+HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));

		bool spDisplayed = Singleton<GameMain>.Instance.config.playerPrefsKeyStarterPackDisplayed == 1;
		int nbg = HelperPlayerPrefs.GetInt("ppKeyGamesPlayed" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"));
		// After five games in the current mode the starter-pack flag is stored as 1. The flag is
		// read from the GameMain config but written through PlayerPrefs.
		if (!spDisplayed && nbg >= 5) 
		{
			HelperPlayerPrefs.SetInt("ppKeyStarterPackDisplayed",1);
		}

		// The free reward check runs one second after enabling, through the coroutine at the end
		// of this class.
		StartCoroutine( CheckFreeReward(1) );

		if (!Singleton<GameMain>.Instance.ifPackageExit(PackageType.OnSale)) {
			 
		} else {
			btnOnsale.gameObject.SetActive(false);
		}

		if (!Singleton<GameMain>.Instance.ifPackageExit(PackageType.NewPlayer)) {
			 
		} else {
			btnNewplayer.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		_time += 0.015f;
		if(_time % 1 == 0)
			_time = 0;
		
		if(tapToPlay.enabled)
		{
			// Alpha = (sin(6t)+1)/2 stays within 0 to 1. It is 0.5 at t = 0 and peaks at 1 near t
			// = 0.26, while _time grows by 0.015 each frame.
			float a = (Mathf.Sin(_time*6)+1)/2;
			Color c = new Color(tapToPlay.color.r,tapToPlay.color.g,tapToPlay.color.b,a);
			tapToPlay.color = c;
		}

	}

	public void TapToPlayClicked()
	{
		// The loader lives on a separate canvas found by name, so renaming that object breaks this
		// lookup.
		GameObject.Find("canvas_game_2").GetComponent<GameController>().StartLoader();
		_menu.DisplayGame();
	}

	void DisplayStarterPackPopup()
	{
		// Only deactivates the starter pack object, and only when one is assigned.
		if(starterPack != null)
		{
			starterPack.SetActive(false);
		}
	}

	void OnDisable()
	{
		btnOnsale.gameObject.SetActive(false);
		btnNewplayer.gameObject.SetActive(false);
	}
	
	IEnumerator CheckFreeReward(float delay)
	{
		 yield return new WaitForSeconds(delay);
	     ShopFreeCoinsController.CheckFreeReward();
	}
}
