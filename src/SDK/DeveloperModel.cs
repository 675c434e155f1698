/*
 * Serializable holder for two URL strings taken from the config.
 */
using System;

namespace SDK
{
    [Serializable]
    public class DeveloperModel
    {
        public string AppURL;
        public string DeveloperURL;
    }
}
