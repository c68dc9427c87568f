/*
 * Writes the missions level from GameMain's config, or a given value, into the Text on this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsLevelController : MonoBehaviour
{
	void OnEnable()
	{
		UpdateLevelWithValue(Singleton<GameMain>.Instance.config.playerPrefsKeyMissionsLevel);
	}

	public void UpdateLevelWithValue(int level)
	{
		GetComponent<Text>().text = level.ToString();
	}
}
