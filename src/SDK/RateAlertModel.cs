using System;
using UnityEngine;

namespace SDK
{
    /// <summary>
    /// Rate prompt settings with localized dialogs.
    /// </summary>
    [Serializable]
    public class RateAlertModel
    {
        public int IsOn; // Xem tính năng này có được bật không, 1 = Yes, -1 = No
        /// <summary>
        /// After "Later", -1 never shows again, 0 shows every time and N waits N more times.
        /// </summary>
        public int NumberToDislay; // Cứ mỗi lần nếu người dùng chọn Later, cho phép hiển thị lại sau N lần khác, Nếu NumberToDislay = -1 => không bao giờ hiển thị lại, và = 0 thì lần nào cũng hiển thị
        public MessageBoxModel MessageVN;
        public MessageBoxModel MessageEN;
    }
}
