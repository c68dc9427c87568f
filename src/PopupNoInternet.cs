/*
 * Shows a no-internet message with a localized title, text and OK label, and plays a sound on
 * opening. It reuses the quit-confirm animator trigger names, so its animator needs those
 * triggers. An animated close hides the object only when PopupQuitFirstFrame is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNoInternet : MonoBehaviour
{
    #region Object References

    [Header("Texts")]
    public Text title;
    public Text message;
    public Text okButton;

    [Header("Sounds")]
    public AudioClip popupSound;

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
        title.text = Localization.GetText("ui.popupNoInternetTitle").ToUpper();
        message.text = Localization.GetText("ui.popupNoInternetMessage");
        okButton.text = Localization.GetText("ui.popupButtonOk").ToUpper();

        _isAnimClose = false;
        // The trigger names match PopupQuit's, so both popups can share one animator controller.
        _animator.SetTrigger("PopupQuitConfirmOpen");
        Singleton<SoundManager>.Instance.PlaySound(popupSound);
    }
    #endregion

    #region Button Events

    public void ClosePopup(bool isAnimated)
    {
        if (isAnimated)
        {
            _isAnimClose = true;
            _animator.SetTrigger("PopupQuitConfirmClose");
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shares its name with PopupQuit's callback; it hides the popup only after ClosePopup(true)
    /// has set the flag.
    /// </summary>
    public void PopupQuitFirstFrame()
    {
        if (_isAnimClose)
            this.gameObject.SetActive(false);
    }

    #endregion
}
