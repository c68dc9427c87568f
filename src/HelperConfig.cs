/*
 * Cycles through a list of config ids on a button press, requests the chosen config from PlayFab,
 * and shows the id in upper case once the loader flag says the config has loaded; if the saved id
 * is not in the list, the first entry is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HelperConfig : MonoBehaviour {

	public string[] configIds;
	public Text labelButton;

	private int _currentIndexConfig = 0;

	void Start () 
	{
		for (int i = 0; i < configIds.Length; i++)
		{
			if(configIds[i] == Constants.configId)
			{
				_currentIndexConfig = i;

				break;
			}
		}

		labelButton.text = configIds[_currentIndexConfig].ToUpper();
	}

	public void ChangeConfigClicked () 
	{
		if(GameLoader.instance.isConfigPlayFabLoaded)
		{
			GameLoader.instance.isConfigPlayFabLoaded = false;

			// Wraps back to the first id past the end; the flag was cleared just above so
			// EndLoadConfig waits for the new catalog result, not the earlier one.
			if(++_currentIndexConfig >= configIds.Length)
			{
				_currentIndexConfig = 0;
			}

			//Save the current config id
			Constants.configId = configIds[_currentIndexConfig];

			HelperPlayFab helperPlayfab = GameObject.Find("_sdk_playfab").GetComponent<HelperPlayFab>();
			helperPlayfab.GetCatalogConfig();

			StartCoroutine(EndLoadConfig());
		}
	}

	private IEnumerator EndLoadConfig()
	{
		while(!GameLoader.instance.isConfigPlayFabLoaded)
		{
			yield return new WaitForEndOfFrame();
		}

		labelButton.text = configIds[_currentIndexConfig].ToUpper();
	}
}
