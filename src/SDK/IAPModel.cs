/*
 * In-app purchase config: an on/off flag, three consumable product IDs and one non-consumable
 * product ID.
 */
using System;

namespace SDK
{
    [Serializable]
    public class IAPModel
    {
        public int IsOn; // 1 = Yes, -1 = No
        public string ConsumableID1;
        public string ConsumableID2;
        public string ConsumableID3;
        public string NonConsumableID;
    }
}
