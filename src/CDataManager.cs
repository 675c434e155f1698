/*
 * Keeps the game's persisted progress and settings in PlayerPrefs and holds two level datasets
 * loaded at startup. On the first launch Init seeds defaults. It then loads the quiz set
 * synchronously from Resources and starts a coroutine that reads the grouped level data from
 * StreamingAssets. Last, it refreshes the video allowance kept under NUM_VIDEO. The grouped data
 * stays null until that coroutine succeeds, and the lookups that check it return null meanwhile.
 * Levels are addressed either by a 1-based number into the quiz list or by an IndexLevelModel pair
 * of major group and sub position.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class CDataManager : CSingleton<CDataManager>
{
    private QuizzModel quizzData;
    public QuizzModel QuizzData { get { return quizzData; } }

    private GameData data;
    public GameData Data { get { return data; } }

    public override void Init()
    {
         data = null;
         quizzData = null;

        // The first-launch branch stamps the video time and gives 3 hints. It marks first play as
        // done, so it runs only once.
        if (!IsDoneFirstPlay())
       {
            SetTimeVideo();
            SetEndFirstPlay();

            PlayerPrefs.SetInt("PLAY_PREF_SOUND", 1);
            PlayerPrefs.SetInt("PLAY_PREF_MUSIC", 1);

            SetCurHint(3);
        }

        LoadData();
        StartCoroutine(GetJsonGameData("DataGame"));
        // This runs after the coroutine has only been started, so it does not wait for the grouped
        // data.
        CheckTimeVideo();
    }

    public void CheckTimeVideo()
    {
        long lTimevideo = CSingleton<CDataManager>.Instance.GetTimeVideo();
        // The time is stored through DateTime.ToBinary. A value of -1 means nothing has been
        // stored yet.
        if (lTimevideo == -1)
            ResetNumVideo();
        else
        {
            TimeSpan differencesTime = DateTime.Now.Subtract(DateTime.FromBinary(lTimevideo));
            // 7200 seconds is two hours. For example, a stamp from three hours ago gives 10800, so
            // the count resets to 5 and the stamp restarts from now.
            if (differencesTime.TotalSeconds >= 7200)// reset video
            {
                ResetNumVideo();
            }
        }

        // Copies the count, reset or not, into CGameManager.CurVideo.
        CSingleton<CGameManager>.Instance.CurVideo = CSingleton<CDataManager>.Instance.GetNumVideo();
    }

    private void LoadData()
    {
        TextAsset file = Resources.Load("Files/DataGame") as TextAsset;
        quizzData = JsonUtility.FromJson<QuizzModel>(file.text);
    }

    // Xử lí lưu thông tin nẽn game

    public bool IsDoneFirstPlay()
    {
        return PlayerPrefs.GetInt("PLAY_PREF_FIRST_PLAY", 0) == 1;
    }
    public void SetEndFirstPlay()
    {
        PlayerPrefs.SetInt("PLAY_PREF_FIRST_PLAY", 1);
    }

    public bool IsDoneTutorial()
    {
        return PlayerPrefs.GetInt("PLAY_PREF_DONE_TUTORIAL", 0) == 1;
    }
    public void SetDoneTutorial()
    {
        PlayerPrefs.SetInt("PLAY_PREF_DONE_TUTORIAL", 1);
    }


    public int GetCurLevel()
    {
        return PlayerPrefs.GetInt("PLAY_PREF_CURRENT_LEVEL", 1);
    }

    public void SetCurLevel(int level)
    {
        // Levels are 1-based; anything below 1 is stored as 1.
        if (level < 1)
            level = 1;
        PlayerPrefs.SetInt("PLAY_PREF_CURRENT_LEVEL", level);
    }

    public int GetCurHint()
    {
        return PlayerPrefs.GetInt("PLAY_PREF_HINT", 3);
    }

    public void SetCurHint(int hint)
    {
        // Negative hint counts are stored as 0.
        if (hint < 0)
            hint = 0;
        PlayerPrefs.SetInt("PLAY_PREF_HINT", hint);
    }

    public DetailModel GetDetailLevelByIndex(int level)
    {
        // The level number is 1-based: level 1 reads quizzes[0], and a level past the end of the
        // list returns null.
        if (quizzData == null || quizzData.quizzes == null || quizzData.quizzes.Count <= level - 1)
            return null;

        return quizzData.quizzes[level - 1];
    }

    public LevelModel GetLevelByIndex(IndexLevelModel index)
    {
        if (data == null)
            return null;

        // major is a 1-based position in groups. The sub is then found by a linear scan of that
        // group.
        GroupLevelData group = data.groups[index.major - 1];

        foreach (LevelModel level in group.levels)
        {
            if (level.index.sub == index.sub)
                return level;
        }

        return null;
    }

    public LevelModel GetLevelByType(int value, IndexLevelModel index)
    {
        if (data == null)
            return null;

        string type = "equation";
        // Type code: 1 is square, 2 is triangle, and any other value is equation. The result is
        // compared with level.detail.type.
        if (value == 1)
            type = "square";
        else if (value == 2)
            type = "triangle";

        GroupLevelData group = null;

        for (int i = 0; i < data.groups.Count; i++)
        {
            // Only groups at list positions up to major-1 are searched. Within each, only levels
            // whose sub is greater than index.sub count, and the first type match wins.
            if (index.major - 1 < i)
                continue;
            group = data.groups[i];

            foreach (LevelModel level in group.levels)
            {
                if (level.index.sub <= index.sub)
                    continue;

                if (type == level.detail.type)
                    return level;
            }
        }

        return null;
    }

    public IndexLevelModel GetIndexLevelByType(int value, IndexLevelModel index)
    {
        if (data == null)
            return null;

        string type = "equation";
        if (value == 1)
            type = "square";
        else if (value == 2)
            type = "triangle";

        GroupLevelData group = null;

        // Packs the pair as major*100+sub so that one comparison orders levels. For example, index
        // (2,5) gives 205, and the first level of the wanted type packed above 205 is returned,
        // scanning groups in list order.
        int levelCur = index.major * 100 + index.sub;
        for (int i = 0; i < data.groups.Count; i++)
        {
            group = data.groups[i];

            foreach (LevelModel level in group.levels)
            {
                if (levelCur >= (level.index.major * 100 + level.index.sub))
                    continue;

                if (type == level.detail.type)
                    return level.index;
            }
        }

        return null;
    }

    public IndexLevelModel GetNextIndexLevel(IndexLevelModel index)
    {
        int major = index.major;
        int sub = index.sub;

        sub = sub + 1;

        // Each group holds sub positions up to 100: (3,100) becomes (4,1), while (3,7) becomes
        // (3,8).
        if (sub > 100)
        {
            sub = 1;
            major += 1;
        }

        // Past the last group there is no next level. Otherwise the candidate is returned only if
        // some group actually contains that exact pair.
        if (major > data.groups.Count)
            return null;
        else
        {
            GroupLevelData group = null;

            for (int i = 0; i < data.groups.Count; i++)
            {
                group = data.groups[i];

                foreach (LevelModel level in group.levels)
                {
                    if (level.index.sub == sub && level.index.major == major)
                        return level.index;
                }
            }
        }

        return null;
    }

    public int GetNumSkip()
    {
        return PlayerPrefs.GetInt("PLAY_PREF_SKIP", 0);
    }

    public void CountDownSkip()
    {
        int num = GetNumSkip();
        // SetSkip stores the value as given, so counting down from 0 stores -1.
        SetSkip(num - 1);
    }

    public void SetSkip(int num)
    {
        PlayerPrefs.SetInt("PLAY_PREF_SKIP", num);
    }

    IEnumerator GetJsonGameData(string filename)
    {
        WWW wwwUrl = new WWW(GetPathAndroid(filename));
        // Yielding the WWW suspends the coroutine until the request completes.
        yield return wwwUrl;

        // On any error, data stays null.
        if (string.IsNullOrEmpty(wwwUrl.error))
        {   
            data = JsonUtility.FromJson<GameData>(wwwUrl.text);
        }
    }

    string GetPathAndroid(string filename)
    {
        string filePath = filename;
        // A name that already contains a URL scheme separator is used as is. A plain name is
        // joined to the StreamingAssets path.
        if (filename.IndexOf("://") == -1)
        {
            string basePath = Application.streamingAssetsPath;
            // Falls back to dataPath plus /StreamingAssets/ when Unity reports an empty streaming
            // path.
            if (basePath == string.Empty)
                basePath = Application.dataPath + "/StreamingAssets/";
            filePath = Path.Combine(basePath, filename);
        }

        return filePath;
    }
    public void UpdateDataGame()
    {
        if (data == null)
            return;

        // Writes the grouped data as JSON to a file named DataGame directly under
        // Application.dataPath, overwriting any existing file.
        string dir = Application.dataPath + "/DataGame";
        File.WriteAllText(dir,JsonUtility.ToJson(data));
    }

    public void CheckEmptyHint()
    {
        foreach (GroupLevelData group in data.groups)
        {
            // Only groups with index 10 or below are checked. Each level whose trimmed hint is
            // empty is logged as major-sub.
            if (group.index > 10)
                continue;
            foreach (LevelModel level in group.levels)
            {
                if(level.detail.hint.Trim() == string.Empty)
                {
                    Debug.Log("lv " + level.index.major + "-" + level.index.sub);
                }
            }
        }
    }

    public bool IsRatedApp()
    {
        return PlayerPrefs.GetInt("RATE_APP", 0) == 1;
    }

    public void DoneRatedApp()
    {
        PlayerPrefs.SetInt("RATE_APP", 1);
    }

    public void IsDone(string name)
    {
        // Marks the given PlayerPrefs key as done by writing 1 to it.
        PlayerPrefs.SetInt(name, 1);
    }

    public bool IsRemovedAds()
    {
        return PlayerPrefs.GetInt("REMOVE_APP", 0) == 1;
    }

    public void DoneRemoveAds()
    {
        PlayerPrefs.SetInt("REMOVE_APP", 1);
    }

    public void SetTimeShare()
    {
        // The ToBinary long is saved as a string and read back with Convert.ToInt64.
        string lastTime = DateTime.Now.ToBinary().ToString();
        PlayerPrefs.SetString("TIME_SHARE", lastTime);
    }

    public long GetTimeShare()
    {
        string lastTime = PlayerPrefs.GetString("TIME_SHARE", string.Empty);
        if (lastTime == string.Empty)
            return -1;

        return Convert.ToInt64(lastTime);
    }

    #region --- save time for play video extend
    public void SetTimeVideo()
    {
        string lastTime = DateTime.Now.ToBinary().ToString();
        PlayerPrefs.SetString("TIME_VIDEO", lastTime);
    }

    public long GetTimeVideo()
    {
        string lastTime = PlayerPrefs.GetString("TIME_VIDEO", string.Empty);
        if (lastTime == string.Empty)
            return -1;

        return Convert.ToInt64(lastTime);
    }

    public  void ResetNumVideo()
    {
        // Restamping the time together with the count starts a new two-hour window with 5 videos.
        SetTimeVideo();
        SetNumVideo(5);
    }

    public int GetNumVideo()
    {
        // The default of 5 matches the reset value.
        return PlayerPrefs.GetInt("NUM_VIDEO", 5);
    }

    public void SetNumVideo(int value)
    {
        // Negative counts are clamped to 0.
        if (value < 0)
            value = 0;

        PlayerPrefs.SetInt("NUM_VIDEO", value);
    }
    #endregion

}
