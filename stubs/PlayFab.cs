// Stand-in for the PlayFab client SDK (the game's server): a plain in-memory server answering at the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	public class PlayFabError
	{
		public string ErrorMessage;

		public string GenerateErrorReport()
		{
			return "PlayFab error: " + ErrorMessage;
		}
	}

	public static class PlayFabClientAPI
	{
		/// <summary>
		/// Not part of the PlayFab SDK. ValidateGooglePlayPurchase also fails while this is false.
		/// </summary>
		public static bool TestPaysPurchases;

		private static readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
		private static readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
		private static Player _current;
		private static CatalogFile _catalogFile;

		private class Player
		{
			public string PlayFabId;
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int> { { "CO", 0 } };
			public List<ItemInstance> Inventory = new List<ItemInstance>();
		}

		private class Order
		{
			public Player Player;
			public string CatalogVersion;
			public List<ItemPurchaseRequest> Items;
		}

		private class CatalogFile
		{
			public Dictionary<string, List<CatalogItem>> Catalogs;
			public Dictionary<string, List<StoreItem>> Stores;
		}

		private class ServerError : Exception
		{
			public ServerError(string message) : base(message)
			{
			}
		}

		/// <summary>
		/// Not in the SDK. Clears players, orders and the login but keeps the cached catalog.
		/// </summary>
		public static void Reset()
		{
			_players.Clear();
			_orders.Clear();
			_current = null;
			TestPaysPurchases = false;
		}

		/// <summary>
		/// Neither TitleId is read, unlike the SDK, which needs one to reach a title. Each custom
		/// ID maps to an in-memory player.
		/// </summary>
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				if (string.IsNullOrEmpty(request.CustomId))
				{
					throw new ServerError("InvalidParams");
				}
				Player player;
				bool created = false;
				if (!_players.TryGetValue(request.CustomId, out player))
				{
					if (request.CreateAccount != true)
					{
						throw new ServerError("AccountNotFound");
					}
					player = new Player { PlayFabId = NewId() };
					_players[request.CustomId] = player;
					created = true;
				}
				_current = player;
				return new LoginResult { PlayFabId = player.PlayFabId, NewlyCreated = created };
			}, resultCallback, errorCallback);
		}

		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => new GetCatalogItemsResult { Catalog = new List<CatalogItem>(Catalog(request.CatalogVersion)) }, resultCallback, errorCallback);
		}

		/// <summary>
		/// CatalogVersion is ignored and stores come from the local catalog file, unlike the SDK,
		/// whose server uses the version given.
		/// </summary>
		public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				List<StoreItem> store;
				if (request.StoreId == null || !Catalogs().Stores.TryGetValue(request.StoreId, out store))
				{
					throw new ServerError("StoreNotFound");
				}
				return new GetStoreItemsResult { Store = new List<StoreItem>(store) };
			}, resultCallback, errorCallback);
		}

		/// <summary>
		/// Any order is recorded: unlike the server, this stub checks neither StoreId nor the
		/// items.
		/// </summary>
		public static void StartPurchase(StartPurchaseRequest request, Action<StartPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				Player player = CurrentPlayer();
				string orderId = NewId();
				_orders[orderId] = new Order { Player = player, CatalogVersion = request.CatalogVersion, Items = new List<ItemPurchaseRequest>(request.Items ?? new List<ItemPurchaseRequest>()) };
				return new StartPurchaseResult { OrderId = orderId };
			}, resultCallback, errorCallback);
		}

		// Real money is never paid here: an order is confirmed only when a test pays it.
		public static void ConfirmPurchase(ConfirmPurchaseRequest request, Action<ConfirmPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				CurrentPlayer();
				Order order;
				if (request.OrderId == null || !_orders.TryGetValue(request.OrderId, out order))
				{
					throw new ServerError("OrderNotFound");
				}
				if (!TestPaysPurchases)
				{
					throw new ServerError("PurchaseNotPaid: order not paid");
				}
				_orders.Remove(request.OrderId);
				List<CatalogItem> catalog = Catalog(order.CatalogVersion);
				List<ItemInstance> items = new List<ItemInstance>();
				foreach (ItemPurchaseRequest purchase in order.Items)
				{
					CatalogItem catalogItem = catalog.Find(item => item.ItemId == purchase.ItemId);
					for (uint i = 0; i < purchase.Quantity; i++)
					{
						items.Add(new ItemInstance { ItemId = purchase.ItemId, ItemInstanceId = NewId() });
						uint coins;
						if (catalogItem != null && catalogItem.Bundle != null && catalogItem.Bundle.BundledVirtualCurrencies != null && catalogItem.Bundle.BundledVirtualCurrencies.TryGetValue("CO", out coins))
						{
							order.Player.VirtualCurrency["CO"] = Balance(order.Player, "CO") + (int)coins;
						}
					}
				}
				order.Player.Inventory.AddRange(items);
				return new ConfirmPurchaseResult { OrderId = request.OrderId, Items = items };
			}, resultCallback, errorCallback);
		}

		/// <summary>
		/// Receipt and signature are ignored. Unlike the SDK, which has Google check them, only
		/// TestPaysPurchases decides the result.
		/// </summary>
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				if (!TestPaysPurchases)
				{
					throw new ServerError("ReceiptValidationFailed");
				}
				return new ValidateGooglePlayPurchaseResult();
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				Player player = CurrentPlayer();
				if (request.Data != null)
				{
					foreach (KeyValuePair<string, string> entry in request.Data)
					{
						player.Data[entry.Key] = entry.Value;
					}
				}
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				Player player = null;
				if (string.IsNullOrEmpty(request.PlayFabId))
				{
					player = CurrentPlayer();
				}
				else
				{
					foreach (Player known in _players.Values)
					{
						if (known.PlayFabId == request.PlayFabId)
						{
							player = known;
						}
					}
					if (player == null)
					{
						throw new ServerError("AccountNotFound");
					}
				}
				Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
				foreach (KeyValuePair<string, string> entry in player.Data)
				{
					if (request.Keys == null || request.Keys.Contains(entry.Key))
					{
						data[entry.Key] = new UserDataRecord { Value = entry.Value };
					}
				}
				return new GetUserDataResult { Data = data };
			}, resultCallback, errorCallback);
		}

		/// <summary>
		/// The Get flags are ignored: the current player's currencies and inventory are always
		/// returned.
		/// </summary>
		public static void GetUserCombinedInfo(GetUserCombinedInfoRequest request, Action<GetUserCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				Player player = CurrentPlayer();
				return new GetUserCombinedInfoResult { VirtualCurrency = new Dictionary<string, int>(player.VirtualCurrency), Inventory = new List<ItemInstance>(player.Inventory) };
			}, resultCallback, errorCallback);
		}

		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => ChangeBalance(request.VirtualCurrency, request.Amount), resultCallback, errorCallback);
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => ChangeBalance(request.VirtualCurrency, -request.Amount), resultCallback, errorCallback);
		}

		/// <summary>
		/// The price is taken from the request and the item is not looked up, unlike the server,
		/// which checks both against the catalog.
		/// </summary>
		public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() =>
			{
				Player player = CurrentPlayer();
				int balance = Balance(player, request.VirtualCurrency);
				if (balance < request.Price)
				{
					throw new ServerError("InsufficientFunds");
				}
				player.VirtualCurrency[request.VirtualCurrency] = balance - request.Price;
				ItemInstance item = new ItemInstance { ItemId = request.ItemId, ItemInstanceId = NewId() };
				player.Inventory.Add(item);
				return new PurchaseItemResult { Items = new List<ItemInstance> { item } };
			}, resultCallback, errorCallback);
		}

		// Runs the call at the next frame and answers with its result or its error.
		private static void Answer<TResult>(Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// Unlike the SDK, nothing leaves the process, and only a ServerError becomes an error
			// callback.
			UnityEngine.PlayerLoop.Later(() =>
			{
				TResult result;
				try
				{
					result = work();
				}
				catch (ServerError error)
				{
					errorCallback?.Invoke(new PlayFabError { ErrorMessage = error.Message });
					return;
				}
				resultCallback?.Invoke(result);
			});
		}

		private static ModifyUserVirtualCurrencyResult ChangeBalance(string currency, int change)
		{
			Player player = CurrentPlayer();
			int balance = Balance(player, currency) + change;
			player.VirtualCurrency[currency] = balance;
			return new ModifyUserVirtualCurrencyResult { VirtualCurrency = currency, Balance = balance, BalanceChange = change };
		}

		private static Player CurrentPlayer()
		{
			if (_current == null)
			{
				throw new ServerError("NotAuthenticated");
			}
			return _current;
		}

		private static int Balance(Player player, string currency)
		{
			int balance;
			return currency != null && player.VirtualCurrency.TryGetValue(currency, out balance) ? balance : 0;
		}

		private static List<CatalogItem> Catalog(string catalogVersion)
		{
			List<CatalogItem> catalog;
			if (catalogVersion == null || !Catalogs().Catalogs.TryGetValue(catalogVersion, out catalog))
			{
				throw new ServerError("CatalogNotFound");
			}
			return catalog;
		}

		private static CatalogFile Catalogs()
		{
			if (_catalogFile == null)
			{
				// The catalog file is read once from a local file and cached, not fetched from the
				// title's catalog on the server.
				string path = Path.Combine(AppContext.BaseDirectory, "stubs", "PlayFab", "catalog.json");
				_catalogFile = JsonSerializer.Deserialize<CatalogFile>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
			}
			return _catalogFile;
		}

		private static string NewId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
		}
	}
}

namespace PlayFab.ClientModels
{
	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public bool? CreateAccount;
		public string CustomId;
	}

	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	public class GetCatalogItemsRequest
	{
		public string CatalogVersion;
	}

	public class GetCatalogItemsResult
	{
		public List<CatalogItem> Catalog;
	}

	public class GetStoreItemsRequest
	{
		public string CatalogVersion;
		public string StoreId;
	}

	public class GetStoreItemsResult
	{
		public List<StoreItem> Store;
	}

	public class ItemPurchaseRequest
	{
		public string ItemId;
		public uint Quantity;
	}

	public class StartPurchaseRequest
	{
		public string CatalogVersion;
		public string StoreId;
		public List<ItemPurchaseRequest> Items;
	}

	public class StartPurchaseResult
	{
		public string OrderId;
	}

	public class ConfirmPurchaseRequest
	{
		public string OrderId;
	}

	public class ConfirmPurchaseResult
	{
		public string OrderId;
		public List<ItemInstance> Items;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult
	{
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult
	{
	}

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class GetUserCombinedInfoRequest
	{
		public bool? GetReadOnlyData;
		public bool? GetAccountInfo;
		public bool? GetInventory;
		public bool? GetUserData;
	}

	public class GetUserCombinedInfoResult
	{
		public Dictionary<string, int> VirtualCurrency;
		public List<ItemInstance> Inventory;
	}

	public class AddUserVirtualCurrencyRequest
	{
		public string VirtualCurrency;
		public int Amount;
	}

	public class SubtractUserVirtualCurrencyRequest
	{
		public string VirtualCurrency;
		public int Amount;
	}

	public class ModifyUserVirtualCurrencyResult
	{
		public string VirtualCurrency;
		public int Balance;
		public int BalanceChange;
	}

	public class PurchaseItemRequest
	{
		public string ItemId;
		public string VirtualCurrency;
		public int Price;
		public string CatalogVersion;
	}

	public class PurchaseItemResult
	{
		public List<ItemInstance> Items;
	}

	public class CatalogItemBundleInfo
	{
		public Dictionary<string, uint> BundledVirtualCurrencies;
		public List<string> BundledItems;
	}

	public class CatalogItem
	{
		public string ItemId;
		public string DisplayName;
		public string CustomData;
		public CatalogItemBundleInfo Bundle;
	}

	public class StoreItem
	{
		public string ItemId;
		public Dictionary<string, uint> VirtualCurrencyPrices;
	}

	public class ItemInstance
	{
		public string ItemId;
		public string ItemInstanceId;
	}
}
