/*
 * Shows a given mode name, upper-cased, in this GameObject's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	public void InitWithName(string name) {
		GetComponent<Text>().text = name.ToUpper();
	}
}
