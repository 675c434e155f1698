/*
 * Feedback settings: a URL, plus an email template with a contact address and a title and body in
 * VN and EN variants.
 */
using System;

namespace SDK
{
    [Serializable]
    public class FeedbackModel
    {
        public string Url;
        public EmailFeedbackModel Email;
    }

    [Serializable]
    public class EmailFeedbackModel
    {
        public string TitleEN;
        public string TitleVN;

        public string ContactEmail;

        public string BodyVN;
        public string BodyEN;
    }
}
