/*
 * Queues mission-completion messages and shows them one at a time on a banner. NotifMission
 * appends a message, and DisplayNotif shows and removes the oldest only while no banner animation
 * runs. EndAnimNotif clears that state and shows the next one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionNotifController : MonoBehaviour
{
    public Text label;
    public AudioClip missionNotifSound;

    private Animator _animator;
    private List<string> _bufferNotif;
    private bool _isRunningAnim;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _bufferNotif = new List<string>();
        CheckNextNotif();
    }

    void OnEnable()
    {
        // Reset on enable so queued messages can show again after the object was disabled
        // mid-animation.
        _isRunningAnim = false;
        CheckNextNotif();
    }

    public void NotifMission(string missionDescription)
    {
        _bufferNotif.Add(missionDescription);
        DisplayNotif();
    }

    private void DisplayNotif()
    {
        if (!_isRunningAnim)
        {
            _isRunningAnim = true;
            label.text = _bufferNotif[0];
            _bufferNotif.RemoveAt(0);
            _animator.SetTrigger("MissionNotifOpen");
            SoundManager.Instance.PlaySound(missionNotifSound);
        }
    }

    public void EndAnimNotif()
    {
        _isRunningAnim = false;
        CheckNextNotif();
    }

    private void CheckNextNotif()
    {
        if (_bufferNotif != null && _bufferNotif.Count > 0)
        {
            DisplayNotif();
        }
    }
}
