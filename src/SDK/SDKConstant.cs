using UnityEngine;

namespace SDK
{
    /// <summary>
    /// Holds file and object names used elsewhere; they are static and not readonly, so any script
    /// can reassign them at runtime.
    /// </summary>
    public class SDKConstant
    {
        public static string NAME_FILE_CONFIG = "DataConfig";
        public static string NAME_FILE_IMAGE_MORE_APP = "MoreApp.png";
        public static string NAME_CONTAINER_PANEL = "ContainPanel";
        public static string NAME_SCREEN_SHOT_PNG = "screenshot";

        /// <summary>
        /// Minutes to wait between point gains, per its own comment.
        /// </summary>
        public static float RATE_TIME_TO_GAIN = 14; // Thời gian chờ tính điểm lần lượt (phút)
    }
}
