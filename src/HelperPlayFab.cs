/*
 * Wraps PlayFab client calls in a component that registers itself as the static instance on Awake.
 * Initialize sets the title id and logs in with the device identifier; the currency and inventory
 * calls act only after that login succeeds. GetCatalogCustomization fills playfabItems, which the
 * purchase and restore paths search by item id to grant coins, skins and premium flags.
 * GetCatalogConfig and LoadDefaultConfig both rebuild GameController.config from JSON, the former
 * also raising the loader flag that HelperConfig waits on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class HelperPlayFab : MonoBehaviour {

	public string titleID;
	public StarterPackManager starterPackInstance = null;

	private string _clientPlayFabID;	

	/// <summary>
	/// Set true only in the login success callback.
	/// </summary>
	private bool _isLogin = false;

	public bool IsLogin {
		get {
			return _isLogin;
		}
	}

	public static HelperPlayFab instance;

	/// <summary>
	/// Catalog items keyed by ItemId; a later catalog load overwrites entries with the same id
	/// instead of adding duplicates.
	/// </summary>
	public Dictionary<string,CatalogItem> playfabItems;

	private void Awake()
	{
		instance = this;
		playfabItems = new Dictionary<string, CatalogItem>();
		Debug.LogError(name);
	}

	public void Initialize() {
		PlayFabSettings.TitleId = titleID;
		Login(titleID);
	}

	/// <summary>
	/// CreateAccount lets the first login on a device create the account, with the device
	/// identifier as its custom id.
	/// </summary>
	private void Login(string titleId) {
		var request = new LoginWithCustomIDRequest { 
			TitleId = titleId,
			CreateAccount = true,
			CustomId = SystemInfo.deviceUniqueIdentifier
		};
		PlayFabClientAPI.LoginWithCustomID(request, result => { _clientPlayFabID = result.PlayFabId; _isLogin = true; }, OnPlayFabError);
	}

	private void OnPlayFabError(PlayFabError error) {
		DebugHelper.LogError(error.GenerateErrorReport());
	}

	/// <summary>
	/// Grants what a bought item gives by finding its id in playfabItems; an id not in the
	/// dictionary grants nothing. An id containing starterpack1 also turns on skin visibility and
	/// premium and unlocks every customization whose unlock type is pack.
	/// </summary>
	public void StartPlayFabPurchaseAction(string itemId, string storeName = "TanooStore") 
	{
		foreach (KeyValuePair<string, CatalogItem> item in playfabItems)
		{
			if (itemId == item.Key)
			{
				//check if itemId is a starter pack to active skin
				if(itemId.Contains("starterpack1"))
				{
					ActiveSkinVisibility();
					UnactiveAdvertising();

					EventManager.UpdateCoin ((int)item.Value.Bundle.BundledVirtualCurrencies["CO"], false,UpdateCoinType.shop);

					foreach (CustomizationData c in Constants.customizations) {
						if(c.unlockData.type == UnlockCustoType.pack)
						{
							UnlockSkin(c.playfabID);
						}
					}

					//if customization have been already loaded the grid is not refreshed because is not destroyed
					//we force the refresh here
					GameObject customization = GameObject.Find("shop_panel_customization");
					if (customization != null && customization.activeInHierarchy)
					{
						ShopCustomizationController customizationController = customization.GetComponent<ShopCustomizationController>();
						customizationController.Refresh();
					}
				}

				else
				{
					//Can't purchase doubler anymore
					if(itemId == "com.privavel.tanoo.coinsdoublerfull")
					{
						continue;
					}

					DebugHelper.Log(">>" + (int)item.Value.Bundle.BundledVirtualCurrencies["CO"]+"<<");

					EventManager.UpdateCoin ((int)item.Value.Bundle.BundledVirtualCurrencies["CO"], false, UpdateCoinType.shop);
				}
			}
		}
	}

	/// <summary>
	/// Only the receipt and signature are sent; once Google Play validation succeeds the item is
	/// granted through StartPlayFabPurchaseAction.
	/// </summary>
	public void ValidatePurchase(string receipt, string signature, string currencyCode, int price, string itemId, string itemType, string storeName = "TanooStore") 
	{
		var request = new ValidateGooglePlayPurchaseRequest { 
			ReceiptJson = receipt, 
			Signature = signature
		};
		PlayFabClientAPI.ValidateGooglePlayPurchase(request, result => StartPlayFabPurchaseAction(itemId, storeName), OnPlayFabError);
	}

	/// <summary>
	/// Two-step store purchase: StartPurchase opens an order for one unit from the Customizations
	/// catalog, and its success callback hands the order id to ConfirmPlayFabPurchase, which grants
	/// each confirmed item.
	/// </summary>
	public void StartPlayFabPurchase(string itemId, string storeName = "TanooStore") 
	{
		DebugHelper.Log ("Start playfab purchase " + itemId);

		ItemPurchaseRequest itemPurchaseRequest = new ItemPurchaseRequest();
		itemPurchaseRequest.ItemId = itemId;
		itemPurchaseRequest.Quantity = 1;

		var items = new List<ItemPurchaseRequest> {itemPurchaseRequest};
		var request = new StartPurchaseRequest { StoreId = storeName, Items = items, CatalogVersion = "Customizations"};
		PlayFabClientAPI.StartPurchase(request, result => ConfirmPlayFabPurchase(result.OrderId), OnPlayFabError);
	}	

	public void ConfirmPlayFabPurchase(string orderId) {
		ConfirmPurchaseRequest request = new ConfirmPurchaseRequest();
		request.OrderId = orderId;
		PlayFabClientAPI.ConfirmPurchase(request, result => result.Items.ForEach(item => StartPlayFabPurchaseAction(item.ItemId)), OnPlayFabError);
	}

	/// <summary>
	/// Maps the PlayFab id to a local skin id and adds it once; a null unlocked list leaves nothing
	/// unlocked.
	/// </summary>
	private void UnlockSkin(string skinPlayfabId) {
		int idCustom = ShopCustomizationController.GetSkinIdByPlayFabId(skinPlayfabId);

		if(Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked != null)
		{
			if (!Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Contains(idCustom))
				Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked.Add(idCustom);
		}
	}

	private void UnactiveAdvertising() {
		Singleton<GameMain>.Instance.config.playerPrefsKeyIsPremium = 1;
	}

	private void ActiveSkinVisibility(){
		Singleton<GameMain>.Instance.config.playerPrefsKeySkinVisibility = 1;
	}

	public void SetUserData()
	{
		// Per-mode keys append the current game mode id, so mode 2 gives ppKeyBestScore2 and each
		// mode's stats sit under their own key; coins come from the game config, everything else
		// from player prefs.
		UpdateUserDataRequest request = new UpdateUserDataRequest() {
			Data = new Dictionary<string, string>() {
				{"ppKeyBestScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), HelperPlayerPrefs.GetInt("ppKeyBestScore" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")).ToString()},
				{"ppKeyGamesPlayed" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), HelperPlayerPrefs.GetInt("ppKeyGamesPlayed" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")).ToString()},
				{"ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"), HelperPlayerPrefs.GetInt("ppKeyBestRound" + HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId")).ToString()},
				{"ppKeyUpgradesValues", HelperPlayerPrefs.GetString("ppKeyUpgradesValues")},
				{"ppKeyCustomizationsUnlocked", HelperPlayerPrefs.GetString("ppKeyCustomizationsUnlocked")},
				{"ppKeyMissionsGroup", HelperPlayerPrefs.GetInt("ppKeyMissionsGroup").ToString()},
				{"ppKeyMissionsValues", HelperPlayerPrefs.GetString("ppKeyMissionsValues")},
				{"ppKeyCoins", Singleton<GameMain>.Instance.config.playerPrefsKeyCoins.ToString()}
			}
		};
		PlayFabClientAPI.UpdateUserData(request, null, OnPlayFabError);
	}

	private void GetUserData()
	{
		var request = new GetUserDataRequest()
		{
			PlayFabId =_clientPlayFabID,
			Keys = null
		};
		PlayFabClientAPI.GetUserData(request, null, OnPlayFabError);
	}

	void CheckPlayfabVirtualCurrency(string code, bool isNewAccount = false) {
		var requestCurrencyTotal = new GetUserCombinedInfoRequest()
		{
			GetReadOnlyData = false,
			GetAccountInfo = false,
			GetInventory = false,
			GetUserData = false
		};
		PlayFabClientAPI.GetUserCombinedInfo(requestCurrencyTotal, null, OnPlayFabError);
	}


	public void GetShop() {
		DebugHelper.Log(">>>> Playfab get shop " + StoreItemsManager.instance.items.Count);

		var getStoreFromPlayfabRequest = new GetStoreItemsRequest {
			CatalogVersion  = "Customizations",
			StoreId  = "TanooStore"
		};
		// The store list replaces StoreItemsManager.instance.items only when the call returns, so
		// the count logged above is the one from before this request.
		PlayFabClientAPI.GetStoreItems(getStoreFromPlayfabRequest, result => StoreItemsManager.instance.items = result.Store, OnPlayFabError);
	}

	public void GetCatalogCustomization() {
		var getCatalogCustoFromPlayfabRequest = new GetCatalogItemsRequest {
			CatalogVersion  = "Customizations"
		};
		PlayFabClientAPI.GetCatalogItems(getCatalogCustoFromPlayfabRequest, result => result.Catalog.ForEach(item => playfabItems[item.ItemId] = item), OnPlayFabError);
	}

	public void GetCatalogConfig() {
		var getCatalogFromPlayfabRequest = new GetCatalogItemsRequest {
			CatalogVersion  = "Config"
		};
		PlayFabClientAPI.GetCatalogItems(getCatalogFromPlayfabRequest, result => {
			// Takes the config catalog item whose id equals the currently chosen
			// Constants.configId and copies each key of its JSON CustomData into a fresh
			// dictionary as string values.
			CatalogItem item = result.Catalog.Find(i => i.ItemId == Constants.configId);
			GameController.config = new Dictionary<string, string>();
			foreach (var _node in SimpleJSON.JSON.Parse(item.CustomData).AsObject) {
				GameController.config.Add(_node.Key, _node.Value.Value);
			}
			// Raised only after the dictionary is filled; HelperConfig.EndLoadConfig polls this
			// flag before updating its label.
			GameLoader.instance.isConfigPlayFabLoaded = true;
		}, OnPlayFabError);
	}

	/// <summary>
	/// Regrants an owned pack: StopPub and SkinVisibility entries set premium and skin visibility,
	/// every bundled entry is also passed to UnlockSkin, and the bundle's CO coins are added.
	/// </summary>
	public void RestorePack(string productId) {
		CatalogItem p = new CatalogItem();

		foreach (KeyValuePair<string, CatalogItem> item in playfabItems)
		{
			if (productId == item.Key)
			{
				p = item.Value;

				foreach (string skinIdCusto in p.Bundle.BundledItems) {
					if(skinIdCusto == "StopPub")
					{
						UnactiveAdvertising();
					}

					if(skinIdCusto == "SkinVisibility")
					{
						ActiveSkinVisibility();
					}

					UnlockSkin(skinIdCusto);
				}

				EventManager.UpdateCoin((int)p.Bundle.BundledVirtualCurrencies["CO"], false,UpdateCoinType.shop);
			}
		}
	}


	/// <summary>
	/// Sends the grant only when logged in; calls made before login succeeds are dropped, not
	/// queued.
	/// </summary>
	public void AddVirtualCurrency(int amount, string virtualCurrency = "CO")
	{	
		if(_isLogin)
		{
			AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest
			{
				VirtualCurrency = virtualCurrency,
				Amount = amount
			};
			PlayFabClientAPI.AddUserVirtualCurrency(request, null, OnPlayFabError);
		}
	}

	public void SubtractVirtualCurrency(int amount, string virtualCurrency = "CO")
	{	
		if(_isLogin)
		{
			SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest
			{
				VirtualCurrency = virtualCurrency,
				Amount = amount
			};
			PlayFabClientAPI.SubtractUserVirtualCurrency(request, null, OnPlayFabError);
		}
	}

	/// <summary>
	/// Buys the item with CO virtual currency at the given price from the Customizations catalog,
	/// again only once logged in.
	/// </summary>
	public void AddInventoryItem(string itemId, int cost)
	{
		if(_isLogin)
		{
			PurchaseItemRequest request = new PurchaseItemRequest
			{
				ItemId = itemId,
				VirtualCurrency = "CO",
				Price = cost, 
				CatalogVersion = "Customizations"
			};
			PlayFabClientAPI.PurchaseItem(request, null, OnPlayFabError);
		}
	}

	/// <summary>
	/// Fills GameController.config from the bundled DefaultConfig text resource, the same
	/// key-to-string copy GetCatalogConfig does from the catalog.
	/// </summary>
	public void LoadDefaultConfig() {
		GameController.config = new Dictionary<string, string>();

		TextAsset taDefaultConfig = (TextAsset)Resources.Load("configs/DefaultConfig", typeof(TextAsset));
		var node = SimpleJSON.JSON.Parse(taDefaultConfig.text);

		foreach (var _node in node.AsObject) {
			GameController.config.Add(_node.Key, _node.Value.Value);
		}
	}
}
