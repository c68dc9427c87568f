// Stand-in for the ad network of the game's SDK: an ad is shown and closed at once.
using System;
using System.Collections.Generic;

namespace Ads
{
	public static class AdNetwork
	{
		public static readonly List<int> shown = new List<int>();

		public static void Show(int type, Action onClosed)
		{
			shown.Add(type);
			UnityEngine.Debug.Log("Ad shown (type " + type + ") and closed");
			onClosed?.Invoke();
		}
	}
}
