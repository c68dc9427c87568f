/*
 * Builds and manages the missions panel. It creates one MissionController row per mission of the
 * current group in Constants.missions, lays the rows out, counts completed missions and forwards
 * game progress to matching rows. Saved state lives in GameMain's config: the progress string, the
 * current group id and the missions level. When every row is complete, a badge previews the next
 * level, and ValidGroupMissions advances the group and picks a reward. A chain of coroutines then
 * pays any coins, closes the rows, rebuilds the panel and reopens it, while _lock and _lockCollect
 * keep the badge and the collect step from starting twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MissionsController : MonoBehaviour
{
    public Text title;
    public GameObject _home;
    public GameObject _play;
    public GameObject _shop;
    public GameObject prefab;
    public CoinsCounterController coinsCounter;

    public GameObject missionsContainer;
    public Text missionsCompleted;
    public Text missionsCost;
    public GameObject popupNoCoin;
    /// <summary>
    /// When true, rows show a skip button costing 200 coins, and unfinished non-continuous missions
    /// are reset each time the panel is enabled.
    /// </summary>
    public bool areMissionsUnlockable;
    public CanvasGroup canvasGroup;
    public GameObject buttonEarning;
    public GameObject earningCoin;
    public GameObject earningUpgrade;
    public GameObject earningCustomization;
    public GameObject animMissionsEarning;
    public ShopCustomizationController shopCustomizationController;

    /// <summary>
    /// Group whose missions are currently built; OnEnable rebuilds the rows when the saved group
    /// differs.
    /// </summary>
    private int _currentGroupID;
    private List<MissionController> _missions;
    /// <summary>
    /// Coins to grant after the collect animation; zero when the reward is a customization or an
    /// upgrade.
    /// </summary>
    private int _missionsEarningCoins;
    /// <summary>
    /// Set while the completion badge is pending and cleared in AnimCloseCompleted, so further skip
    /// purchases cannot start the badge again.
    /// </summary>
    private bool _lock;
    /// <summary>
    /// Set while advancing to the next group and cleared at the end of EndAnimCollect, so
    /// ValidGroupMissions runs NextGroupMissions once per completion.
    /// </summary>
    private bool _lockCollect;
    public AudioClip soundMissionCompleted;

    private bool _isInitialized;
    private HelperTexts _helperTexts;
    public bool IsInitialized { get { return _isInitialized; } }

    #region MonoBehaviour
    void Awake()
    {
        Initialize();
    }

    void OnEnable()
    {
        UpdateTexts();
        int missionGroupID = GameMain.Instance.config.playerPrefsKeyMissionsGroup;
        // If the saved group changed while the panel was hidden, the rows are rebuilt; otherwise
        // they are only laid out again, which also resynchronizes each row, and their texts are
        // refreshed.
        if (_currentGroupID != missionGroupID)
        {
            DestroyCurrentMissions();
            CreateCurrentMissions();
            Positioning();
        }
        else
        {
            Positioning();
            if (_helperTexts)
            {
                _helperTexts.UpdateAllTexts();
            }
        }
        UpdateMissionsCompleteText();

        if (missionsCost)
        {
            missionsCost.text = Localization.GetTextWithValues("ui.missionsCost", new object[] { 200 });
        }

        if(areMissionsUnlockable)
        {
            CheckContinousMissions();
        }

        // Subscribed here and removed in OnDisable, so handlers do not pile up across enable
        // cycles and a disabled panel ignores row clicks.
        EventManager.OnClickMissionAction += MissionClicked;
    }

    void OnDisable()
    {
        EventManager.OnClickMissionAction -= MissionClicked;
    }

    #endregion

    #region Public
    public void Initialize()
    {
        // Runs only once: missing saved data is seeded with every mission at 0, group 1 and level
        // 1, and then the rows are built.
        if (!_isInitialized)
        {
            _isInitialized = true;

            if (GameMain.Instance.config.playerPrefsKeyMissionsValues == string.Empty || string.IsNullOrEmpty(GameMain.Instance.config.playerPrefsKeyMissionsValues))
            {
                GameMain.Instance.config.playerPrefsKeyMissionsValues = GetDefaultMissionsValues();
            }

            if (GameMain.Instance.config.playerPrefsKeyMissionsGroup == 0)
            {
                GameMain.Instance.config.playerPrefsKeyMissionsGroup = 1;
            }
            if (GameMain.Instance.config.playerPrefsKeyMissionsLevel == 0)
            {
                GameMain.Instance.config.playerPrefsKeyMissionsLevel = 1;
            }
            CreateCurrentMissions();
            Positioning();
        }
    }

    public void Synchronize()
    {
        foreach (MissionController mh in _missions)
        {
            mh.Synchronize();
        }
    }

    #endregion

    #region Private

    private string GetDefaultMissionsValues()
    {
        string newMissionsValues = string.Empty;
        foreach (MissionData datasMission in Constants.missions)
        {
            // Lists every mission id with 0 progress; ids 1, 2 and 3 give "1:0#2:0#3:0" after the
            // trailing '#' is dropped.
            newMissionsValues += datasMission.missionID + ":0#";
        }
        return newMissionsValues.Remove(newMissionsValues.Length - 1);
    }
		
    private void Positioning()
    {
        if (_missions != null)
        {
            // Rows stack from the top with gaps of 0.06 of the container height above, between and
            // below them. With 3 rows each row spans (1 - 4*0.06)/3 ≈ 0.2533, so the anchors run
            // 0.94–0.6867, 0.6267–0.3733 and 0.3133–0.06.
            int index = _missions.Count - 1;
            float anchorYMin = 0.06f;
            float anchorYMax = (1f - (_missions.Count + 1) * anchorYMin) / _missions.Count;
            float computeAnchorYMin = 1f;
            RectTransform rect;

            foreach (MissionController mh in _missions)
            {
                rect = mh.GetComponent<RectTransform>();

                rect.anchoredPosition = new Vector3(-158f, 20 + (index--) * 50);
                // Zeroed offsets make the row fill exactly the anchor rectangle computed below.
                rect.offsetMax = new Vector2(0, 0);
                rect.offsetMin = new Vector2(0, 0);
                rect.localScale = Vector3.one;

                computeAnchorYMin -= anchorYMin;
                rect.anchorMax = new Vector2(0.95f, computeAnchorYMin);
                computeAnchorYMin -= anchorYMax;
                rect.anchorMin = new Vector2(0.05f, computeAnchorYMin);

                // Each row reloads its saved progress after layout.
                mh.Synchronize();
            }
        }
    }

    private void CreateCurrentMissions()
    {
        int i = 0;
        if (!_helperTexts)
        {
            _helperTexts = GetComponent<HelperTexts>();
        }
        // HelperTexts gets three slots, filled with each row's description in creation order;
        // UpdateAllTexts runs here only while this object is active.
        _helperTexts.texts = new Text[3];

        _missions = new List<MissionController>();
        _currentGroupID = GameMain.Instance.config.playerPrefsKeyMissionsGroup;
        foreach (MissionData datasMission in Constants.missions)
        {
            if (datasMission.groupID == _currentGroupID)
            {
                GameObject missionGO = Instantiate(prefab);
                missionGO.transform.SetParent(missionsContainer.transform);
                MissionController mh = missionGO.GetComponent<MissionController>();
                // IsUnlockable must be set before Mission, because the Mission setter uses it to
                // choose between showing the check and the cost.
                mh.IsUnlockable = areMissionsUnlockable;
                mh.Mission = datasMission;
                mh.Index = i;

                _missions.Add(mh);
                _helperTexts.texts[i] = mh.UITextDescription;
				i++;
			}
		}
			
        if (this.gameObject.activeSelf)
        {
            _helperTexts.UpdateAllTexts();
        }

        // If any end-screen button is unassigned, all three are looked up by object name; they are
        // then shown and their Button components enabled.
        if (_home == null || _play == null || _shop == null)
        {
            _home = GameObject.Find("end_btn_home");
            _play = GameObject.Find("end_btn_play");
            _shop = GameObject.Find("end_btn_shop");
        }
        _home.gameObject.SetActive(true);
        _play.gameObject.SetActive(true);
        _shop.gameObject.SetActive(true);
        _home.GetComponent<Button>().enabled = true;
        _play.GetComponent<Button>().enabled = true;
        _shop.GetComponent<Button>().enabled = true;
    }
		
    /// <summary>
    /// Nulls the list after destroying the rows, so Positioning skips layout and
    /// AreAllCurrentMissionsCompleted returns false until the rows are rebuilt.
    /// </summary>
    private void DestroyCurrentMissions()
    {
        if (_missions != null)
        {
            foreach (MissionController mh in _missions)
            {
                GameObject.Destroy(mh.gameObject);
            }
            _missions.Clear();
            _missions = null;
        }
    }

    /// <summary>
    /// Counts completed missions across all of Constants.missions, not only the current group; a
    /// mission missing from the saved string counts as 0 progress.
    /// </summary>
    private int GetNumMissionsCompleted()
    {
        int num = 0;
        string datasMission = GameMain.Instance.config.playerPrefsKeyMissionsValues;
        string[] missionsChunk = datasMission.Split('#');
        int value;
        foreach (MissionData datasMissionData in Constants.missions)
        {
            value = 0;
            foreach (string chunk in missionsChunk)
            {
                string[] missionChunk = chunk.Split(':');
                if (int.Parse(missionChunk[0]) == datasMissionData.missionID)
                {
                    value = int.Parse(missionChunk[1]);
                    break;
                }
            }

            if (value >= datasMissionData.missionValue)
            {
                num++;
            }
        }
        return num;
    }

    private void UpdateTexts()
    {
        if (title)
        {
            title.text = Localization.GetText("ui.missionsTitle").ToUpper();
        }
    }

    private void UpdateMissionsCompleteText()
    {
        if (missionsCompleted)
        {
            missionsCompleted.text = Localization.GetText("ui.missionsCompleted").ToUpper() + " " + GetNumMissionsCompleted() + "/" + Constants.missions.Length;
        }
    }

    #endregion

    #region Public

    /// <summary>
    /// Rebuilds the rows from the saved group and progress, for callers that changed them outside
    /// this panel.
    /// </summary>
    public void ExternalUpdateMissions()
    {
        DestroyCurrentMissions();
        CreateCurrentMissions();
        Positioning();
    }

    #endregion

    #region Missions In The Game

    public bool[] GetMissionsWinInTheGame()
    {
        // Three slots filled in row order; slots without a row stay false.
        bool[] missionsWin = new bool[3];
        int i = 0;
        foreach (MissionController mh in _missions)
        {
            missionsWin[i++] = mh.IsMissionWinInTheGame;
        }
        return missionsWin;
    }

    public void SetMissionsWinInTheGame(bool[] locked)
    {
        int i = 0;
        foreach (MissionController mh in _missions)
        {
            mh.IsMissionWinInTheGame = locked[i++];
        }
    }

    #endregion

    #region Increment missions

    public void AddValueForMission(int missionTypeID, int value)
    {
        foreach (MissionController mh in _missions)
        {
            // Every row of the given mission type receives the value, not just the first.
            if (mh.Mission.missionTypeID == missionTypeID)
            {
                mh.AddValueMission(value);
            }
        }
    }

    public void UpdateValueForMission(int missionTypeID, int value)
    {
        foreach (MissionController mh in _missions)
        {
            // Same matching as AddValueForMission, but sets an absolute value.
            if (mh.Mission.missionTypeID == missionTypeID)
            {
                mh.UpdateValueMission(value);
            }
        }
    }

    public bool AreAllCurrentMissionsCompleted()
    {
        // With no rows built, the group is never reported complete.
        if (_missions == null)
            return false;

        foreach (MissionController mh in _missions)
        {
            if (!mh.IsMissionCompleted()){
    			
                return false;
            }
            
        }
        return true;
    }

    #endregion

    #region Commands

    private IEnumerator DisplayMissionsCompleteBadge(float delay)
    {
        yield return StartCoroutine(Utils.WaitForRealTime(delay));

        if (buttonEarning)
        {
            buttonEarning.SetActive(true);
            buttonEarning.GetComponentsInChildren<Text>()[0].text = Localization.GetText("ui.missionRewardOpen").ToUpper();
            // Dims the rows and previews the next level, capped at 99, on both level displays,
            // then locks the main menu until AnimCloseCompleted unlocks it.
            canvasGroup.alpha = 0.3f;
            _missionsEarningCoins = 0;
            int newMissionsLevel = GameMain.Instance.config.playerPrefsKeyMissionsLevel + 1;
			
            if (newMissionsLevel > 99)
            {
                newMissionsLevel = 99;
            }

            earningCoin.SetActive(false);
            earningUpgrade.SetActive(false);
            earningCustomization.SetActive(false);

            Animator buttonEarningAnimator = buttonEarning.GetComponent<Animator>();
            buttonEarningAnimator.SetTrigger("EarningMissionsOpen");

            MissionsLevelController mlc = buttonEarning.GetComponentInChildren<MissionsLevelController>();
            if (mlc != null)
            {
                mlc.UpdateLevelWithValue(newMissionsLevel);
            }

            mlc = GetComponentInChildren<MissionsLevelController>();
            if (mlc != null)
            {
                mlc.UpdateLevelWithValue(newMissionsLevel);
            }

            GameObject.Find("canvas_ui_menu").GetComponent<MenuController>().IsLock = true;
        }
    }

    /// <summary>
    /// Matches by mission type id and returns the state of the first matching row; false if no row
    /// has that type.
    /// </summary>
    public bool IsMissionCompletedById(int id)
    {
        if (_missions == null)
            return false;

        foreach (MissionController mh in _missions)
        {
            MissionData datas = mh.Mission;
            if (datas.missionTypeID == id)
                return mh.IsMissionCompleted();
        }

        return false;
    }

    private int NextGroupMissions(bool anim)
    {
        buttonEarning.GetComponentsInChildren<Text>()[0].text = Localization.GetText("ui.missionRewardOpen").ToUpper();

        int oldGroupID = _currentGroupID;
        // Groups hold three missions each, so the last group id is the mission count divided by 3.
        // For example, 30 missions give groups 1 to 10, and moving past 10 returns to group 1 and
        // resets all saved progress to 0.
        int lastGroupID = Constants.missions.Length / 3;
        _currentGroupID = _currentGroupID + 1;

        if (_currentGroupID > lastGroupID)
        {
            _currentGroupID = 1;
            GameMain.Instance.config.playerPrefsKeyMissionsValues = GetDefaultMissionsValues();
        }

        GameMain.Instance.config.playerPrefsKeyMissionsGroup = _currentGroupID;
        // The level rises by one per finished group up to 99, and the analytics event is sent only
        // when the new level does not exceed 99.
        int newMissionsLevel = GameMain.Instance.config.playerPrefsKeyMissionsLevel;
        newMissionsLevel = newMissionsLevel + 1;
        if (newMissionsLevel > 99)
        {
            newMissionsLevel = 99;
        }
        else
        {
            HelperGameAnalytics.NewDesignEvent("missions:level:level" + newMissionsLevel, newMissionsLevel);
        }
        GameMain.Instance.config.playerPrefsKeyMissionsLevel = newMissionsLevel;

        if (shopCustomizationController != null)
        {
            shopCustomizationController.CheckUnlockCustoByLevel();
        }

        // The reward sequence runs only when the group id actually changed.
        if (_currentGroupID != oldGroupID)
        {
            bool win = false;
            // Reward priority is a customization unlocked at the new level, then an upgrade
            // unlocked at that level, then coins. Icons are set only for the levels listed; at
            // other matching levels the image keeps its current sprite.
            foreach (CustomizationData datas in Constants.customizations)
            {
                if (datas.unlockData.type == UnlockCustoType.level && datas.unlockData.value == newMissionsLevel)
                {
                    earningCoin.SetActive(false);
                    earningUpgrade.SetActive(false);
                    earningCustomization.SetActive(true);
                    Sprite icon = null;
                    if (newMissionsLevel == 2)
                    {
                        HelperAtlas.instance.AllSprites.TryGetValue("octopus-ico", out icon);
                        earningCustomization.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                    }
                    if (newMissionsLevel == 10)
                    {
                        HelperAtlas.instance.AllSprites.TryGetValue("gaz-ico", out icon);
                        earningCustomization.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                    }
                    if (newMissionsLevel == 20)
                    {
                        HelperAtlas.instance.AllSprites.TryGetValue("imperatus-ico", out icon);
                        earningCustomization.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                    }
                    if (newMissionsLevel == 30)
                    {
                        HelperAtlas.instance.AllSprites.TryGetValue("bonnet-ico", out icon);
                        earningCustomization.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                    }
                    if (newMissionsLevel == 40)
                    {
                        HelperAtlas.instance.AllSprites.TryGetValue("bling-ico", out icon);
                        earningCustomization.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                    }
                    buttonEarning.GetComponentsInChildren<Text>()[0].text = Localization.GetText("ui.missionRewardCustomization").ToUpper();
                    EventManager.MenuNotif("ppKeyMenuShopNotif", true);
                    win = true;
                    break;
                }
            }

            if (!win)
            {
                foreach (UpgradeData dataUpgrade in Constants.upgrades)
                {
                    if (dataUpgrade.unlockLevel == newMissionsLevel)
                    {
                        earningCoin.SetActive(false);
                        earningUpgrade.SetActive(true);
                        earningCustomization.SetActive(false);
                        Sprite icon = null;
                        if (newMissionsLevel == 5)
                        {
                            HelperAtlas.instance.AllSprites.TryGetValue("upgrade-icon-2", out icon);
                            earningUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                        }
                        if (newMissionsLevel == 15)
                        {
                            HelperAtlas.instance.AllSprites.TryGetValue("upgrade-icon-6", out icon);
                            earningUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                        }
                        if (newMissionsLevel == 25)
                        {
                            HelperAtlas.instance.AllSprites.TryGetValue("upgrade-icon-3", out icon);
                            earningUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                        }
                        if (newMissionsLevel == 35)
                        {
                            HelperAtlas.instance.AllSprites.TryGetValue("upgrade-icon-4", out icon);
                            earningUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = icon;
                        }
                        buttonEarning.GetComponentsInChildren<Text>()[0].text = Localization.GetText("ui.missionRewardUpgrade").ToUpper();
                        EventManager.MenuNotif("ppKeyMenuUpgradesNotif", true);
                        win = true;
                        break;
                    }
                }
            }

            if (!win)
            {
                earningCoin.SetActive(true);
                earningUpgrade.SetActive(false);
                earningCustomization.SetActive(false);
                // The coin reward is read from missionsGroupReward at the new group id, which was
                // saved to config above.
                buttonEarning.GetComponentsInChildren<Text>()[0].text = "+" + Constants.missionsGroupReward[GameMain.Instance.config.playerPrefsKeyMissionsGroup];
                buttonEarning.GetComponentsInChildren<Text>()[1].text = Localization.GetText("ui.missionRewardCoin").ToUpper();
                _missionsEarningCoins = Constants.missionsGroupReward[GameMain.Instance.config.playerPrefsKeyMissionsGroup];
                win = true;
            }
            Animator buttonEarningAnimator = buttonEarning.GetComponent<Animator>();
            buttonEarningAnimator.SetTrigger("EarningMissionsCollect");

            // After 2.2 s, EndAnimCollect hides the badge and continues with coins or closing.
            StartCoroutine(EndAnimCollect(2.2f, anim));
        }

        return _currentGroupID;
    }

    IEnumerator EndAnimCollect(float delay, bool anim)
    {
        // Waits in scaled game time through WaitForSeconds, unlike the row waits, which go through
        // Utils.WaitForRealTime.
        yield return new WaitForSeconds(delay);
        buttonEarning.GetComponentsInChildren<Text>()[1].text = Localization.GetText("ui.missionRewardOpen").ToUpper();
        buttonEarning.SetActive(false);
        canvasGroup.alpha = 1f;

        // Coin rewards play the coin animation first; otherwise the rows close after 0.5 s, or
        // after 0.01 s without animation.
        if (_missionsEarningCoins != 0)
        {
            AnimMissionsEarningCoins(anim);
        }
        else
        {
			if(anim){
            	StartCoroutine(AnimCloseMissions(0.5f,anim));
			}else{
				StartCoroutine(AnimCloseMissions(0.01f,anim));
			}
        }

        _lockCollect = false;
    }

    public void CheckContinousMissions()
    {
        foreach (MissionController mh in _missions)
        {
            // Unfinished non-continuous missions restart from 0; completed ones keep their value.
            if (!mh.Mission.isContinuous)
            {
                if (mh.CurrentValue < mh.Mission.missionValue)
                {
                    mh.ResetMission();
                }
            }
        }
    }

    public void ValidGroupMissions(bool anim=true)
    {
        
        // Advances only when every row is complete and no collect step is already running.
        if (AreAllCurrentMissionsCompleted()  && !_lockCollect)
        {
            _lockCollect = true;
            NextGroupMissions(anim);
        }
    }

    void MissionClicked(MissionData datas)
    {
        if (areMissionsUnlockable)
        {
            // Checks the 200-coin price locally before handing the purchase to
            // GameMain.CheckBuyItem. The callback completes the clicked row if it is still
            // unfinished and refreshes the completed count, and once all rows are done it
            // schedules the badge after 0.75 s.
            if (GameMain.Instance.config.playerPrefsKeyCoins >= 200)
            {
                GameMain.CheckBuyItem(200, Currency.Coin, delegate()
                {
                    foreach (MissionController mh in _missions)
                    {
                        if (mh.Mission.missionID == datas.missionID)
                        {
                            if (mh.Mission.missionValue > mh.CurrentValue)
                            {
                                mh.CompleteMission();
                                UpdateMissionsCompleteText();
                            }
                        }
                    }

                    if (!_lock && AreAllCurrentMissionsCompleted())
                    {
                        StartCoroutine(DisplayMissionsCompleteBadge(0.75f));
                        _lock = true;
                    }
                }, null, 0
                );
            }
            else
            {
                // Shows a prompt when the player has fewer than 200 coins.
                ProupPromptManager.Instance.Show("金币不足！",null,null);

            }
        }
    }

    public void AnimOpenCompleted(bool anim)
    {
        if (_missions != null)
        {
            int i = 0;
            for (; i < _missions.Count; i++)
            {
                // Rows open staggered by 0.1 s each (0, 0.1 and 0.2 s for three rows), or all
                // after 0.01 s without animation.
                StartCoroutine(_missions[i].AnimOpen(anim ? i * 0.1f : 0.01f, anim));
            }

            if (AreAllCurrentMissionsCompleted())
            {
                // If any row was won during this game, the badge waits 2 s instead of 0.75 s after
                // the staggered openings; with three rows that gives 2.3 s or 1.05 s.
                float createDelay = System.Array.IndexOf(GetMissionsWinInTheGame(), true) >= 0 ? 2f : 0.75f;
                StartCoroutine(DisplayMissionsCompleteBadge(anim ? (i * 0.1f) + createDelay : 0.01f));
            }
        }
    }

    public void AnimCompleted()
    {
        if (_missions != null)
        {
            for (int i = 0; i < _missions.Count; i++)
            {
                // Triggers each row's end animation almost immediately.
                StartCoroutine(_missions[i].EndOpen(0.0001f));
            }
        }
    }

    private void AnimMissionsEarningCoins(bool anim)
    {
        animMissionsEarning.SetActive(true);
        animMissionsEarning.GetComponent<Animator>().SetTrigger("WinCoin");

        SoundManager.Instance.PlaySound(soundMissionCompleted);
		

        if (anim)
        {
            StartCoroutine(AnimCloseMissions(3.5f,anim));
        }
        else
        {
            StartCoroutine(AnimCloseMissions(0.01f,anim));
        }
    }

    IEnumerator AnimCloseMissions(float delay,bool anim)
    {
        yield return new WaitForSeconds(delay);

        animMissionsEarning.SetActive(false);
        // Grants the stored coin reward, which is zero after a customization or upgrade reward,
        // then closes the rows staggered by 0.1 s.
        EventManager.UpdateCoin(_missionsEarningCoins, true, UpdateCoinType.mission);
        int i = 0;
        while (i < _missions.Count)
        {
            StartCoroutine(_missions[i].AnimClose(anim ? i * 0.1f : 0.01f, anim));
            i++;
        }

        // The rebuild waits 0.3 s past the close stagger; for three rows that is 0.6 s.
        StartCoroutine(AnimCloseCompleted(anim?i * 0.1f + 0.3f:0.01f,anim));
    }

    IEnumerator AnimCloseCompleted(float delay,bool anim)
    {
        yield return new WaitForSeconds(delay);

        // Releases both the badge lock and the menu lock, then rebuilds the rows for the new group
        // and opens them again.
        _lock = false;
        GameObject.Find("canvas_ui_menu").GetComponent<MenuController>().IsLock = false;
        DestroyCurrentMissions();
        CreateCurrentMissions();
        Positioning();
        AnimOpenCompleted(anim);
    }

    /// <summary>
    /// Returns the target of the first row with this mission type id, or null when none matches.
    /// </summary>
    public int? GetMissionValueByID(int id)
    {
        foreach (MissionController mh in _missions)
        {
            MissionData datas = mh.Mission;
            if (datas.missionTypeID == id)
                return datas.missionValue;
        }

        return null;
    }

    #endregion
}
