using System;
using System.Collections;
using Ads;
using Packages;
using UnityEngine;

// the game's SDK: its ads and its package store
public class SDKManager : Singleton<SDKManager>
{
	private System.Random _random = new System.Random();

	// shows an ad of that type with a chance in percent, after a delay
	public void PlayAds(int chance, int type, Action onClosed, float delay)
	{
		if (_random.Next(100) < chance)
		{
			StartCoroutine(ShowAds(type, onClosed, delay));
		}
	}

	private IEnumerator ShowAds(int type, Action onClosed, float delay)
	{
		yield return new WaitForSeconds(delay);
		AdNetwork.Show(type, onClosed);
	}

	public void PopSDKPackage(PanelEnum panel)
	{
		if (PackageControl.Instance != null)
		{
			PackageControl.Instance.ShowOffer(panel.ToString());
		}
	}

	public static void OpenPackage(PackageType type)
	{
		if (PackageControl.Instance != null)
		{
			PackageControl.Instance.Buy(type.ToString(), paid =>
			{
				if (paid)
				{
					Singleton<GameMain>.Instance.PackageBought(type);
				}
			});
		}
	}
}
