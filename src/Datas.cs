/// <summary>
/// Plain data records filled in by the tables in Constants. Only MissionData is a struct, so
/// assigning it or passing it, as EventManager.ClickMission does, copies its fields.
/// </summary>
public class GameModeData
{
	public int modeID;
	public string modeName;
}

public struct MissionData
{
	public int missionID;
	public int missionTypeID;
	public int missionValue;
	public int groupID;
	public bool isContinuous;
}

public class UpgradeData
{
	public int id;
	public int unlockLevel;
}

public class CustomizationUnlockData
{
	public UnlockCustoType type;
	/// <summary>
	/// For level unlocks this is the level required; the pack entries in Constants leave it at 0.
	/// </summary>
	public int value;
}

public class CustomizationData
{
	public int id;
	public string playfabID;
	public CustomizationUnlockData unlockData;
}

public class NotificationData
{
	public int notifID;
	public int notifHours;
	public int notifMinutes;
	public int notifDay;
	public string notifProfile;
}

public class FreeCoinsData
{
	public int id;
	public string name;
	public int coins;
}

public class BestRoundData
{
	public int RoundID;
}

public class PropData
{
	public int propID;
	public int propCount;
}
