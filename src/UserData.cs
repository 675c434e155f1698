/*
 * Serializable save record of level progress. UserData holds the groups, and each group holds
 * levels that carry a star count, where -1 marks the first level not yet done.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserData
{
    public List<UserDataLevel> group;

    public UserData(List<UserDataLevel> data)
    {
        this.group = data;
    }
}

[System.Serializable]
public class UserDataLevel
{
    public int index;
    public List<LoadLevelData> levels;

    public UserDataLevel(List<LoadLevelData> data, int index)
    {
        this.levels = data;
        this.index = index;
    }

    /// <summary>
    /// Returns the stored index of the first level whose numStar is -1, so stars 3, 1, -1, -1 with
    /// indexes 0 to 3 give 2. If no level has -1 it returns levels.Count, and an empty list gives
    /// 0.
    /// </summary>
    public int GetMaxDoneLevel()
    {
        foreach (var level in levels)
        {
            if (level.numStar == -1)
            {
                return level.index;
            }
        }

        return levels.Count;
    }
}

[System.Serializable]
public class LoadLevelData
{
    public int index;
    public int numStar;

    public LoadLevelData(int level, int num)
    {
        this.index = level;
        this.numStar = num;
    }
}
