/*
 * Config switch plus a leaderboard identifier and an achievement identifier.
 */
using System;

namespace SDK
{
    [Serializable]
    public class GameCenterModel
    {
        public int IsOn; // 1 = Yes, -1 = No
        public string LeaderboardID;
        public string AchievementID;
    }
}
