/*
 * Reads level.txt from streaming assets as pairs of non-blank lines, a title then its content,
 * builds a level model per pair, groups consecutive models by major index and writes the groups as
 * JSON to level_write.json.
 */
using NaughtyAttributes;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;
public class ImportData : MonoBehaviour
{
    private void Start()
    {
        ReadFile();
    }
    // Update is called once per frame
    void Update()
    {
       
    }

    private void ReadFile()
    {
        var path = Application.streamingAssetsPath + "/level.txt";

        // Starting as an empty string rather than null lets the loop run once; it ends when
        // ReadLine returns null.
        string line = string.Empty;
        var count = 0;
        var title = string.Empty;
        var content = string.Empty;
        var list = new List<LevelModel>();
        var group = new GroupLevelData(1, list);

        var index = 1;
        var groups = new List<GroupLevelData>();

        StreamReader theReader = new StreamReader(path, System.Text.Encoding.Default);
        while (line != null)
        {
            line = theReader.ReadLine();
            if (line != null && line.Trim() != string.Empty)
            {
                // Blank lines are skipped uncounted, so count is 1 on a title line and 2 on its
                // content line.
                count++;
                if (count == 1)
                {   
                    title = line;
                    if (line.Contains("// level "))
                        title = line.Replace("// level ", string.Empty);
                    if (line.Contains("//level "))
                        title = line.Replace("//level ", string.Empty);
                }
                else content = line;

                if (count == 2)
                {
                    count = 0;
                    var model = new LevelModel(title, content);
                    // Only a rising major opens a group: majors 1, 1, 2 put two models in group 1,
                    // then close it and open group 2.
                    if (model.index.major > index)
                    {
                        index = model.index.major;
                        groups.Add(group);

                        list = new List<LevelModel>();
                        group = new GroupLevelData(index, list);
                        group.index = index;
                    }

                    list.Add(model);
                }
            }
        }
        theReader.Close();
        // The last open group is added only here.
        groups.Add(group);
        var data = new GameData(groups);
        //write file
        var dataPath =Application.dataPath + "/level_write.json";
        File.WriteAllText(dataPath,JsonUtility.ToJson(data));
    }
}
