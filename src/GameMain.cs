/*
 * Holds game-wide state reached through Singleton: the config, best-round records by round ID and
 * the bought packages. PackageBought also grants one ResurrectOnce prop for the Confirm type and
 * raises WhichPackageBuy. CheckBuyItem pays in coins or through PackageControl and then runs one
 * of two callbacks.
 */
using System;
using System.Collections.Generic;
using Packages;

public class GameMain : Singleton<GameMain>
{
	public static event Action<PackageType> WhichPackageBuy;
	public static event Action<bool> DisappearIcon;

	public GameConfig config = new GameConfig();

	private List<BestRoundData> _bestRounds = new List<BestRoundData>();
	private List<PackageType> _packages = new List<PackageType>();

	public BestRoundData GetBestRoundData(int modeId)
	{
		return _bestRounds.Find(b => b.RoundID == modeId);
	}

	public void SetBestRoundData(BestRoundData data)
	{
		// Replacing the old record instead of appending keeps at most one record per RoundID, so
		// the Find in GetBestRoundData has a single match.
		_bestRounds.RemoveAll(b => b.RoundID == data.RoundID);
		_bestRounds.Add(data);
	}

	public PropData GetPropData(int id)
	{
		return config.propList.Find(p => p.propID == id);
	}

	public bool ifPackageExit(PackageType type)
	{
		return _packages.Contains(type);
	}

	// a package paid through the store
	public void PackageBought(PackageType type)
	{
		_packages.Add(type);
		if (type == PackageType.Confirm)
		{
			PropData prop = GetPropData((int)PreBattlePropType.ResurrectOnce);
			// A missing ResurrectOnce entry is first created with count 0, so the increment below
			// leaves it at 1.
			if (prop == null)
			{
				prop = new PropData { propID = (int)PreBattlePropType.ResurrectOnce };
				config.propList.Add(prop);
			}
			prop.propCount++;
		}
		if (WhichPackageBuy != null)
		{
			WhichPackageBuy(type);
		}
	}

	public static void DisPatchDisappearIcon(bool value)
	{
		if (DisappearIcon != null)
		{
			DisappearIcon(value);
		}
	}

	public static void CheckBuyItem(int price, Currency currency, Action onSuccess, Action onFail, int itemId)
	{
		// A balance equal to the price is enough: 100 coins pay a price of 100.
		if (currency == Currency.Coin && Instance.config.playerPrefsKeyCoins >= price)
		{
			EventManager.UpdateCoin(-price, true, UpdateCoinType.buyItem);
			if (onSuccess != null)
			{
				onSuccess();
			}
		}
		else if (currency == Currency.RMB && PackageControl.Instance != null)
		{
			// The product ID is "RMB" plus the price, for example "RMB6", and paid decides which
			// callback runs.
			PackageControl.Instance.Buy("RMB" + price, paid =>
			{
				Action done = paid ? onSuccess : onFail;
				if (done != null)
				{
					done();
				}
			});
		}
		else if (onFail != null)
		{
			onFail();
		}
	}
}
