/*
 * Drives the missions popup. On each enable it localizes its labels and reads the stored best
 * round for the current game mode to place the play button and set the skip-round label. It then
 * fires the open trigger and, after a short real-time wait, tells the missions controller to
 * animate. An animated close finishes only when PopupUnlockFirstFrame runs. QuitToHome instead
 * starts a fade on transitionImage, which Update drives until it calls the menu controller at the
 * peak and deactivates the popup once alpha returns to zero. A double-coins button listens to a
 * static GameMain event and hides itself when that event reports true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupMissions : MonoBehaviour
{
    #region Object References

    [Header("Texts")]
    public Text title;
    public Text playButton;
    public Text skipStartRoundButton;
    public Text skipRoundButton;
    public Text skipRoundCost;

    [Header("References")]
    public MissionsController missionsController;

    [Header("Sounds")]
    public AudioClip popupSound;

    [Header("Buttons")]
    public GameObject btn_skip;
    public GameObject btn_play;

    [Header("Transition references")]
    public MenuController menuController;
    public Image transitionImage;
    /// <summary>
    /// _alpha and _coeff hold the fade state: StartTransition sets them to 0 and +1, and Update
    /// flips _coeff to -1 at the peak.
    /// </summary>
    private float _alpha;
    private int _coeff;

    private Animator _animator;
    private bool _isAnimClose;
    /// <summary>
    /// Set by QuitToHome so the close animation's callback leaves the popup active while the fade
    /// runs; cleared on every enable.
    /// </summary>
    private bool _isGoingHome;
    private Button btnDouble;

    #endregion

    #region Monobehaviour functions

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the handler attached across
        // enable and disable cycles.
        btnDouble = GlobalTools.FindChild<Button>(transform, "doublecoinPackage");
        GameMain.DisappearIcon += GameMain_DisappearIcon;
    }

    void Start()
    {
        // Broadcasts the saved flag so that listeners, this one included, match the stored
        // purchase state at startup.
        GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);

        btnDouble.onClick.AddListener(() =>
        {
            // Pauses time during the prompt only while a round is running; otherwise forces normal
            // speed.
            if (GameController.Instance.IsStarted)
                Time.timeScale = 0;
            else
                Time.timeScale = 1;
            ProupPromptManager.Instance.Show(string.Format("是否花费{0}元购买双倍金币增益？购买后永久享受特权，在游戏结算时得到双倍金币收益~~",10),
                  () =>
                  {
                      // On success the flag is set and rebroadcast so every listener hides its
                      // button; on failure time is resumed if the prompt left it paused.
                      GameMain.CheckBuyItem(10, Currency.RMB, () =>
                      {
                          Singleton<GameMain>.Instance.config.isDoubleCoins = true;
                          GameMain.DisPatchDisappearIcon(Singleton<GameMain>.Instance.config.isDoubleCoins);
                      }, () =>
                      {
                          if (Time.timeScale != 1)
                              Time.timeScale = 1;
                          DebugHelper.LogError("支付失败！！");
                      }, 0);
                  }, null);
        });

        // The button starts hidden whatever the flag says; nothing in this class shows it again.
        btnDouble.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        GameMain.DisappearIcon -= GameMain_DisappearIcon;
    }

    void GameMain_DisappearIcon(bool obj)
    {
        // Only a true value hides the button; false leaves its state unchanged.
        if (obj)
        {
            btnDouble.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        _isGoingHome = false;
        Singleton<SDKManager>.Instance.PopSDKPackage(PanelEnum.ProupMissionPanel);
        title.text = Localization.GetText("ui.popupMissionsTitle").ToUpper();
        playButton.text = Localization.GetText("ui.popupButtonPlay").ToUpper();
        skipStartRoundButton.text = Localization.GetText("ui.popupButtonSkipStartRound").ToUpper();
        skipRoundCost.text = "50";

        // These two checks set interactability from the coin count against the cost of 50, but
        // they run only while btn_skip is still active from an earlier enable.
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < 50&&btn_skip.activeSelf)
        {
            btn_skip.GetComponent<Button>().interactable = false;
        }
        if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins >= 50 && btn_skip.activeSelf)
        {
            btn_skip.GetComponent<Button>().interactable = true;
        }
        // The four checks read the best round stored under "ppKeyBestRound" plus the current mode
        // id. The ranges are below 5, 5–9, 10–14 and 15 or more, so they never overlap and cover
        // every value. Each hides btn_skip. The upper three move the play button to anchors
        // 0.22–0.48 and set the skip label to the range's floor; for example, a best round of 12
        // shows 10.
        if (HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) >= 5 && HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) < 10)
        {
            btn_skip.SetActive(false);
            btn_play.GetComponent<RectTransform>().anchorMin = new Vector2(0.22f, 0.215f);
            btn_play.GetComponent<RectTransform>().anchorMax = new Vector2(0.48f, 0.315f);
            skipRoundButton.text = Localization.GetTextWithValues("ui.popupButtonSkipRound", 5).ToUpper();
        }
        if (HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) >= 10 && HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) < 15)
        {
            btn_play.GetComponent<RectTransform>().anchorMin = new Vector2(0.22f, 0.215f);
            btn_play.GetComponent<RectTransform>().anchorMax = new Vector2(0.48f, 0.315f);
            skipRoundButton.text = Localization.GetTextWithValues("ui.popupButtonSkipRound", 10).ToUpper();
            btn_skip.SetActive(false);
        }
        if (HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) >= 15)
        {
            btn_skip.SetActive(false);
            btn_play.GetComponent<RectTransform>().anchorMin = new Vector2(0.22f, 0.215f);
            btn_play.GetComponent<RectTransform>().anchorMax = new Vector2(0.48f, 0.315f);
            skipRoundButton.text = Localization.GetTextWithValues("ui.popupButtonSkipRound", 15).ToUpper();
        }
        // Below round 5 the play button is centred between anchors 0.4 and 0.66, and the skip
        // label keeps whatever text it had.
        if (HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")) < 5)
        {
            btn_skip.SetActive(false);
            btn_play.GetComponent<RectTransform>().anchorMin = new Vector2(0.4f, 0.215f);
            btn_play.GetComponent<RectTransform>().anchorMax = new Vector2(0.66f, 0.315f);
        }

        StartCoroutine(LaunchMissionsAnim());

        _isAnimClose = false;
        _animator.SetTrigger("PopupMissionsOpen");
        Singleton<SoundManager>.Instance.PlaySound(popupSound);
    }

    void Update()
    {
        if (transitionImage.gameObject.activeSelf)
        {
            // Alpha rises by 0.1 per frame, so it takes about 15 frames to reach 1.5. The range
            // from 1 to 1.5 delays the menu call by several frames.
            _alpha += _coeff * 0.1f;
            if (_alpha >= 1.5f)
            {
                // Resetting to 1.0 and reversing starts the fade-out, so the home transition is
                // requested once, at this turning point.
                _alpha = 1.0f;
                _coeff *= -1;
                menuController.QuitEndToHomeStart();
            }
            else if (_alpha <= 0)
            {
                // Once faded out, both the overlay and the popup are deactivated, which ends the
                // Update-driven transition.
                transitionImage.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
            }
            transitionImage.color = new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, _alpha);
        }
    }
    #endregion

    #region Coroutines

    IEnumerator LaunchMissionsAnim()
    {
        // Yields through Utils.WaitForRealTime before notifying the controller, so AnimCompleted
        // runs after OnEnable has set the open trigger.
        yield return StartCoroutine(Utils.WaitForRealTime(0.0001f));
        missionsController.AnimCompleted();
    }

    #endregion

    #region Button Events

    /// <summary>
    /// An animated close only sets the trigger; the popup hides when PopupUnlockFirstFrame is later
    /// called with the flag set.
    /// </summary>
    public void ClosePopup(bool isAnimated)
    {
        if (isAnimated)
        {
            _isAnimClose = true;
            _animator.SetTrigger("PopupMissionsClose");
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void PopupUnlockFirstFrame()
    {
        // Does nothing during opening; during a quit-to-home the fade in Update handles
        // deactivation instead.
        if (_isAnimClose)
        {
            if (!_isGoingHome)
                this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Update animates only while the image is active, so the colour is reset to alpha 0 before
    /// activation.
    /// </summary>
    private void StartTransition()
    {
        _coeff = 1;
        _alpha = 0.0f;
        transitionImage.color = new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, _alpha);
        transitionImage.gameObject.SetActive(true);
    }

    public void QuitToHome()
    {
        // The flag must be set before ClosePopup so the close animation's callback cannot hide the
        // popup mid-fade.
        _isGoingHome = true;
        ClosePopup(true);
        StartTransition();
    }

    #endregion
}
