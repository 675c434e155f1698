/*
 * Serializable root of the level data: it holds a list of groups, and PrintString logs them in
 * order by calling each group's PrintString.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData
{
    public List<GroupLevelData> groups;

    public GameData(List<GroupLevelData> groups)
    {
        this.groups = groups;
    }

    public void PrintString()
    {
        foreach (var item in groups)
        {
            item.PrintString();
        }
    }
}
