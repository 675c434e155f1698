using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class DataParse : MonoBehaviour
{
    private List<GroupLevelData> groups = new List<GroupLevelData>();
    private void Start()
    {
        Load(Application.dataPath + "/Resources/level.txt");
    }
    private void Update()
    {

    }
    private bool Load(string fileName)
    {
        Debug.Log("fileName - " + fileName);
        List<LevelModel> items = new List<LevelModel>();

        int index = 1;

        try
        {
            string line;
            // Create new StreamReader instance with the given file name
            using (StreamReader theReader = new StreamReader(fileName, System.Text.Encoding.Default))
            {
                var title = string.Empty;

                // While there's still something to read
                do
                {
                    line = theReader.ReadLine();
                    if (line != null && line.Trim() != string.Empty)
                    {
                        // Any line containing the marker is taken as a title and applies to every
                        // following content line until the next marker line.
                        if (line.Contains("//"))
                            title = line.Replace("// level ", string.Empty).Replace("//level ", string.Empty);
                        else
                        {
                            var model = new LevelModel(title, line);
                            // Any change of major number, up or down, closes the current group
                            // under the old index.
                            if (model.index.major != index)
                            {
                                groups.Add(new GroupLevelData(index, items));

                                index = model.index.major;
                                items = new List<LevelModel>();
                            }
                            items.Add(model);
                        }
                    }
                } while (line != null);

                // The last group is never closed inside the loop, so it is added here, and every
                // group is written once.
                groups.Add(new GroupLevelData(index, items));

                var json = JsonUtility.ToJson(new GameData(groups));

                System.IO.File.WriteAllText(Application.dataPath + "/Resources/DataGame", json);

                theReader.Close();

                return true;
            }
        }
        catch (Exception e)
        {
            // On any read or write error the message is logged and false is returned.
            Debug.LogError(e.Message);
            return false;
        }
    }

}
