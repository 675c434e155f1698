using System;

namespace SDK
{
    /// <summary>
    /// App-level switches from the config, including where to fetch it.
    /// </summary>
    [Serializable]
    public class AppModel
    {
        public string ConfigURL; // URL data config của game
        /// <summary>
        /// Download flag per its comment: 1 means yes, -1 means no.
        /// </summary>
        public int IsDownload; // 1 = Yes, -1 = No
        public string NameGame;
        public int IsEN; // 1 = Yes, -1 = No
        public string Version; // Version của game
        public int IsClearRate;
        public int IsClearData;
    }
}
