/*
 * Runs the revive popup. It exposes itself through a static instance, shows how many one-time
 * revive props the player owns, and routes its package and prop buttons to GameController. While
 * open it plays a looping idle sound, which both closing paths stop. A static purchase event
 * refreshes the prop count when a confirm package is bought, and OnDestroy clears both the
 * subscription and the instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRevive : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before any popup has awoken and after
    /// destruction.
    /// </summary>
    public static PopupRevive instance;

    public Text message;
    public Text yesButtonVideo;
    public Text yesButtonCoins;
    public Text noButton;

    [Header("Sounds")]
    public AudioClip popupSound;
    public AudioClip reviveIdldeSound;

    #region Object References
    private Button btnconfirmPackage;
    private Button btnrevivePackage;
    private Button btnreviveProp;
    private Text revivePropCount;

    private Animator _animator;
    private bool _isAnimClose;

    #region Monobehaviour functions

    private void Awake()
    {
        instance = this;
        _animator = GetComponent<Animator>();
        btnconfirmPackage = GlobalTools.FindChild<Button>(this.transform, "back_img_yes_confirmPackage");
        btnrevivePackage = GlobalTools.FindChild<Button>(this.transform, "back_img_yes_revivePackage");
        revivePropCount = GlobalTools.FindChild<Text>(this.transform, "propCount");
        btnreviveProp = GlobalTools.FindChild<Button>(this.transform, "back_img_yes_reviveProp");
        GameMain.WhichPackageBuy += GameMain_WhichPackageBuy;
        // The confirm-package button is hidden in Awake, and this class never shows it again.
        btnconfirmPackage.gameObject.SetActive(false);
    }

    void RefreshRevivePropCount()
    {
        // Looks up the ResurrectOnce entry directly in the config's prop list and shows its count.
        revivePropCount.text = Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == (int)PreBattlePropType.ResurrectOnce).propCount.ToString();
    }

    void GameMain_WhichPackageBuy(PackageType obj)
    {
        // Only confirm-package purchases refresh the count; other package types are ignored.
        if (obj == PackageType.Confirm)
            RefreshRevivePropCount();
    }

    void Start()
    {
        btnconfirmPackage.onClick.AddListener(() =>
            {
               SDKManager.OpenPackage(PackageType.Confirm);
            }
        );

        // The revive-package and prop buttons hand the actual revive to GameController; the popup
        // does not close itself here.
        btnrevivePackage.onClick.AddListener(() =>
            {
                GameController.Instance.ReviveGiftAccepted();
            }
        );

        btnreviveProp.onClick.AddListener(() =>
            {
                GameController.Instance.RevivePropAccepted();
            }
        );
    }

    void OnWatchVideo()
    {
        GameController.Instance.ReviveGiftAccepted();
    }

    private void OnEnable()
    {
        // Falls back to "0" when there is no ResurrectOnce entry, so the label never shows a count
        // left over from an earlier opening.
        if (Singleton<GameMain>.Instance.config.propList.Find(p => p.propID == (int)PreBattlePropType.ResurrectOnce) != null)
        {
            revivePropCount.text = Singleton<GameMain>.Instance.GetPropData((int)PreBattlePropType.ResurrectOnce).propCount.ToString();
        }
        else
        {
            revivePropCount.text = "0";
        }

        BestRoundData bestRoundData = Singleton<GameMain>.Instance.GetBestRoundData(Singleton<GameMain>.Instance.config.playerPrefsKeyCurrentGameModeID);
        if (bestRoundData == null)
        {
            bestRoundData = new BestRoundData();
        }

        message.text = "继续战斗吧~~".ToUpper();
        yesButtonVideo.text = "继续闯关".ToUpper();
        yesButtonCoins.text = "看原生广告满血复活".ToUpper();
        noButton.text = Localization.GetText("ui.popupButtonNoThanks").ToUpper();

        _isAnimClose = false;
        _animator.SetTrigger("PopupReviveOpen");
        Singleton<SoundManager>.Instance.PlaySound(popupSound);
        // The loop starts after the one-shot popup sound and runs until ClosePopup(false) or
        // PopupReviveFirstFrame stops it.
        Singleton<SoundManager>.Instance.PlaySoundLoop(reviveIdldeSound);
    }
    #endregion

    #region Button Events

    public void ClosePopup(bool isAnimated)
    {
        if (isAnimated)
        {
            _isAnimClose = true;
            // On an animated close the loop keeps playing until the callback hides the popup.
            _animator.SetTrigger("PopupReviveClose");
        }
        else
        {
            this.gameObject.SetActive(false);
            Singleton<SoundManager>.Instance.StopSoundLoop();
        }
    }

    public void PopupReviveFirstFrame()
    {
        // Hides and silences only after an animated close was requested; during opening it does
        // nothing.
        if (_isAnimClose)
        {
            this.gameObject.SetActive(false);
            Singleton<SoundManager>.Instance.StopSoundLoop();
        }
    }

    #endregion
    #endregion


    #region destroy
    void OnDestroy()
    {
        instance = null;
        GameMain.WhichPackageBuy -= GameMain_WhichPackageBuy;
    }
    #endregion
}
