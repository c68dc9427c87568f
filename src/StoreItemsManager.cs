using System.Collections.Generic;
using PlayFab.ClientModels;

// the items of the store, as the server gave them
public class StoreItemsManager
{
	public static StoreItemsManager instance = new StoreItemsManager();

	public List<StoreItem> items = new List<StoreItem>();
}
