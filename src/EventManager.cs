/*
 * Static events let callers notify listeners they never reference, and each raise method fires its
 * event only when someone has subscribed. UpdateCoin works directly instead: it changes the saved
 * coin count through GameMain's config. When asked, and when a HelperPlayFab instance exists, it
 * also sends the change to the server.
 */
using System;

public static class EventManager
{
	public static event Action<int> OnAddScore;
	public static event Action<int> OnAddCoin;
	public static event Action<string, bool> OnMenuNotif;
	public static event Action<MissionData> OnClickMissionAction;

	public static void AddScore(int value)
	{
		if (OnAddScore != null)
		{
			OnAddScore(value);
		}
	}

	public static void AddCoin(int value)
	{
		if (OnAddCoin != null)
		{
			OnAddCoin(value);
		}
	}

	public static void MenuNotif(string notifId, bool state)
	{
		if (OnMenuNotif != null)
		{
			OnMenuNotif(notifId, state);
		}
	}

	public static void ClickMission(MissionData mission)
	{
		if (OnClickMissionAction != null)
		{
			OnClickMissionAction(mission);
		}
	}

	// changes the coins; with updatePlayFab the server's "CO" balance follows
	public static void UpdateCoin(int amount, bool updatePlayFab, UpdateCoinType type)
	{
		Singleton<GameMain>.Instance.config.playerPrefsKeyCoins += amount;

		if (updatePlayFab && HelperPlayFab.instance != null)
		{
			// The server call follows the sign: -50 subtracts 50 and zero sends nothing.
			if (amount > 0)
			{
				HelperPlayFab.instance.AddVirtualCurrency(amount);
			}
			else if (amount < 0)
			{
				HelperPlayFab.instance.SubtractVirtualCurrency(-amount);
			}
		}
	}
}
