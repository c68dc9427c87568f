/*
 * Shows an unlock notice with localized text and an OK label, opened and closed through animator
 * triggers. SetCustomizationMode and SetUpgradeMode retarget the same popup: they swap the title,
 * message and icon, and replace the button's listeners so a click makes EndGameController run
 * GoToSkinShop or GoToUpgradeShop by name. OnEnable rewrites the title and message with the
 * generic texts, so a mode must be set after the popup is enabled for its texts to stay.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupUnlock : MonoBehaviour
{
    #region Object References

    [Header("Texts")]
    public Text title;
    public Text message;
    public Text buttonLabel;
    public Image image;
    public Button button;

    [Header("Sounds")]
    public AudioClip popupSound;
    public EndGameController endGameController;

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
        title.text = Localization.GetText("ui.popupUnlockTitle").ToUpper();
        message.text = Localization.GetText("ui.popupUnlockMessage");
        buttonLabel.text = Localization.GetText("ui.popupButtonOk").ToUpper();

        _isAnimClose = false;
        _animator.SetTrigger("PopupUnlockOpen");
        Singleton<SoundManager>.Instance.PlaySound(popupSound);
    }
    #endregion

    #region Button Events

    public void ClosePopup(bool isAnimated)
    {
        if (isAnimated)
        {
            _isAnimClose = true;
            _animator.SetTrigger("PopupUnlockClose");
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void PopupUnlockFirstFrame()
    {
        if (_isAnimClose)
            this.gameObject.SetActive(false);
    }

    public void SetCustomizationMode()
    {
        title.text = Localization.GetText("ui.popupUnlockTitleCusto").ToUpper();
        message.text = Localization.GetText("ui.popupUnlockMessageCusto");
        Sprite sprite;
        // If the atlas lacks the key, TryGetValue leaves sprite null, and the image is cleared
        // rather than keeping its old icon.
        HelperAtlas.instance.AllSprites.TryGetValue("octopus-ico", out sprite);
        image.sprite = sprite;
        // Removing listeners first makes a mode switch replace the click target instead of adding
        // a second one. Listeners added in the Inspector are persistent and are not removed by
        // this call.
        button.onClick.RemoveAllListeners();
        // Invoke with zero delay looks the method up by its string name, so renaming GoToSkinShop
        // breaks this only at runtime.
        button.onClick.AddListener(()=> { endGameController.Invoke("GoToSkinShop", 0f); });
    }
    #endregion

    public void SetUpgradeMode()
    {
        title.text = Localization.GetText("ui.popupUnlockTitleUpgrade").ToUpper();
        message.text = Localization.GetText("ui.popupUnlockMessageUpgrade");
        Sprite sprite;
        HelperAtlas.instance.AllSprites.TryGetValue("upgrade-icon-2", out sprite);
        image.sprite = sprite;
        // Same listener replacement as the customization mode, here pointing at GoToUpgradeShop.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=> { endGameController.Invoke("GoToUpgradeShop", 0f); });
    }
}
