/*
 * Wraps the saved player values as properties that go to HelperPlayerPrefs on every access.
 * Nothing is cached, so separate GameConfig objects see the same values. Only propList and
 * isDoubleCoins live in the object itself, and neither is saved. Unlocked customizations come back
 * as a collection rebuilt from the saved string on each read, which saves itself again whenever an
 * id is inserted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

// the saved values of the game: each playerPrefsKeyXxx is what HelperPlayerPrefs keeps under ppKeyXxx
public class GameConfig
{
	/// <summary>
	/// Kept in memory only; no key backs it.
	/// </summary>
	public List<PropData> propList = new List<PropData>();
	/// <summary>
	/// EndGameController reads this and doubles the last game's coins when it is set.
	/// </summary>
	public bool isDoubleCoins;

	/// <summary>
	/// A += on this property, as in EventManager.UpdateCoin, reads then writes the key, so 120
	/// coins plus 30 stores 150.
	/// </summary>
	public int playerPrefsKeyCoins { get { return HelperPlayerPrefs.GetInt("ppKeyCoins"); } set { HelperPlayerPrefs.SetInt("ppKeyCoins", value); } }
	/// <summary>
	/// The only getter here that passes a default, 100, for a missing key.
	/// </summary>
	public int playerPrefsKeyCoinsToRevive { get { return HelperPlayerPrefs.GetInt("ppKeyCoinsToRevive", 100); } set { HelperPlayerPrefs.SetInt("ppKeyCoinsToRevive", value); } }
	/// <summary>
	/// The key ends in "Id", the same key that EndGameController reads for the mode.
	/// </summary>
	public int playerPrefsKeyCurrentGameModeID { get { return HelperPlayerPrefs.GetInt("ppKeyCurrentGameModeId"); } set { HelperPlayerPrefs.SetInt("ppKeyCurrentGameModeId", value); } }
	public int playerPrefsKeyGamesPlayedInSession { get { return HelperPlayerPrefs.GetInt("ppKeyGamesPlayedInSession"); } set { HelperPlayerPrefs.SetInt("ppKeyGamesPlayedInSession", value); } }
	/// <summary>
	/// Stored as the enum's int value: NotLanch is 0 and HasLanched is 1.
	/// </summary>
	public HybridEnums.IsFirstLaunch playerPrefsKeyIsFirstLaunch { get { return (HybridEnums.IsFirstLaunch)HelperPlayerPrefs.GetInt("ppKeyIsFirstLaunch"); } set { HelperPlayerPrefs.SetInt("ppKeyIsFirstLaunch", (int)value); } }
	public int playerPrefsKeyIsPremium { get { return HelperPlayerPrefs.GetInt("ppKeyIsPremium"); } set { HelperPlayerPrefs.SetInt("ppKeyIsPremium", value); } }
	public int playerPrefsKeySkinVisibility { get { return HelperPlayerPrefs.GetInt("ppKeySkinVisibility"); } set { HelperPlayerPrefs.SetInt("ppKeySkinVisibility", value); } }
	public string playerPrefsKeyLanguage { get { return HelperPlayerPrefs.GetString("ppKeyLanguage"); } set { HelperPlayerPrefs.SetString("ppKeyLanguage", value); } }
	public int playerPrefsKeyMusic { get { return HelperPlayerPrefs.GetInt("ppKeyMusic"); } set { HelperPlayerPrefs.SetInt("ppKeyMusic", value); } }
	public int playerPrefsKeySound { get { return HelperPlayerPrefs.GetInt("ppKeySound"); } set { HelperPlayerPrefs.SetInt("ppKeySound", value); } }
	public string playerPrefsKeyNotifications { get { return HelperPlayerPrefs.GetString("ppKeyNotifications"); } set { HelperPlayerPrefs.SetString("ppKeyNotifications", value); } }
	public int playerPrefsKeyStarterPackDisplayed { get { return HelperPlayerPrefs.GetInt("ppKeyStarterPackDisplayed"); } set { HelperPlayerPrefs.SetInt("ppKeyStarterPackDisplayed", value); } }
	public string playerPrefsKeyUpgradesValues { get { return HelperPlayerPrefs.GetString("ppKeyUpgradesValues"); } set { HelperPlayerPrefs.SetString("ppKeyUpgradesValues", value); } }
	public string playerPrefsKeyMissionsValues { get { return HelperPlayerPrefs.GetString("ppKeyMissionsValues"); } set { HelperPlayerPrefs.SetString("ppKeyMissionsValues", value); } }
	public int playerPrefsKeyMissionsGroup { get { return HelperPlayerPrefs.GetInt("ppKeyMissionsGroup"); } set { HelperPlayerPrefs.SetInt("ppKeyMissionsGroup", value); } }
	public int playerPrefsKeyMissionsLevel { get { return HelperPlayerPrefs.GetInt("ppKeyMissionsLevel"); } set { HelperPlayerPrefs.SetInt("ppKeyMissionsLevel", value); } }
	public int playerPrefsKeyMenuOptionsNotif { get { return HelperPlayerPrefs.GetInt("ppKeyMenuOptionsNotif"); } set { HelperPlayerPrefs.SetInt("ppKeyMenuOptionsNotif", value); } }
	public int playerPrefsKeyMenuMissionsNotif { get { return HelperPlayerPrefs.GetInt("ppKeyMenuMissionsNotif"); } set { HelperPlayerPrefs.SetInt("ppKeyMenuMissionsNotif", value); } }
	public int playerPrefsKeyMenuShopNotif { get { return HelperPlayerPrefs.GetInt("ppKeyMenuShopNotif"); } set { HelperPlayerPrefs.SetInt("ppKeyMenuShopNotif", value); } }
	public int playerPrefsKeyMenuUpgradesNotif { get { return HelperPlayerPrefs.GetInt("ppKeyMenuUpgradesNotif"); } set { HelperPlayerPrefs.SetInt("ppKeyMenuUpgradesNotif", value); } }
	public int playerPrefsKeyMenuCoinsNotif { get { return HelperPlayerPrefs.GetInt("ppKeyMenuCoinsNotif"); } set { HelperPlayerPrefs.SetInt("ppKeyMenuCoinsNotif", value); } }
	public int playerPrefsKeyMenuGiftsNotif { get { return HelperPlayerPrefs.GetInt("ppKeyMenuGiftsNotif"); } set { HelperPlayerPrefs.SetInt("ppKeyMenuGiftsNotif", value); } }
	public int playerPrefsKeyFacebookReward { get { return HelperPlayerPrefs.GetInt("ppKeyFacebookReward"); } set { HelperPlayerPrefs.SetInt("ppKeyFacebookReward", value); } }
	public int playerPrefsKeyTwitterReward { get { return HelperPlayerPrefs.GetInt("ppKeyTwitterReward"); } set { HelperPlayerPrefs.SetInt("ppKeyTwitterReward", value); } }
	public int playerPrefsKeyYouTubeReward { get { return HelperPlayerPrefs.GetInt("ppKeyYouTubeReward"); } set { HelperPlayerPrefs.SetInt("ppKeyYouTubeReward", value); } }
	public int playerPrefsKeyShareReward { get { return HelperPlayerPrefs.GetInt("ppKeyShareReward"); } set { HelperPlayerPrefs.SetInt("ppKeyShareReward", value); } }
	public int playerPrefsKeyLinkStoreReward { get { return HelperPlayerPrefs.GetInt("ppKeyLinkStoreReward"); } set { HelperPlayerPrefs.SetInt("ppKeyLinkStoreReward", value); } }
	public int playerPrefsKeyWebsiteReward { get { return HelperPlayerPrefs.GetInt("ppKeyWebsiteReward"); } set { HelperPlayerPrefs.SetInt("ppKeyWebsiteReward", value); } }

	// the unlocked customization ids, kept as "id#id#..." under the same key on each Add
	public Collection<int> playerPrefsKeyCustomizationsUnlocked
	{
		// Each read builds a new collection from storage; with "1#4" saved, Add(5) stores "1#4#5".
		get { return new SavedIds("ppKeyCustomizationsUnlocked"); }
	}

	private class SavedIds : Collection<int>
	{
		private readonly string _key;

		public SavedIds(string key)
		{
			_key = key;
			string saved = HelperPlayerPrefs.GetString(key);
			// Missing or empty text gives an empty collection. A piece that is not a whole number,
			// such as an empty one between two '#', makes int.Parse throw.
			if (!string.IsNullOrEmpty(saved))
			{
				foreach (string id in saved.Split('#'))
				{
					// Adds through Items, bypassing InsertItem, so loading writes nothing back.
					Items.Add(int.Parse(id));
				}
			}
		}

		/// <summary>
		/// Add and Insert both come here; after the base insert, the whole list is joined with '#'
		/// and saved again.
		/// </summary>
		protected override void InsertItem(int index, int item)
		{
			base.InsertItem(index, item);
			HelperPlayerPrefs.SetString(_key, string.Join("#", this));
		}
	}
}
