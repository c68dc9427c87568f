using UnityEngine;
using UnityEngine.UI;

// shows the coins of the player
public class CoinsCounterController : MonoBehaviour
{
	void Update()
	{
		GetComponent<Text>().text = Singleton<GameMain>.Instance.config.playerPrefsKeyCoins.ToString();
	}
}
