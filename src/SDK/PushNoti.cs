/*
 * Each time this component starts, it schedules one Android local notification from the SDK
 * model's PushNoti settings. The channel is registered first, so the notification has a channel to
 * go to. Without a manager or those settings, it does nothing.
 */
using UnityEngine;
using System;
using Unity.Notifications.Android;
using SDK;

namespace AssemblyCSharp
{
	/// <summary>
	/// Schedules one local reminder DayTime days ahead, from the PushNoti config.
	/// </summary>
	public class PushNoti : MonoBehaviour
	{
		private const string CHANNEL_ID = "reminder";
		private const string CHANNEL_NAME = "Reminder";
		private const string CHANNEL_DESCRIPTION = "Reminds the player to come back";

		void Start ()
		{
			SDKManager manager = SDKSingleton<SDKManager>.Instance;
			if (manager == null || manager.Model == null || manager.Model.PushNoti == null)
				return;
			PushNotiModel data = manager.Model.PushNoti;

			AndroidNotificationCenter.RegisterNotificationChannel (new AndroidNotificationChannel (CHANNEL_ID, CHANNEL_NAME, CHANNEL_DESCRIPTION, Importance.Default));

			AndroidNotification notification = new AndroidNotification ();
			notification.Title = data.Title;
			notification.Text = data.Content;
			// The fire time counts from the moment Start runs: a DayTime of 3 fires three days
			// later.
			notification.FireTime = DateTime.Now.AddDays (data.DayTime);
			notification.Number = data.NumberIconBadge;
			AndroidNotificationCenter.SendNotification (notification, CHANNEL_ID);
		}
	}
}
