/*
 * On each enable, adds every customization whose level requirement has been reached to the
 * unlocked list, then rebuilds the grid so the lock overlays match that list.
 */
using UnityEngine;
using UnityEngine.UI;

// the grid of customizations: one item each, its lock shown while it is not unlocked
public class ShopCustomizationController : MonoBehaviour
{
	public GameObject prefab;

	void OnEnable()
	{
		CheckUnlockCustoByLevel();
		Refresh();
	}

	public static int GetSkinIdByPlayFabId(string playfabId)
	{
		foreach (CustomizationData c in Constants.customizations)
		{
			if (c.playfabID == playfabId)
			{
				return c.id;
			}
		}
		return -1;
	}

	// unlocks the customizations won by the missions level
	public void CheckUnlockCustoByLevel()
	{
		int level = Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel;
		var unlocked = Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked;
		foreach (CustomizationData c in Constants.customizations)
		{
			// With level 5, an entry unlocked at level 5 is added and one at level 6 is not. The
			// Contains check keeps the IDs unique.
			if (c.unlockData.type == UnlockCustoType.level && c.unlockData.value <= level && !unlocked.Contains(c.id))
			{
				unlocked.Add(c.id);
			}
		}
	}

	public void Refresh()
	{
		foreach (Transform item in transform)
		{
			// Destroy takes effect at the end of the frame, so the old items are still children
			// while the new ones are added.
			Destroy(item.gameObject);
		}
		var unlocked = Singleton<GameMain>.Instance.config.playerPrefsKeyCustomizationsUnlocked;
		foreach (CustomizationData c in Constants.customizations)
		{
			GameObject item = Instantiate(prefab);
			item.transform.SetParent(transform);
			item.GetComponent<Text>().text = c.playfabID;
			// Child 0 of the prefab is the lock, shown only while the ID is not in the unlocked
			// list.
			item.transform.GetChild(0).gameObject.SetActive(!unlocked.Contains(c.id));
		}
	}
}
