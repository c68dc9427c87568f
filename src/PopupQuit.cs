/*
 * Shows the quit confirmation with a localized title, message and yes/no labels, playing a sound
 * and the open trigger on each enable. Closing either deactivates at once or sets _isAnimClose and
 * waits for PopupQuitFirstFrame to hide the object. This class defines no yes/no handlers of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupQuit : MonoBehaviour
{
    #region Object References

    [Header("Texts")]
    public Text title;
    public Text message;
    public Text yesButton;
    public Text noButton;

    [Header("Sounds")]
    public AudioClip popupSound;

    private Animator _animator;
    /// <summary>
    /// True only between an animated close request and the next enable, so the frame callback hides
    /// the popup only while closing.
    /// </summary>
    private bool _isAnimClose;
    #endregion

    #region Monobehaviour functions

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        title.text = Localization.GetText("ui.popupQuitTitle").ToUpper();
        message.text = Localization.GetText("ui.popupQuitMessage");
        yesButton.text = Localization.GetText("ui.popupButtonYes").ToUpper();
        noButton.text = Localization.GetText("ui.popupButtonNo").ToUpper();

        _isAnimClose = false;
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
    /// Does nothing while the flag is false, so calls during the open animation leave the popup
    /// visible.
    /// </summary>
    public void PopupQuitFirstFrame()
    {
        if (_isAnimClose)
            this.gameObject.SetActive(false);
    }

    #endregion
}
