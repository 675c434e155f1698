/*
 * Suggested-apps config: an on/off flag and an array of entries, each with an ID, a game name, an
 * image name and an app URL.
 */
using System;
using UnityEngine.Serialization;

namespace SDK
{
    [Serializable]
    public class SuggestModel
    {
        public int IsOn; // 1 = Yes, 0 = No 
        public SuggestAppModel[] Apps;
    }

    [Serializable]
    public class SuggestAppModel
    {
        public string ID;
        public string NameGame;
        public string NameImage;
        public string AppURL;
    }
}
