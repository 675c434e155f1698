// Stand-in for NaughtyAttributes (namespace NaughtyAttributes): [Button] marks a method the Unity inspector
// shows as a button. Here it is only a marker attribute; nothing reads it.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
    }
}
