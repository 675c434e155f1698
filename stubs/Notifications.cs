// Stand-in for Unity Mobile Notifications on Android (namespace Unity.Notifications.Android): channels,
// AndroidNotification and AndroidNotificationCenter.
// How it behaves: nothing is shown on a device; registering a channel prints it, and SendNotification prints
// "[notification] scheduled for <FireTime yyyy-MM-dd HH:mm> on <channel>: <Title> - <Text> (badge <Number>)"
// and returns a new id (1, 2, 3, ...).
using System;
using System.Globalization;

namespace Unity.Notifications.Android
{
    public enum Importance { None, Low, Default, High }

    public class AndroidNotificationChannel
    {
        public AndroidNotificationChannel(string id, string name, string description, Importance importance)
        {
            Id = id;
            Name = name;
            Description = description;
            Importance = importance;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
    }

    public class AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
        public int Number { get; set; }
        public string SmallIcon { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        static int lastId;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Console.WriteLine("[notification] channel " + channel.Id + " registered (" + channel.Name + ", "
                + channel.Importance + ")");
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Console.WriteLine("[notification] scheduled for "
                + notification.FireTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
                + " on " + channelId + ": " + notification.Title + " - " + notification.Text
                + " (badge " + notification.Number + ")");
            return ++lastId;
        }
    }
}
