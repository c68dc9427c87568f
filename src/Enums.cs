/// <summary>
/// Enumerations shared by the game, valued from 0 in declaration order unless a value is given.
/// Also holds a string extension that upper-cases only the first character, so "shop" becomes
/// "Shop" and a null or empty string comes back unchanged.
/// </summary>
public enum UpdateCoinType
{
	revive,
	video,
	shop,
	mission,
	endGame,
	freeCoins,
	buyItem
}

public enum MenuButton
{
	home,
	options,
	missions,
	shop,
	upgrades,
	coins,
	gifts,
	gameCenter
}

public enum PackageType
{
	NewPlayer,
	OnSale,
	Confirm
}

public enum PanelEnum
{
	Homepanel,
	ShopCoinPanel,
	ProupMissionPanel
}

public enum Currency
{
	Coin,
	RMB
}

public enum ItemType
{
	BonusShield
}

public enum UnlockCustoType
{
	pack,
	level
}

public enum PreBattlePropType
{
	ResurrectOnce = 20003
}

public class HybridEnums
{
	public enum IsFirstLaunch
	{
		NotLanch,
		HasLanched
	}
}

namespace Utility
{
	public static class StringExtensions
	{
		public static string FirstLetterToUpper(this string str)
		{
			if (string.IsNullOrEmpty(str))
			{
				return str;
			}
			return char.ToUpper(str[0]) + str.Substring(1);
		}
	}
}
