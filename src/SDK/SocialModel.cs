/*
 * Share text, with a title and content in VN and EN variants, plus a fan page URL.
 */
using System;

namespace SDK
{
    [Serializable]
    public class SocialModel
    {
        public string TitleShareVN;
        public string TitleShareEN;

        public string ContentShareVN;
        public string ContentShareEN;

        public string FanpageURL;
    }
}
