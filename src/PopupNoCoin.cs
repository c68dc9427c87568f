/*
 * Shows the not-enough-coins popup with localized labels and fixed amounts. It offers three exits:
 * later closes it, buy closes it and opens the shop at index 2, and video plays a rewarded ad
 * whose callback grants 50 coins and then closes. An animated close finishes only when
 * PopupNoCoinFirstFrame runs after the close trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNoCoin : MonoBehaviour
{
    #region Object References

    [Header("Texts")]
    public Text title;
    public Text message;
    public Text buyLabelButton;
    public Text buyValueButton;
    public Text videoLabelButton;
    public Text videoValueButton;
    public Text laterButton;
    [Header("Reference")]
    public MenuController menuController;
    [Header("Sounds")]
    public AudioClip popupSound;
    public GameObject earningCoins;

    private Animator _animator;
    private bool _isAnimClose;
    #endregion

    #region Monobehaviour functions

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        title.text = Localization.GetText("ui.popupNoCoinTitle").ToUpper();
        message.text = Localization.GetText("ui.popupNoCoinMessage");
        buyLabelButton.text = Localization.GetText("ui.popupButtonBuy").ToUpper();
        // These amounts are display text only; the reward actually granted is the literal 50 in
        // didCloseRewardedVideo, so both must change together.
        buyValueButton.text = "+200";
        videoLabelButton.text = Localization.GetText("ui.popupButtonVideo").ToUpper();
        videoValueButton.text = "+" + 50;
        laterButton.text = Localization.GetText("ui.popupButtonLater").ToUpper();

        _isAnimClose = false;
        _animator.SetTrigger("PopupNotEnoughCoinsOpen");
        Singleton<SoundManager>.Instance.PlaySound(popupSound);
    }
    #endregion

    void OnDisable()
    {

    }

    #region Button Events

    public void ClosePopup(bool isAnimated)
    {
        if (isAnimated)
        {
            _isAnimClose = true;
            _animator.SetTrigger("PopupNotEnoughCoinsClose");
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while opening; only after an animated close does this call hide the object.
    /// </summary>
    public void PopupNoCoinFirstFrame()
    {
        if (_isAnimClose)
            this.gameObject.SetActive(false);
    }

    public  void LaterClicked()
    {
        ClosePopup(true);
    }

    public void BuyClicked()
    {
        ClosePopup(true);
        menuController.ShopClicked(2);
    }

    public void VideoClicked()
    {
        // didCloseRewardedVideo is passed as the completion callback, so coins and closing happen
        // there, not when the button is pressed.
        Singleton<SDKManager>.Instance.PlayAds(100, 1, didCloseRewardedVideo, 0f);
    }
    private void didCloseRewardedVideo()
    {
        // Credits 50 coins tagged as a video reward, matching the +50 shown on the button.
        EventManager.UpdateCoin(50, true, UpdateCoinType.video);
        ClosePopup(true);

    }
    #endregion
}
