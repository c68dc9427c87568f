/*
 * Builds the default upgrades string, removing the last '#'. For example, IDs 3 and 7 give
 * "3:0#7:0".
 */
using UnityEngine;

public class ShopUpgradesController : MonoBehaviour
{
	// "id:0#id:0..." : every upgrade at level 0
	public static string GetDefaultUpgradesValues()
	{
		string values = string.Empty;
		foreach (UpgradeData upgrade in Constants.upgrades)
		{
			values += upgrade.id + ":0#";
		}
		return values.Remove(values.Length - 1);
	}
}
