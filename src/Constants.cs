/*
 * Holds the fixed game tables the rest of the code reads: game modes, missions in three groups,
 * upgrades, skins, notifications and free-coin rewards, plus a few settings. All are public static
 * fields, so any code can replace them at run time and every reader then sees the change.
 */
using UnityEngine;

public static class Constants
{
	/// <summary>
	/// Starts as "default", the first of the ids that Scene gives HelperConfig.
	/// </summary>
	public static string configId = "default";
	public static int frameRate = 60;
	public static int width = 640;
	public static int minHighScore = 3;

	/// <summary>
	/// Only English and Chinese are listed.
	/// </summary>
	public static SystemLanguage[] enableLanguages = { SystemLanguage.English, SystemLanguage.Chinese };

	public static GameModeData[] gameModes =
	{
		new GameModeData { modeID = 1, modeName = "classic" },
		new GameModeData { modeID = 2, modeName = "arcade" }
	};

	// missionTypeID: 1 score in a game, 2 collect coins, 3 play games, 4 reach a round
	public static MissionData[] missions =
	{
		new MissionData { missionID = 1, missionTypeID = 1, missionValue = 10, groupID = 1, isContinuous = false },
		new MissionData { missionID = 2, missionTypeID = 2, missionValue = 20, groupID = 1, isContinuous = true },
		new MissionData { missionID = 3, missionTypeID = 3, missionValue = 3, groupID = 1, isContinuous = true },
		new MissionData { missionID = 4, missionTypeID = 1, missionValue = 30, groupID = 2, isContinuous = false },
		new MissionData { missionID = 5, missionTypeID = 2, missionValue = 50, groupID = 2, isContinuous = true },
		new MissionData { missionID = 6, missionTypeID = 4, missionValue = 3, groupID = 2, isContinuous = false },
		new MissionData { missionID = 7, missionTypeID = 1, missionValue = 50, groupID = 3, isContinuous = false },
		new MissionData { missionID = 8, missionTypeID = 3, missionValue = 10, groupID = 3, isContinuous = true },
		new MissionData { missionID = 9, missionTypeID = 4, missionValue = 5, groupID = 3, isContinuous = false }
	};

	// coins won when a group is completed, by the id of the next group
	public static int[] missionsGroupReward = { 0, 100, 200, 300 };

	/// <summary>
	/// The ids rise with the unlock level, ten levels apart from 5 to 35.
	/// </summary>
	public static UpgradeData[] upgrades =
	{
		new UpgradeData { id = 1, unlockLevel = 5 },
		new UpgradeData { id = 2, unlockLevel = 15 },
		new UpgradeData { id = 3, unlockLevel = 25 },
		new UpgradeData { id = 4, unlockLevel = 35 }
	};

	/// <summary>
	/// For level entries, value is the level required, running from id 1 at level 1 to id 7 at
	/// level 40; pack entries set no value, so it stays 0.
	/// </summary>
	public static CustomizationData[] customizations =
	{
		new CustomizationData { id = 1, playfabID = "skin_tanoo", unlockData = new CustomizationUnlockData { type = UnlockCustoType.level, value = 1 } },
		new CustomizationData { id = 2, playfabID = "skin_octopus", unlockData = new CustomizationUnlockData { type = UnlockCustoType.pack } },
		new CustomizationData { id = 3, playfabID = "skin_ninja", unlockData = new CustomizationUnlockData { type = UnlockCustoType.pack } },
		new CustomizationData { id = 4, playfabID = "skin_gaz", unlockData = new CustomizationUnlockData { type = UnlockCustoType.level, value = 10 } },
		new CustomizationData { id = 5, playfabID = "skin_imperatus", unlockData = new CustomizationUnlockData { type = UnlockCustoType.level, value = 20 } },
		new CustomizationData { id = 6, playfabID = "skin_bonnet", unlockData = new CustomizationUnlockData { type = UnlockCustoType.level, value = 30 } },
		new CustomizationData { id = 7, playfabID = "skin_bling", unlockData = new CustomizationUnlockData { type = UnlockCustoType.level, value = 40 } }
	};

	/// <summary>
	/// Both notifications fire at 18:00 with the "default" profile, one on day 1 and one on day 3.
	/// </summary>
	public static NotificationData[] notifications =
	{
		new NotificationData { notifID = 1, notifHours = 18, notifMinutes = 0, notifDay = 1, notifProfile = "default" },
		new NotificationData { notifID = 2, notifHours = 18, notifMinutes = 0, notifDay = 3, notifProfile = "default" }
	};

	/// <summary>
	/// Of the six entries, five give 100 coins and id 6 gives none.
	/// </summary>
	public static FreeCoinsData[] freeCoins =
	{
		new FreeCoinsData { id = 1, name = "facebook", coins = 100 },
		new FreeCoinsData { id = 2, name = "twitter", coins = 100 },
		new FreeCoinsData { id = 3, name = "youtube", coins = 100 },
		new FreeCoinsData { id = 4, name = "share", coins = 100 },
		new FreeCoinsData { id = 5, name = "rate", coins = 100 },
		new FreeCoinsData { id = 6, name = "supersonic", coins = 0 }
	};
}
