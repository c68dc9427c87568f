/*
 * On Awake, builds one FreeCoinsItemController item per entry of Constants.freeCoins. It can show
 * a no-internet popup, and it credits the pending free rewards stored in GameMain's config.
 */
using UnityEngine;

public class ShopFreeCoinsController : MonoBehaviour
{
	public GameObject prefab;
	public GameObject popupNoInternet;

	void Awake()
	{
		foreach (FreeCoinsData datas in Constants.freeCoins)
		{
			GameObject item = Instantiate(prefab);
			item.GetComponent<FreeCoinsItemController>().InitWithDatas(datas);
			item.transform.SetParent(transform);
			item.SetActive(true);
		}
	}

	public void DisplayNoInternetPopup()
	{
		popupNoInternet.SetActive(true);
	}

	// credits once each reward that a click recorded
	public static void CheckFreeReward()
	{
		GameConfig config = Singleton<GameMain>.Instance.config;
		// Each field is written back, so a credited reward is not paid again on the next call.
		config.playerPrefsKeyFacebookReward = Credit(config.playerPrefsKeyFacebookReward);
		config.playerPrefsKeyTwitterReward = Credit(config.playerPrefsKeyTwitterReward);
		config.playerPrefsKeyYouTubeReward = Credit(config.playerPrefsKeyYouTubeReward);
		config.playerPrefsKeyShareReward = Credit(config.playerPrefsKeyShareReward);
		config.playerPrefsKeyLinkStoreReward = Credit(config.playerPrefsKeyLinkStoreReward);
	}

	// a credited reward is kept as -1, so that a click does not record it again
	private static int Credit(int reward)
	{
		// Only positive values are pending. For example, 50 is credited as 50 coins and becomes
		// -1, while 0 and -1 stay as they are.
		if (reward > 0)
		{
			EventManager.UpdateCoin(reward, true, UpdateCoinType.freeCoins);
			return -1;
		}
		return reward;
	}
}
