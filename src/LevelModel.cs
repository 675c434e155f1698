/*
 * Turns one level's text into objects. LevelModel passes an index string to IndexLevelModel, which
 * splits it at the first dash into two integers. It passes a data string to DetailModel, which
 * splits it at colons into type, expression, an optional matrix and a condition. QuizzModel only
 * holds a list of details.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelModel
{
    public IndexLevelModel index;
    public DetailModel detail;

    public LevelModel(string index, string data)
    {
        this.index = new IndexLevelModel(index);
        this.detail = new DetailModel(data);
    }


    public void PrintString()
    {
        index.PrintString();
        detail.PrintString();
    }
}

[System.Serializable]
public class IndexLevelModel
{
    public int major;
    public int sub;

    /// <summary>
    /// For " 3-12 ", Trim and the split give major 3 and sub 12. With no dash, IndexOf returns -1
    /// and Substring throws.
    /// </summary>
    public IndexLevelModel(string data)
    {
        data = data.Trim();
        int sperate = data.IndexOf("-");
        major = int.Parse(data.Substring(0, sperate));
        sub = int.Parse(data.Substring(sperate + 1, data.Length - sperate - 1));
    }

    public IndexLevelModel(int major, int sub)
    {
        this.major = major;
        this.sub = sub;
    }

    public void PrintString()
    {
        Debug.Log(" level - " + major + " +++ sub - " + sub);
    }
}

[System.Serializable]
public class QuizzModel
{
    public List<DetailModel> quizzes;

    public QuizzModel()
    {

    }
}

[System.Serializable]
public class DetailModel
{
    public string type;
    public string expression;
    public string condition;
    public string matrix;
    public string hint;

    /// <summary>
    /// "a:b:c" gives condition c and leaves matrix null, while "a:b:m:c" gives matrix m and
    /// condition c. Parts past the fourth are ignored, and fewer than three parts throw
    /// IndexOutOfRangeException.
    /// </summary>
    public DetailModel(string data)
    {
        string[] seperate = data.Split(':');
        type = seperate[0];
        expression = seperate[1];
        if (seperate.Length > 3)
        {
            matrix = seperate[2];
            condition = seperate[3];
        }
        else
        {
            condition = seperate[2];
        }
    }

    public void PrintString()
    {
        Debug.Log(" type - " + type + " ++ expression - " + expression + " ++ matrix - " + matrix + " ++ codition - " + condition);
    }
}
