/*
 * Shows the object it sits on when OpenAdsPanel is called; this class never hides it.
 */
using UnityEngine;

public class AdsPanelController : MonoBehaviour
{
	public void OpenAdsPanel()
	{
		gameObject.SetActive(true);
	}
}
