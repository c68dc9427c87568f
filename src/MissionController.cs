/*
 * Drives one mission row in the missions panel. It reads and writes the mission's progress in a
 * '#'-separated list of 'id:value' entries kept in GameMain's config, and updates the description,
 * counter, fill gauge and completion icon. It also plays the row's open, close and check
 * animations. The Mission setter must run before anything else, since every update reads _mission,
 * and MissionsController sets IsUnlockable first so the check/cost toggle uses the right mode.
 * Progress changes go through ApplyValueMission, which clamps, saves and redraws, and notifies the
 * hud_mission_completed object once the target is met.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MissionController : MonoBehaviour
{
    public GameObject check;
    public GameObject cost;
    public Text costTitle;
    public Text costValue;

    public AudioClip[] soundMissionUI;

    private Text _description;
    private Text _counter;
    private Image _jauge;
    private Image _iconState;
    private Animator _animator;

    /// <summary>
    /// Set when the target is reached through AddValueMission or UpdateValueMission; the open
    /// animations read it to play the check effect, and EndAnimOpen clears it.
    /// </summary>
    private bool _isMissionWinInTheGame;
    /// <summary>
    /// Position of this row within its group, used to pick the sound from soundMissionUI.
    /// </summary>
    private int _index;
    private MissionData _mission;
    private int _currentValue;
    private bool _isUnlockable;

    #region Properties

    public Text UITextDescription
    {
        get { return _description; }
    }

    public bool IsMissionWinInTheGame
    {
        get { return _isMissionWinInTheGame; }
        set { _isMissionWinInTheGame = value; }
    }

    public int Index
    {
        set { _index = value; }
    }

    public MissionData Mission
    {
        get
        {
            return _mission;
        }
        set
        {
            _mission = value;
            // Saved progress is loaded before redrawing, so the counter and gauge show the
            // persisted value.
            _currentValue = GetCurrentValue();
            UpdateDescriptionText();
            UpdateValueText();
            bool c = IsMissionCompleted();
            // Unlockable rows show the check once complete and the skip-cost button until then;
            // other rows always show the check and never the cost.
            if (_isUnlockable)
            {
                check.SetActive(c);
                cost.SetActive(!c);
            }
            else
            {
                check.SetActive(true);
                cost.SetActive(false);
            }

            if (c)
            {
                ChangeIconState();
            }
        }
    }

    public int CurrentValue
    {
        get { return _currentValue; }
    }

    public bool IsUnlockable
    {
        set { _isUnlockable = value; }
    }

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _isMissionWinInTheGame = false;
        // Child Text and Image components are told apart by tag; children with other tags are
        // ignored, and a field with no matching child stays null.
        Text[] textChildren = GetComponentsInChildren<Text>();
        foreach (Text text in textChildren)
        {
            if (text.tag == "MissionDescription")
                _description = text;
            else if (text.tag == "MissionCounter")
                _counter = text;
        }
        Image[] imageChildren = GetComponentsInChildren<Image>();
        foreach (Image image in imageChildren)
        {
            if (image.tag == "MissionJauge")
                _jauge = image;
            else if (image.tag == "MissionIconState")
                _iconState = image;
        }
    }

    void OnEnable()
    {
        UpdateDescriptionText();
    }

    #endregion

    #region Private

    private void UpdateDescriptionText()
    {
        // The localization key is the base key followed by the mission type id, with the target
        // value as the single format argument.
        _description.text = Localization.GetTextWithValues("ui.missionDescription" + _mission.missionTypeID, new object[] { _mission.missionValue });
    }

    private void UpdateValueText()
    {
        _counter.text = _currentValue + "/" + _mission.missionValue;
        // Progress is cast to float before dividing, so 3 of 10 gives a fill of 0.3 rather than 0.
        float fillValue = (float)_currentValue / _mission.missionValue;
        _jauge.fillAmount = fillValue;
        costTitle.text = Localization.GetText("ui.missionSkip").ToUpper();
        costValue.text = (200).ToString();
    }

    private int GetCurrentValue()
    {
        // Entries look like "4:2#5:0#6:10"; the first entry whose id matches this mission gives
        // its value, and a mission with no entry reads as 0.
        string datasMission = GameMain.Instance.config.playerPrefsKeyMissionsValues;
        string[] missionsChunk = datasMission.Split('#');
        foreach (string chunk in missionsChunk)
        {
            string[] missionChunk = chunk.Split(':');
            if (int.Parse(missionChunk[0]) == _mission.missionID)
            {
                return int.Parse(missionChunk[1]);
            }
        }

        return 0;
    }

    private void SaveCurrentValue()
    {
        if (GameMain.Instance == null)
            return;
        string datasMission = GameMain.Instance.config.playerPrefsKeyMissionsValues;
        string[] missionsChunk = datasMission.Split('#');
        // Rebuilds the string entry by entry, replacing only this mission's value; with mission 5
        // at 3, "4:2#5:0#6:10" becomes "4:2#5:3#6:10" once the trailing '#' is removed.
        string newDatasMission = string.Empty;
        foreach (string chunk in missionsChunk)
        {
            string[] missionChunk = chunk.Split(':');
            if (int.Parse(missionChunk[0]) == _mission.missionID)
            {
                newDatasMission += missionChunk[0] + ":" + _currentValue + "#";
            }
            else
            {
                newDatasMission += chunk + "#";
            }
        }

        newDatasMission = newDatasMission.Remove(newDatasMission.Length - 1);
        GameMain.Instance.config.playerPrefsKeyMissionsValues = newDatasMission;
    }

    #endregion

    #region Public

    public bool IsMissionCompleted()
    {
        return _currentValue >= _mission.missionValue;
    }

    public void AddValueMission(int value)
    {
        // Adds only while the mission is unfinished, so a completed mission is not saved or
        // notified again.
        if (_currentValue < _mission.missionValue)
        {
            _currentValue += value;
            ApplyValueMission();
        }
    }

    public void UpdateValueMission(int value)
    {
        // Sets an absolute progress value instead of adding, under the same unfinished-only rule.
        if (_currentValue < _mission.missionValue)
        {
            _currentValue = value;
            ApplyValueMission();
        }
    }

    private void ApplyValueMission()
    {
        // Clamps overshoot: at 8 of 10, adding 5 gives 13, which is stored as 10.
        if (_currentValue > _mission.missionValue)
            _currentValue = _mission.missionValue;

        SaveCurrentValue();
        UpdateValueText();
        if (IsMissionCompleted())
        {
            _isMissionWinInTheGame = true;
            GameObject.Find("hud_mission_completed").GetComponent<MissionNotifController>().NotifMission(_description.text);
        }
    }

    public void ResetMission()
    {
        _currentValue = 0;
        SaveCurrentValue();
        UpdateValueText();
    }

    public void CompleteMission()
    {
        // Jumps straight to the target, then plays the check animation and sound at once rather
        // than waiting for the next panel opening.
        _currentValue = _mission.missionValue;
        SaveCurrentValue();
        UpdateValueText();

        if (_isUnlockable)
        {
            check.SetActive(true);
            cost.SetActive(false);
        }

        ChangeIconState();

        _animator.SetTrigger("MissionCheck");
        SoundManager.Instance.PlaySound(soundMissionUI[_index], 0.5f);
    }

    public void Synchronize()
    {
        _currentValue = GetCurrentValue();
        UpdateDescriptionText();
        UpdateValueText();
        bool c = IsMissionCompleted();
        if (_isUnlockable)
        {
            check.SetActive(c);
            cost.SetActive(!c);
        }
        else
        {
            check.SetActive(true);
            cost.SetActive(false);
        }

        if (c)
        {
            ChangeIconState();
        }
    }

    #endregion

    #region Click

    public void MissionClicked()
    {
        EventManager.ClickMission(_mission);
    }

    #endregion

    #region Anim

    public IEnumerator AnimOpen(float delay, bool anim)
    {
        yield return StartCoroutine(Utils.WaitForRealTime(delay));

        // A mission already complete but not won during this game opens with the alternate
        // trigger. EndAnimOpen follows after 0.75 s, or after 0.01 s without animation.
        if (IsMissionCompleted() && !_isMissionWinInTheGame)
        {
            _animator.SetTrigger("MissionOpen2");
        }
        else {
            _animator.SetTrigger("MissionOpen");
        }

        StartCoroutine(EndAnimOpen(anim?0.75f:0.01f));
    }

    public IEnumerator AnimClose(float delay, bool anim)
    {
        yield return StartCoroutine(Utils.WaitForRealTime(delay));
        _animator.SetTrigger("MissionClose");
    }

    private IEnumerator EndAnimOpen(float delay)
    {
        yield return StartCoroutine(Utils.WaitForRealTime(delay));

        // Plays the check effect once for a mission won this game and clears the flag, so later
        // openings take the normal path.
        if (_isMissionWinInTheGame)
        {
            _isMissionWinInTheGame = false;
            _animator.SetTrigger("MissionCheck");
            SoundManager.Instance.PlaySound(soundMissionUI[_index], 0.5f);
        }
    }

    public IEnumerator EndOpen(float delay)
    {
        yield return StartCoroutine(Utils.WaitForRealTime(delay));

        if ( IsMissionCompleted() && !_isMissionWinInTheGame )
        {
            _animator.SetTrigger("MissionEnd2");
        }
        else
        {
            _animator.SetTrigger("MissionEnd");
        }
    }

    private void ChangeIconState()
    {
        Sprite icon = null;
        // If the atlas lacks the sprite, icon stays null and is assigned as it is.
        HelperAtlas.instance.AllSprites.TryGetValue("missions-yes", out icon);
        _iconState.sprite = icon;
    }

    #endregion
}
