/*
 * Drives the main menu's panel switching and the moves between menu, gameplay, pause and end
 * screens, through one scene-wide instance. Each click handler checks a half-second lock, stores
 * the menu being left in _previousMenu, sets _currentMenu and _btnChoice, fires Animator triggers
 * on this object and on the navigation bar, and shows the target panel. MenuAnimFirstFrame or
 * MenuAnimLastFrame deactivates the menu being left, depending on _isAnimClose. Badge visibility
 * lives in flags on the GameMain config, which EventManager.OnMenuNotif updates and CheckMenuNotif
 * redraws. Shop, upgrades, coins and gifts are four pages of one shop panel, so moving among them
 * skips the open animation.
 */
using Ads;
using Packages;
using Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utility;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null once this object has been destroyed.
    /// </summary>
    public static MenuController instance;

    public GameObject navigation;
    public GameObject home;
    public GameObject options;
    public GameObject missions;
    public GameObject shop;
    public Button btOptions;
    public Button btMissions;
    public Button btShop;
    public Button btUpgrades;
    public Button btCoins;
    public Button btGifts;

    public GameObject notifOptions;
    public GameObject notifMissions;
    public GameObject notifShop;
    public GameObject notifUpgrades;
    public GameObject notifCoins;
    public GameObject notifGifts;

    public GameObject pause;
    public GameObject end;
    public GameObject game;
    public AudioClip musicMenu;
    public AudioClip soundClickUI;

    /// <summary>
    /// Found in Start, and needed before HideAll runs, since HideAll calls _gameSocle.Hide().
    /// </summary>
    private GameSocleController _gameSocle;

    public bool IsHome
    {
        get
        {
            return _isHome;
        }
        set
        {
            _isHome = value;
        }
    }

    public bool IsLock
    {
        get
        {
            return _isLock;
        }
        set
        {
            _isLock = value;
        }
    }

    /// <summary>
    /// _animator plays the panel open/close triggers, and _animatorNav plays the per-button
    /// open/close triggers on the navigation bar.
    /// </summary>
    private Animator _animator;
    private Animator _animatorNav;

    /// <summary>
    /// HomeInit and the click handlers copy _currentMenu into _previousMenu, so HidePreviousMenu
    /// and HomeClicked know which panel to close.
    /// </summary>
    private MenuButton _previousMenu;
    private MenuButton _currentMenu;

    /// <summary>
    /// True when the running transition closes a panel (set by HomeClicked) and false when it opens
    /// one, which picks whether the first or the last animation frame hides the previous menu.
    /// </summary>
    private bool _isAnimClose = false;
    private bool _isHome = false;
    private bool _isLock = false;
    /// <summary>
    /// Encodes the selected navigation button for AnimButton: 1 options, 2 missions, 3 shop, 4
    /// coins, 5 gifts, 6 upgrades, and 0 for none or home.
    /// </summary>
    public int _btnChoice = 0;

    /// <summary>
    /// Seconds since the last PlayAds call from Update, and it keeps growing during gameplay.
    /// </summary>
    private float gameRunTime;

    void Awake()
    {
        // Also takes the instance and resets the flags here, so the instance is assigned before
        // any Start methods run.
        Application.targetFrameRate = Constants.frameRate;
        instance = this;
        _isLock = false;
        _isHome = true;
        _animator = GetComponent<Animator>();
        _animatorNav = navigation.GetComponent<Animator>();
        // The gifts button starts hidden when it is assigned.
        if (btGifts != null)
        {
            btGifts.gameObject.SetActive(false);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    void OnDestroy()
    {
        MenuController.instance = null;
        EventManager.OnMenuNotif -= UpdateMenuNotif;
    }

    void Start()
    {
        _gameSocle = FindObjectOfType(typeof(GameSocleController)) as GameSocleController;
        HideAll();
        ResetButtons();
        HomeInit();
        DisplayNavigation(true);
        // Subscribes after the panels are set up, and OnDestroy removes the same handler so the
        // static event keeps no dead listener.
        EventManager.OnMenuNotif += UpdateMenuNotif;
        // Resets the session's games-played counter each time this menu starts.
        Singleton<GameMain>.Instance.config.playerPrefsKeyGamesPlayedInSession = 0;
    }

    void OnEnable()
    {
        // OnEnable runs before Start and again each time the object is re-enabled, so this clears
        // the button choice on each enable.
        _btnChoice = 0;

        // Only when no language is stored: the system language is used if
        // Constants.enableLanguages lists it, otherwise SystemLanguage.Chinese, and its enum name
        // (for example "French") is saved before Localization.Synchronize runs.
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage == string.Empty || string.IsNullOrEmpty(Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage))
        {
            SystemLanguage language = Application.systemLanguage;
            if (Array.IndexOf(Constants.enableLanguages, language) == -1)
            {
                language = SystemLanguage.Chinese;
            }
            Singleton<GameMain>.Instance.config.playerPrefsKeyLanguage = language.ToString();
            Localization.Synchronize();
        }
        CheckMenuNotif();

        // A stored value of 1 means muted, so any other value leaves music or sound on.
        Singleton<SoundManager>.Instance.SetMusicMute(Singleton<GameMain>.Instance.config.playerPrefsKeyMusic == 1);
        Singleton<SoundManager>.Instance.SetSoundMute(Singleton<GameMain>.Instance.config.playerPrefsKeySound == 1);

        Singleton<SoundManager>.Instance.PlayMusic(musicMenu);
    }

    void Update()
    {
        // Because the timer is not reset during gameplay, after a 30-second game it holds about
        // 30, so the call fires on the first frame back in the menu, and then restarts from 0
        // instead of carrying over the extra time.
        gameRunTime = gameRunTime + Time.deltaTime;
        if (gameRunTime >= 2f && !_gameSocle.isOnGame)
        {
            gameRunTime = 0;
            Singleton<SDKManager>.Instance.PlayAds(100, 2, null, 0f);
        }
    }

    /// <summary>
    /// Turns the bool into the 0/1 flag the config stores and writes it under the matching key. An
    /// unknown notifId changes no flag but still redraws the badges.
    /// </summary>
    private void UpdateMenuNotif(string notifId, bool state)
    {
        int flag = state ? 1 : 0;
        switch (notifId)
        {
            case "ppKeyMenuCoinsNotif":
                Singleton<GameMain>.Instance.config.playerPrefsKeyMenuCoinsNotif = flag;
                // For the coins key the SDK coin package panel is also popped, whether the badge
                // is being set or cleared, but only when PackageControl.Instance exists.
                if (PackageControl.Instance != null)
                {
                    Singleton<SDKManager>.Instance.PopSDKPackage(PanelEnum.ShopCoinPanel);
                }
                break;
            case "ppKeyMenuShopNotif":
                Singleton<GameMain>.Instance.config.playerPrefsKeyMenuShopNotif = flag;
                break;
            case "ppKeyMenuGiftsNotif":
                Singleton<GameMain>.Instance.config.playerPrefsKeyMenuGiftsNotif = flag;
                break;
            case "ppKeyMenuUpgradesNotif":
                Singleton<GameMain>.Instance.config.playerPrefsKeyMenuUpgradesNotif = flag;
                break;
            case "ppKeyMenuMissionsNotif":
                Singleton<GameMain>.Instance.config.playerPrefsKeyMenuMissionsNotif = flag;
                break;
            case "ppKeyMenuOptionsNotif":
                Singleton<GameMain>.Instance.config.playerPrefsKeyMenuOptionsNotif = flag;
                break;
        }
        CheckMenuNotif();
    }

    /// <summary>
    /// Each badge shows only when its flag is exactly 1, and any other stored value hides it.
    /// </summary>
    private void CheckMenuNotif()
    {
        notifOptions.SetActive((Singleton<GameMain>.Instance.config.playerPrefsKeyMenuOptionsNotif == 1) ? true : false);
        notifMissions.SetActive((Singleton<GameMain>.Instance.config.playerPrefsKeyMenuMissionsNotif == 1) ? true : false);
        notifShop.SetActive((Singleton<GameMain>.Instance.config.playerPrefsKeyMenuShopNotif == 1) ? true : false);
        notifUpgrades.SetActive((Singleton<GameMain>.Instance.config.playerPrefsKeyMenuUpgradesNotif == 1) ? true : false);
        notifCoins.SetActive((Singleton<GameMain>.Instance.config.playerPrefsKeyMenuCoinsNotif == 1) ? true : false);
        notifGifts.SetActive((Singleton<GameMain>.Instance.config.playerPrefsKeyMenuGiftsNotif == 1) ? true : false);
    }

    /// <summary>
    /// During a close transition the menu being left is hidden as soon as the animation begins.
    /// </summary>
    public void MenuAnimFirstFrame()
    {
        if (_isAnimClose)
        {
            HidePreviousMenu();
        }
    }

    /// <summary>
    /// During an open transition the old menu stays visible until the new panel has fully animated
    /// in, and the missions panel is then told its opening finished.
    /// </summary>
    public void MenuAnimLastFrame()
    {
        if (!_isAnimClose)
        {
            HidePreviousMenu();
            if (_currentMenu == MenuButton.missions)
            {
                missions.GetComponent<MissionsController>().AnimOpenCompleted(true);
            }
        }
    }

    /// <summary>
    /// Shows the home panel and marks home as current. It does not hide the other panels, which
    /// HidePreviousMenu or HideAll does.
    /// </summary>
    public void HomeInit()
    {
        Singleton<SDKManager>.Instance.PopSDKPackage(PanelEnum.Homepanel);
        ResetButtons();
        home.SetActive(true);
        // This must come before _currentMenu is overwritten, because HomeClicked reads
        // _previousMenu right after to choose the close trigger.
        _previousMenu = _currentMenu;
        _currentMenu = MenuButton.home;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unlike the other handlers it does not check whether home is already current; when it is,
    /// _previousMenu is home and no close trigger fires.
    /// </summary>
    public void HomeClicked()
    {
        if (!_isLock)
        {
            _btnChoice = 0;
            // Closes every navigation button before the home panel takes over.
            ResetAnimButton();

            StartCoroutine(LockAnim());
            HomeInit();
            // Set after HomeInit so that MenuAnimFirstFrame hides the panel being left.
            _isAnimClose = true;
            switch (_previousMenu)
            {
                case MenuButton.home:
                    break;
                case MenuButton.options:
                    _animator.SetTrigger("OptionsClose");
                    break;
                case MenuButton.missions:
                    _animator.SetTrigger("MissionsClose");
                    break;
                case MenuButton.shop:
                    _animator.SetTrigger("ShopClose");
                    break;
                // Upgrades, coins and gifts share the shop panel, so they all use the ShopClose
                // trigger.
                case MenuButton.upgrades:
                    _animator.SetTrigger("ShopClose");
                    break;
                case MenuButton.coins:
                    _animator.SetTrigger("ShopClose");
                    break;
                case MenuButton.gifts:
                    _animator.SetTrigger("ShopClose");
                    break;
            }
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
            Singleton<SDKManager>.Instance.PlayAds(5, 2, null, 0.2f);
        }
    }

    /// <summary>
    /// Fires all six close triggers no matter which button is selected.
    /// </summary>
    public void ResetAnimButton()
    {
        _animatorNav.SetTrigger("BtnCloseOpt");
        _animatorNav.SetTrigger("BtnCloseMissions");
        _animatorNav.SetTrigger("BtnCloseShop");
        _animatorNav.SetTrigger("BtnCloseCoins");
        _animatorNav.SetTrigger("BtnCloseGifts");
        _animatorNav.SetTrigger("BtnCloseUpgrades");
    }

    /// <summary>
    /// Runs before _currentMenu changes and reopens the button of the menu being left, undoing the
    /// close that AnimButton fired for it earlier.
    /// </summary>
    public void ResetButtonPosition()
    {
        if (_currentMenu == MenuButton.options)
        {
            _animatorNav.SetTrigger("BtnOpenOpt");
        }

        if (_currentMenu == MenuButton.missions)
        {
            _animatorNav.SetTrigger("BtnOpenMissions");
        }

        if (_currentMenu == MenuButton.shop)
        {
            _animatorNav.SetTrigger("BtnOpenShop");
        }

        if (_currentMenu == MenuButton.coins)
        {
            _animatorNav.SetTrigger("BtnOpenCoins");
        }

        if (_currentMenu == MenuButton.gifts)
        {
            _animatorNav.SetTrigger("BtnOpenGifts");
        }

        if (_currentMenu == MenuButton.upgrades)
        {
            _animatorNav.SetTrigger("BtnOpenUpgrades");
        }
        // do nothing for home button
    }

    /// <summary>
    /// While home is active, it opens the five buttons other than the chosen one. Otherwise it
    /// closes only the chosen one. Example: from home with _btnChoice 2 (missions), every button
    /// except missions gets its BtnOpen trigger.
    /// </summary>
    public void AnimButton()
    {
        if (home.activeSelf)
        {
            if (_btnChoice == 1)
            {
                _animatorNav.SetTrigger("BtnOpenMissions");
                _animatorNav.SetTrigger("BtnOpenShop");
                _animatorNav.SetTrigger("BtnOpenCoins");
                _animatorNav.SetTrigger("BtnOpenGifts");
                _animatorNav.SetTrigger("BtnOpenUpgrades");
            }
            if (_btnChoice == 2)
            {
                _animatorNav.SetTrigger("BtnOpenOpt");
                _animatorNav.SetTrigger("BtnOpenShop");
                _animatorNav.SetTrigger("BtnOpenCoins");
                _animatorNav.SetTrigger("BtnOpenGifts");
                _animatorNav.SetTrigger("BtnOpenUpgrades");
            }
            if (_btnChoice == 3)
            {
                _animatorNav.SetTrigger("BtnOpenMissions");
                _animatorNav.SetTrigger("BtnOpenOpt");
                _animatorNav.SetTrigger("BtnOpenCoins");
                _animatorNav.SetTrigger("BtnOpenGifts");
                _animatorNav.SetTrigger("BtnOpenUpgrades");
            }
            if (_btnChoice == 4)
            {
                _animatorNav.SetTrigger("BtnOpenMissions");
                _animatorNav.SetTrigger("BtnOpenShop");
                _animatorNav.SetTrigger("BtnOpenOpt");
                _animatorNav.SetTrigger("BtnOpenGifts");
                _animatorNav.SetTrigger("BtnOpenUpgrades");
            }
            if (_btnChoice == 5)
            {
                _animatorNav.SetTrigger("BtnOpenMissions");
                _animatorNav.SetTrigger("BtnOpenShop");
                _animatorNav.SetTrigger("BtnOpenCoins");
                _animatorNav.SetTrigger("BtnOpenOpt");
                _animatorNav.SetTrigger("BtnOpenUpgrades");
            }
            if (_btnChoice == 6)
            {
                _animatorNav.SetTrigger("BtnOpenMissions");
                _animatorNav.SetTrigger("BtnOpenShop");
                _animatorNav.SetTrigger("BtnOpenCoins");
                _animatorNav.SetTrigger("BtnOpenGifts");
                _animatorNav.SetTrigger("BtnOpenOpt");
            }
        }
        else
        {
            if (_btnChoice == 1) { _animatorNav.SetTrigger("BtnCloseOpt"); }
            if (_btnChoice == 2) { _animatorNav.SetTrigger("BtnCloseMissions"); }
            if (_btnChoice == 3) { _animatorNav.SetTrigger("BtnCloseShop"); }
            if (_btnChoice == 4) { _animatorNav.SetTrigger("BtnCloseCoins"); }
            if (_btnChoice == 5) { _animatorNav.SetTrigger("BtnCloseGifts"); }
            if (_btnChoice == 6) { _animatorNav.SetTrigger("BtnCloseUpgrades"); }
        }
    }

    /// <summary>
    /// All handlers in this group follow the same order: lock, reset sprites and listeners, reopen
    /// the old button, raise the panel, show it, animate the new button, record menu history, fire
    /// the panel trigger, clear its badge, and play sound and ad.
    /// </summary>
    public void OptionsClicked()
    {
        if (!_isLock && _currentMenu != MenuButton.options)
        {
            StartCoroutine(LockAnim());
            ResetButtons();
            ResetButtonPosition();
            // Assumes the panel is a direct child of this object, and moves it to second-to-last
            // among the siblings so it draws over the other panels but below the last child.
            options.transform.SetSiblingIndex(transform.childCount - 2);
            options.SetActive(true);
            _btnChoice = 1;
            AnimButton();
            // Must follow AnimButton, because AnimButton reads home.activeSelf, and home is still
            // active at this point when coming from home.
            _previousMenu = _currentMenu; _currentMenu = MenuButton.options;
            _isAnimClose = false;
            _animator.SetTrigger("OptionsOpen");
            // Goes through the event rather than writing the flag directly, so UpdateMenuNotif
            // both stores the cleared flag and redraws the badges.
            EventManager.MenuNotif("ppKeyMenuOptionsNotif", false);
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
            Singleton<SDKManager>.Instance.PlayAds(25, 2, null, 0.2f);
        }
    }

    public void MissionsClicked()
    {
        if (!_isLock && _currentMenu != MenuButton.missions)
        {
            StartCoroutine(LockAnim());
            ResetButtons();
            ResetButtonPosition();
            missions.transform.SetSiblingIndex(transform.childCount - 2);
            missions.SetActive(true);
            _btnChoice = 2;
            AnimButton();
            _previousMenu = _currentMenu; _currentMenu = MenuButton.missions;
            _isAnimClose = false;
            _animator.SetTrigger("MissionsOpen");
            EventManager.MenuNotif("ppKeyMenuMissionsNotif", false);
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
            Singleton<SDKManager>.Instance.PlayAds(30, 2, null, 0.2f);
        }
    }

    /// <summary>
    /// shopId picks the page: 0 shop, 1 upgrades, 2 coins, 3 gifts, and anything else falls back to
    /// the shop page.
    /// </summary>
    public void ShopClicked(int shopId)
    {
        // Allowed while already on the shop only if a non-zero page is asked for. Example: current
        // shop with shopId 2 goes on to the coins page, but shopId 0 does nothing.
        if (!_isLock && (_currentMenu != MenuButton.shop || shopId != 0))
        {
            StartCoroutine(LockAnim());
            ResetButtons();
            ResetButtonPosition();

            // _currentMenu is set to shop here only so history is recorded, and the switch below
            // replaces it with the exact page.
            _previousMenu = _currentMenu;
            _currentMenu = MenuButton.shop;

            // Coming from a page of the same shop panel, the panel is already visible, so the page
            // is switched without firing ShopOpen again.
            if (_previousMenu != MenuButton.gifts && _previousMenu != MenuButton.upgrades &&
                _previousMenu != MenuButton.coins && _previousMenu != MenuButton.shop)
            {
                shop.GetComponent<ShopController>().SetOpenShopId(shopId);
                _isAnimClose = false;
                _animator.SetTrigger("ShopOpen");
            }
            else
            {
                shop.GetComponent<ShopController>().SetOpenShopId(shopId, true);
            }

            // Choix page depuis le menu principal
            switch (shopId)
            {
                case 0:
                    _btnChoice = 3;
                    _currentMenu = MenuButton.shop;
                    break;
                case 1:
                    _btnChoice = 6;
                    _currentMenu = MenuButton.upgrades;
                    break;
                case 2:
                    _btnChoice = 4;
                    _currentMenu = MenuButton.coins;
                    Singleton<SDKManager>.Instance.PopSDKPackage(PanelEnum.ShopCoinPanel);
                    break;
                case 3:
                    _btnChoice = 5;
                    _currentMenu = MenuButton.gifts;
                    break;
                default:
                    _btnChoice = 3;
                    _currentMenu = MenuButton.shop;
                    break;
            }
            AnimButton();

            shop.transform.SetSiblingIndex(transform.childCount - 2);
            shop.SetActive(true);
            EventManager.MenuNotif("ppKeyMenuShopNotif", false);
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
            Singleton<SDKManager>.Instance.PlayAds(30, 2, null, 0.2f);
        }
    }

    /// <summary>
    /// Passes 0, giving a method without parameters that maps to the main shop page, like the one
    /// ChangeButtonTo's Invoke-by-name targets for the shop button.
    /// </summary>
    public void ShopClicked()
    {
        ShopClicked(0);
    }

    public void CoinsClicked()
    {
        // Same flow as UpgradesClicked with page 2. The coin package panel is popped first when
        // PackageControl.Instance exists, and no ad is played.
        if (!_isLock && _currentMenu != MenuButton.coins)
        {
            if (PackageControl.Instance != null)
            {
                Singleton<SDKManager>.Instance.PopSDKPackage(PanelEnum.ShopCoinPanel);
            }

            StartCoroutine(LockAnim());
            ResetButtons();
            ResetButtonPosition();

            _previousMenu = _currentMenu;
            _currentMenu = MenuButton.coins;

            _btnChoice = 4;
            AnimButton();

            if (_previousMenu != MenuButton.shop && _previousMenu != MenuButton.upgrades
                && _previousMenu != MenuButton.gifts && _previousMenu != MenuButton.coins)
            {
                shop.GetComponent<ShopController>().SetOpenShopId(2);
                _isAnimClose = false;
                _animator.SetTrigger("ShopOpen");
            }
            else
            {
                shop.GetComponent<ShopController>().SetOpenShopId(2, true);
            }

            shop.transform.SetSiblingIndex(transform.childCount - 2);
            shop.SetActive(true);
            EventManager.MenuNotif("ppKeyMenuCoinsNotif", false);
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
        }
    }

    public void GiftsClicked()
    {
        // Same flow as UpgradesClicked with page 3, clearing the gifts badge, with no ad call.
        if (!_isLock && _currentMenu != MenuButton.gifts)
        {
            StartCoroutine(LockAnim());
            ResetButtons();
            ResetButtonPosition();

            _previousMenu = _currentMenu;
            _currentMenu = MenuButton.gifts;

            _btnChoice = 5;
            AnimButton();

            if (_previousMenu != MenuButton.shop && _previousMenu != MenuButton.upgrades
                && _previousMenu != MenuButton.coins && _previousMenu != MenuButton.gifts)
            {
                shop.GetComponent<ShopController>().SetOpenShopId(3);
                _isAnimClose = false;
                _animator.SetTrigger("ShopOpen");
            }
            else
            {
                shop.GetComponent<ShopController>().SetOpenShopId(3, true);
            }

            shop.transform.SetSiblingIndex(transform.childCount - 2);
            shop.SetActive(true);
            EventManager.MenuNotif("ppKeyMenuGiftsNotif", false);
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
        }
    }

    public void UpgradesClicked()
    {
        // Opens the shop panel on page 1. The ShopOpen animation only plays when arriving from
        // outside the shop panel's four pages.
        if (!_isLock && _currentMenu != MenuButton.upgrades)
        {
            StartCoroutine(LockAnim());
            ResetButtons();
            ResetButtonPosition();

            _previousMenu = _currentMenu;
            _currentMenu = MenuButton.upgrades;

            _btnChoice = 6;
            AnimButton();

            if (_previousMenu != MenuButton.shop && _previousMenu != MenuButton.upgrades
                && _previousMenu != MenuButton.coins && _previousMenu != MenuButton.gifts)
            {
                shop.GetComponent<ShopController>().SetOpenShopId(1);
                _isAnimClose = false;
                _animator.SetTrigger("ShopOpen");
            }
            else
            {
                shop.GetComponent<ShopController>().SetOpenShopId(1, true);
            }

            shop.transform.SetSiblingIndex(transform.childCount - 2);
            shop.SetActive(true);
            EventManager.MenuNotif("ppKeyMenuUpgradesNotif", false);
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
            Singleton<SDKManager>.Instance.PlayAds(30, 2, null, 0.2f);
        }
    }

    /// <summary>
    /// Only locks input, resets the buttons and plays the click, with no panel change and no menu
    /// history update.
    /// </summary>
    public void GameCenterClicked()
    {
        if (!_isLock && _currentMenu != MenuButton.gameCenter)
        {
            StartCoroutine(LockAnim());
            ResetButtons();
            Singleton<SoundManager>.Instance.PlaySound(soundClickUI, 0.2f);
        }
    }

    /// <summary>
    /// StartCoroutine runs this up to the first yield at once, so the lock is already on when the
    /// calling handler continues, and clicks are ignored for the next 0.5 seconds.
    /// </summary>
    private IEnumerator LockAnim()
    {
        _isLock = true;
        yield return new WaitForSeconds(0.5f);
        _isLock = false;
    }

    /// <summary>
    /// Updates the navigation state when the current shop page changes, using the same ids as
    /// ShopClicked. It does no lock check, panel activation, animation or history update. Ids
    /// outside 0 to 3 change nothing.
    /// </summary>
    public void UpdateCurrentMenu(int currentId)
    {
        switch (currentId)
        {
            case 0:
                // Called before _currentMenu changes so the button of the page being left is
                // reopened.
                ResetButtonPosition();
                _currentMenu = MenuButton.shop;
                _btnChoice = 3;
                AnimButton();
                EventManager.MenuNotif("ppKeyMenuShopNotif", false);
                break;
            case 1:
                ResetButtonPosition();
                _currentMenu = MenuButton.upgrades;
                _btnChoice = 6;
                AnimButton();
                EventManager.MenuNotif("ppKeyMenuUpgradesNotif", false);
                break;
            case 2:
                ResetButtonPosition();
                if (PackageControl.Instance != null)
                {
                    Singleton<SDKManager>.Instance.PopSDKPackage(PanelEnum.ShopCoinPanel);
                }
                _currentMenu = MenuButton.coins;
                _btnChoice = 4;
                AnimButton();
                EventManager.MenuNotif("ppKeyMenuCoinsNotif", false);
                break;
            case 3:
                ResetButtonPosition();
                _currentMenu = MenuButton.gifts;
                _btnChoice = 5;
                AnimButton();
                EventManager.MenuNotif("ppKeyMenuGiftsNotif", false);
                break;
        }
    }

    /// <summary>
    /// Hides every panel and the navigation bar before showing the game, so no menu stays under it.
    /// </summary>
    public void DisplayGame()
    {
        HideAll();
        ResetButtons();
        DisplayNavigation(false);
        game.SetActive(true);
        _gameSocle.Show();
    }

    public void DisplayPause()
    {
        game.SetActive(false);
        pause.SetActive(true);
    }

    /// <summary>
    /// Reverses DisplayPause, then resumes play through _gameSocle.
    /// </summary>
    public void QuitPauseToGame()
    {
        pause.SetActive(false);
        game.SetActive(true);
        _gameSocle.QuitPause();
    }

    public void QuitPauseToRestartGame()
    {
        pause.SetActive(false);
        _gameSocle.Restart();
    }

    /// <summary>
    /// Restores home and navigation while the pause panel stays active. QuitPauseToHomeFinish then
    /// removes the pause and game panels.
    /// </summary>
    public void QuitPauseToHomeStart()
    {
        _gameSocle.QuitPause();
        _gameSocle.Hide();
        // Also sets the flag that the IsHome property exposes.
        _isHome = true;
        HomeInit();
        DisplayNavigation(true);
        Singleton<SoundManager>.Instance.PlayMusic(musicMenu);
    }

    public void QuitPauseToHomeFinish()
    {
        pause.SetActive(false);
        game.SetActive(false);
    }

    public void DisplayEndGame()
    {
        game.SetActive(false);
        end.SetActive(true);
    }

    public void QuitEndToReplayGameStart()
    {
    }

    public void QuitEndToReplayGameFinish()
    {
        game.SetActive(true);
        end.SetActive(false);
        _gameSocle.Replay();
    }

    /// <summary>
    /// Like QuitPauseToHomeStart, but the end panel stays up until QuitEndToHomeFinish hides it.
    /// </summary>
    public void QuitEndToHomeStart()
    {
        HomeInit();
        DisplayNavigation(true);
        _gameSocle.Hide();
        _isHome = true;
        Singleton<SoundManager>.Instance.PlayMusic(musicMenu);
    }

    public void QuitEndToHomeFinish()
    {
        end.SetActive(false);
    }

    /// <summary>
    /// Goes home first so that _currentMenu is home and _previousMenu tracks it, which lets
    /// ShopClicked(page) pass its guard and play the full ShopOpen animation. It still does nothing
    /// if the click lock is on.
    /// </summary>
    public void QuitEndToShopStart(int page)
    {
        HomeInit();
        DisplayNavigation(true);
        _gameSocle.Hide();
        _isHome = true;
        Singleton<SoundManager>.Instance.PlayMusic(musicMenu);
        ShopClicked(page);
    }

    public void QuitEndToShopFinish()
    {
        end.SetActive(false);
    }

    /// <summary>
    /// activeSelf reflects only the navigation object's own flag, not whether its parents are
    /// active.
    /// </summary>
    public bool IsNavigationEnable()
    {
        return navigation.activeSelf;
    }

    /// <summary>
    /// Leaves the navigation bar as it is, which callers set with DisplayNavigation.
    /// </summary>
    private void HideAll()
    {
        home.SetActive(false);
        options.SetActive(false);
        missions.SetActive(false);
        shop.SetActive(false);
        pause.SetActive(false);
        end.SetActive(false);
        game.SetActive(false);
        _gameSocle.Hide();
    }

    /// <summary>
    /// Any of the four shop pages maps to the one shared shop panel.
    /// </summary>
    private void HidePreviousMenu()
    {
        switch (_previousMenu)
        {
            case MenuButton.home:
                home.SetActive(false);
                break;
            case MenuButton.options:
                options.SetActive(false);
                break;
            case MenuButton.missions:
                missions.SetActive(false);
                break;
            case MenuButton.shop:
                shop.SetActive(false);
                break;
            case MenuButton.upgrades:
                shop.SetActive(false);
                break;
            case MenuButton.coins:
                shop.SetActive(false);
                break;
            case MenuButton.gifts:
                shop.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Run on each menu change. ChangeButtonTo clears old listeners each time, so handlers do not
    /// pile up.
    /// </summary>
    private void ResetButtons()
    {
        ChangeButtonTo(btOptions, MenuButton.options);
        ChangeButtonTo(btMissions, MenuButton.missions);
        ChangeButtonTo(btShop, MenuButton.shop);
        ChangeButtonTo(btUpgrades, MenuButton.upgrades);
        ChangeButtonTo(btCoins, MenuButton.coins);
        ChangeButtonTo(btGifts, MenuButton.gifts);
    }

    // ***** METHODS *****

    private void DisplayNavigation(bool value)
    {
        navigation.SetActive(value);
    }

    void ChangeButtonTo(Button bt, MenuButton mode)
    {
        Sprite s = null;
        // The sprite key is "menu-bt-" plus the enum name, for example "menu-bt-gifts". A missing
        // key leaves s null, so the image shows no sprite.
        HelperAtlas.instance.AllSprites.TryGetValue("menu-bt-" + mode, out s);
        // Expects the button's first child to carry the Image that shows the icon.
        Image image = bt.transform.GetChild(0).GetComponent<Image>();
        image.sprite = s;
        // RemoveAllListeners clears only listeners added at runtime, so this replaces the one
        // added by an earlier call.
        bt.onClick.RemoveAllListeners();
        // Calls the handler by name through Invoke, so the capitalised mode name plus "Clicked"
        // must match a method on this class, for example coins becomes CoinsClicked.
        bt.onClick.AddListener(() => { Invoke(mode.ToString().FirstLetterToUpper() + "Clicked", 0f); });
    }
}
