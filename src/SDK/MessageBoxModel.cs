/*
 * Dialog text: a title, a message, and labels for an OK button and a cancel button.
 */
using System;
using UnityEngine;

namespace SDK
{
    [Serializable]
    public class MessageBoxModel
    {
        public string Title;
        public string ButtonOk;
        public string ButtonCancel;
        public string Message;
    }
}
