using System;
using UnityEngine;

namespace SDK
{
    /// <summary>
    /// Remove-ads purchase settings and its localized dialog.
    /// </summary>
    [Serializable]
    public class RemoveAdsModel
    {
        public int IsOn; // Xem tính năng này có được bật không, 1 = Yes, -1 = No
        public string Price;
        public string ProductID;
        /// <summary>
        /// The remove-ads image appears before this many displays.
        /// </summary>
        public int NumberToDisplay; // Trước số NumberToDislay lần thì sẽ xuất hiện hình quảng cáo trước
        public MessageBoxModel MessageVN;
        public MessageBoxModel MessageEN;
    }
}
