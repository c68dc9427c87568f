/*
 * Schedules each entry of Constants.notifications whose id is not yet in a '#'-separated id list
 * kept in the game config, then appends that id so later starts skip it; scheduling itself only
 * logs the id and time.
 */
using UnityEngine;
using System;

public class HelperNotifications : MonoBehaviour {

	public bool _notificationsEnabled = true;

	void Start () 
	{
		Initialize();
	}

	private void Initialize()
	{
		if (_notificationsEnabled)
			SetUpNotifications();
	}

	// Mobile Notifications
	private void SetUpNotifications()
	{
		// A null list becomes empty so Split has a string; splitting it yields one empty entry,
		// which matches no id.
		if(string.IsNullOrEmpty(Singleton<GameMain>.Instance.config.playerPrefsKeyNotifications))
			Singleton<GameMain>.Instance.config.playerPrefsKeyNotifications = "";

		string notifIds = Singleton<GameMain>.Instance.config.playerPrefsKeyNotifications;
		string[] idsArray = notifIds.Split('#');

		DateTime _now = DateTime.Now;

		foreach(NotificationData notifItem in Constants.notifications)
		{
			if(Array.IndexOf(idsArray, notifItem.notifID.ToString()) < 0)	//new notification not yet scheduled
			{
				// Fires today at the item's hours and minutes, moved forward by notifDay days;
				// 9:30 with notifDay 2 gives 9:30 two days after today's date.
				DateTime alarm = new DateTime(_now.Year, _now.Month, _now.Day, notifItem.notifHours, notifItem.notifMinutes, 0);
				alarm = alarm.AddDays(notifItem.notifDay);
		
				ScheduleNotification(notifItem.notifID, alarm, notifItem.notifProfile);

				notifIds += notifItem.notifID + "#";
				Singleton<GameMain>.Instance.config.playerPrefsKeyNotifications = notifIds;
			}
		}
	}

	void SendRegistrationId( string providerName, string registrationId )
	{
		DebugHelper.Log( ">> SendRegistrationId " +providerName + "   -   " + registrationId );
	}

	public void ScheduleNotification(int notificationID, DateTime time, string profile) {
		DebugHelper.Log (">> Add Notification " + notificationID + " : " + time);
	}
}
