using UnityEngine;

namespace Shop
{
	// the shop's pages: 0 skins, 1 upgrades, 2 coins, 3 gifts
	public class ShopController : MonoBehaviour
	{
		public GameObject[] pages;

		public void SetOpenShopId(int id, bool alreadyOpen = false)
		{
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i].SetActive(i == id);
			}
			if (!alreadyOpen)
			{
				HelperTune.OpenShop();
			}
		}

		// a page chosen inside the shop
		public void PageClicked(int id)
		{
			SetOpenShopId(id, true);
			MenuController.instance.UpdateCurrentMenu(id);
		}
	}
}
