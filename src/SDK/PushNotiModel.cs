using System;

namespace SDK
{
    /// <summary>
    /// Local notification settings read from the remote config.
    /// </summary>
    [Serializable]
    public class PushNotiModel
    {
        public int IsOn; // Hiển thị push notification hay không, 1 = Yes, -1 = No
        public string Content; // Nội dung
        public string Title; // Tiêu đề
        /// <summary>
        /// Number of days that must pass before the notification is pushed.
        /// </summary>
        public int DayTime; // Số ngày trôi qua thì sẽ push thông báo
        public int NumberIconBadge; // Số hiển thị trên ICON
    }
}
