/*
 * Drives one entry of a free-coins list and what happens when it is tapped. InitWithDatas stores a
 * FreeCoinsData record, then sets the icon from the sprite atlas, the coin label and the localized
 * action title. ItemClicked first checks for an internet connection. It then picks an action by
 * the record's id: opening a page, sharing or logging an event. The reward properties read and
 * write fields on the shared GameMain config, and ItemClicked fills each one once with the
 * record's coins. OnApplicationPause and OpenFacebookPage share _leftApp to decide whether the app
 * link opened.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
 
public class FreeCoinsItemController : MonoBehaviour {

	public Image icon;
	public Text coinsValue;
	public Text actionValue;

	//private value
	private bool _leftApp;

	//private references
	private FreeCoinsData _datas = null;

	/// <summary>
	/// Each reward property maps straight onto a config field; zero means that action's reward has
	/// not been recorded yet.
	/// </summary>
	public int facebookReward {
		get {
			return Singleton<GameMain>.Instance.config.playerPrefsKeyFacebookReward;
		}
		set {
			Singleton<GameMain>.Instance.config.playerPrefsKeyFacebookReward = value;
		}
	}

	public int twiterReward {
		get {
			return Singleton<GameMain>.Instance.config.playerPrefsKeyTwitterReward;
		}
		set {
			Singleton<GameMain>.Instance.config.playerPrefsKeyTwitterReward = value;
		}
	}

	public int youtubeReward {
		get {
			return Singleton<GameMain>.Instance.config.playerPrefsKeyYouTubeReward;
		}
		set {
			Singleton<GameMain>.Instance.config.playerPrefsKeyYouTubeReward = value;
		}
	}

	public int shareReward {
		get {
			return Singleton<GameMain>.Instance.config.playerPrefsKeyShareReward;
		}
		set {
			Singleton<GameMain>.Instance.config.playerPrefsKeyShareReward = value;
		}
	}

	public int linkStore {
		get {
			return Singleton<GameMain>.Instance.config.playerPrefsKeyLinkStoreReward;
		}
		set {
			Singleton<GameMain>.Instance.config.playerPrefsKeyLinkStoreReward = value;
		}
	}

	public int websiteReward {
		get {
			return Singleton<GameMain>.Instance.config.playerPrefsKeyWebsiteReward;
		}
		set {
			Singleton<GameMain>.Instance.config.playerPrefsKeyWebsiteReward = value;
		}
	}


	void Start () 
	{
	}

	/// <summary>
	/// Records that the app was paused, which OpenFacebookPage reads after its wait.
	/// </summary>
	void OnApplicationPause() {
		_leftApp = true;
	}

	/// <summary>
	/// Refreshes the localized title each time the item becomes active, so _datas is expected to be
	/// set already.
	/// </summary>
	void OnEnable () {
		AddListeners();
		UpdateTexts();
	}

	void OnDisable () {
		RemoveListeners();
	}

	public void InitWithDatas(FreeCoinsData datas) {
		_datas = datas;

		Sprite sprite = null;
		// TryGetValue leaves sprite null when the atlas has no matching entry, which clears the
		// icon; e.g. name "share" looks up "shop-itemFreeCoins-icon-share".
		HelperAtlas.instance.AllSprites.TryGetValue("shop-itemFreeCoins-icon-" + datas.name, out sprite);
		this.icon.sprite = sprite;
		// A coins value of 0 or less shows "+++" instead of a number; coins 50 shows "+50".
		this.coinsValue.text = "+" + (_datas.coins > 0 ? _datas.coins.ToString() : "++");

		UpdateTexts();
		AddListeners();

		// supersonic item
		if(_datas.id == 6)
		{
			// start animation
			this.GetComponent<Animator>().enabled = true;
		}
	}

	private void UpdateTexts() {
		// The key is built from the record's name, e.g. "share" gives "ui.shareButtonTitle", and
		// the text is shown upper-cased.
		this.actionValue.text = Localization.GetText("ui." + _datas.name + "ButtonTitle").ToUpper();
	}
		
	private void AddListeners() {
		if(_datas.id == 6)
		{
		}
	}

	private void RemoveListeners() {
		if(_datas.id == 6)
		{
		}
	}

	public void ItemClicked() {

		//Check if internet connection is available
		if(GameLoader.instance.CheckInternetConnection()) {
			switch(_datas.id)
			{
			case 1:
				StartCoroutine(OpenFacebookPage());

				// The reward write and analytics event only happen while the config value is still
				// zero, so later clicks only open the page.
				if(facebookReward == 0)
				{
					facebookReward = _datas.coins;
					HelperGameAnalytics.NewDesignEvent("offerwall:facebookClicked");
				}

				break;

			case 2:
				Application.OpenURL("https://twitter.com/example_games");

				if(twiterReward == 0)
				{
					twiterReward = _datas.coins;
					HelperGameAnalytics.NewDesignEvent("offerwall:twitterClicked");
				}

				break;

			case 3:
				Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");

				if(youtubeReward == 0)
				{
					youtubeReward = _datas.coins;
					HelperGameAnalytics.NewDesignEvent("offerwall:youtubeClicked");
				}

				break;

			case 4:
				// The screenshot is attached before the share is started.
				HelperSharing.AttachScreenShot(false);
				HelperSharing.ShareClicked(false, false);

				if(shareReward == 0)
				{
					shareReward = _datas.coins;
					HelperGameAnalytics.NewDesignEvent("offerwall:shareClicked");
				}

				break;

			case 5:
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.jumpgame&hl=fr");

				if(linkStore == 0)
				{
					linkStore = _datas.coins;
					HelperGameAnalytics.NewDesignEvent("offerwall:rateClicked");
				}

				break;

			// This id records no reward and only sends an event.
			case 6:
				HelperGameAnalytics.NewDesignEvent("offerwall:supersonicClicked");

				break;

			default:
				// Unknown ids only log an error and record nothing.
				Debug.LogError("ERROR FREE COINS ID : " + _datas.id);

				break;
			}
		} else {
			// When offline, the parent shop controller shows its popup and no reward is recorded.
			GetComponentInParent<ShopFreeCoinsController>().DisplayNoInternetPopup();
		}

	}

	/// <summary>
	/// Tries the app link first, then waits one second to see whether the app lost focus.
	/// </summary>
	private IEnumerator OpenFacebookPage() {
		_leftApp = false;
		Application.OpenURL("fb://page/000000000000000");

		yield return new WaitForSeconds(1f);

		//Open link in browser only if application has the focus back (ie. only if application has the launch failed)
		if(_leftApp) {
			// The flag is reset so a later pause is not mistaken for this attempt.
			_leftApp = false;
		} else {
			Application.OpenURL("https://www.facebook.com/example_games");
		}
	}
}
