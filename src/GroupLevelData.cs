/*
 * Serializable group of levels plus its index. PrintString logs the index and then each level, and
 * GetListDetail gathers the details of the levels.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GroupLevelData
{
    public int index;
    public List<LevelModel> levels;

    public GroupLevelData(int index, List<LevelModel> levels)
    {
        this.levels = levels;
        this.index = index;
    }

    public void PrintString()
    {
        Debug.Log(" Index = " + index);
        foreach (var item in levels)
        {
            item.PrintString();
        }
    }

    /// <summary>
    /// Details are added in level order, and they are the same DetailModel objects the levels hold.
    /// </summary>
    public List<DetailModel> GetListDetail()
    {
        List<DetailModel> detailModels = new List<DetailModel>();
        foreach (var item in levels)
        {
            detailModels.Add(item.detail);
        }

        return detailModels;
    }
}
