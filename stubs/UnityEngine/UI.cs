// Stand-in for Unity's UI and scene modules: UnityEngine.UI (Button, Text, Image, LayoutElement),
// UnityEngine.EventSystems.EventSystem, UnityEngine.Events, UnityEngine.SceneManagement, UnityEngine.Serialization,
// and Social with UnityEngine.SocialPlatforms (a local user that signs in at once; scores kept per leaderboard
// in memory; ShowLeaderboardUI prints them).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        /// <summary>
        /// Nothing in the stub raises onClick; it runs only when code calls Invoke, whereas Unity
        /// raises it when the button is clicked.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// The old name is discarded, unlike Unity's attribute, which keeps it in its oldName
        /// property.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        IScore localUserScore { get; }
        void LoadScores(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("[sign-in] local user signed in");
                callback(true);
            }
        }

        sealed class Score : IScore
        {
            public long value { get; set; }
        }

        sealed class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
            public IScore localUserScore { get; private set; }
            public void LoadScores(Action<bool> callback)
            {
                long best;
                localUserScore = new Score { value = scores.TryGetValue(id ?? "", out best) ? best : 0 };
                callback(true);
            }
        }

        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }
        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        /// <summary>Keeps the local user's best score on each leaderboard.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboard] " + (scores.Count == 0 ? "no scores yet"
                : string.Join(", ", scores.Select(s => s.Key + ": local user " + s.Value))));
        }
    }
}
