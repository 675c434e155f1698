/*
 * Builds a shuffled quiz list from the data manager's groups whose index is at most 10, then
 * writes it as JSON to abc.json under the data path, on start or from the inspector button.
 */
using NaughtyAttributes;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.IO;

public class ExportData : MonoBehaviour
{
    private void Start()
    {
        OnExportData();
    }

    [Button]

    private void OnExportData()
    {
        var data = CSingleton<CDataManager>.Instance.Data;
        List<GroupLevelData> _groups = new List<GroupLevelData>();
        foreach (var group in data.groups)
        {
            if (group.index <= 10)
            {
                _groups.Add(group);
            }
        }

        List<DetailModel> _allItems = new List<DetailModel>();
        foreach (var group in _groups)
        {
            _allItems.AddRange(group.GetListDetail());
        }

        Shuffle(_allItems);

        var model = new QuizzModel();
        model.quizzes = _allItems;


        string savePath = Application.dataPath + "/abc.json";
        File.WriteAllText(savePath, JsonUtility.ToJson(model));
    }

    private void Shuffle(List<DetailModel> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            var temp = list[i];
            // Integer Random.Range excludes its upper bound, so the swap partner is drawn from i
            // through the last index; with three items, i = 0 draws from 0 to 2.
            int randomIndex = Random.Range(i, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }
}
