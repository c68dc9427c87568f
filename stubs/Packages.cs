// Stand-in for the package store of the game's SDK: offers are logged, a purchase is paid only when a test says so.
using System;

namespace Packages
{
	public class PackageControl : UnityEngine.MonoBehaviour
	{
		public static PackageControl Instance;
		public static bool TestPays;

		private void Awake()
		{
			Instance = this;
		}

		public void ShowOffer(string panel)
		{
			UnityEngine.Debug.Log("Package store offer for panel " + panel);
		}

		public void Buy(string product, Action<bool> done)
		{
			UnityEngine.Debug.Log("Package store buy " + product + (TestPays ? ": paid" : ": not paid"));
			done?.Invoke(TestPays);
		}
	}
}
