// Stand-in for the device side of Unity (not Unity): time, saved preferences kept in a file,
// scene loading, the network, opening addresses, vibration, the Android share intent and the
// Social API that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        /// <summary>A frame is Engine.FrameTime of real time, scaled.</summary>
        public static float deltaTime => Engine.FrameTime * timeScale;

        public static float time => (float)Engine.time;
    }

    /// <summary>Int and string values kept in a file (one "kind key value" line each), written on every change.</summary>
    public static class PlayerPrefs
    {
        private static string filePath = "playerprefs.txt";
        private static Dictionary<string, (char kind, string value)> values;

        public static string FilePath
        {
            get => filePath;
            set { filePath = value; values = null; }
        }

        internal static void Load() => values = null;

        private static Dictionary<string, (char, string)> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, (char, string)>();
            if (File.Exists(filePath))
                foreach (string line in File.ReadAllLines(filePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 3) values[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                }
            return values;
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");

        private static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        /// <summary>
        /// Unity writes preferences to disk on PlayerPrefs.Save or on quit; this stub rewrites the
        /// whole file on each Set.
        /// </summary>
        private static void Set(string key, char kind, string value)
        {
            Values()[key] = (kind, value);
            var lines = new List<string>();
            foreach (var pair in values) lines.Add($"{pair.Value.kind}\t{Escape(pair.Key)}\t{Escape(pair.Value.value)}");
            File.WriteAllLines(filePath, lines);
        }

        public static int GetInt(string key, int defaultValue) =>
            Values().TryGetValue(key, out var v) && v.Item1 == 'i' ? int.Parse(v.Item2) : defaultValue;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());

        public static string GetString(string key, string defaultValue) =>
            Values().TryGetValue(key, out var v) && v.Item1 == 's' ? v.Item2 : defaultValue;

        public static void SetString(string key, string value) => Set(key, 's', value);

        public static void DeleteAll()
        {
            values = new Dictionary<string, (char, string)>();
            if (File.Exists(filePath)) File.Delete(filePath);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Reachable at start; the host switches it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>A person goes to the address and comes back.</summary>
        public static void OpenURL(string url)
        {
            // Unity's OpenURL hands the address to the system browser; this stub only says the
            // line, then makes focus go and come back.
            Engine.Say("open " + url);
            Engine.LeaveAndReturn();
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// This stub only says a line; nothing vibrates, unlike Unity on a device.
        /// </summary>
        public static void Vibrate() => Engine.Say("vibrate");
    }

    /// <summary>Only what the share intent needs: Intent constants, the intent's fields and startActivity.</summary>
    public class AndroidJavaObject
    {
        private readonly string className;
        private string action, type;
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>
        /// This stub ignores the constructor arguments and makes no Java object, while Unity passes
        /// them to the Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>
        /// Unity calls any Java method and returns its result; this stub knows three setters,
        /// returns the object itself for them and throws NotSupportedException for any other name.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "setAction": action = (string)args[0]; break;
                case "setType": type = (string)args[0]; break;
                case "putExtra": extras[(string)args[0]] = args[1]; break;
                default: throw new NotSupportedException(className + "." + methodName);
            }
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            if (className != "android.app.Activity" || methodName != "startActivity")
                throw new NotSupportedException(className + "." + methodName);
            var intent = (AndroidJavaObject)args[0];
            intent.extras.TryGetValue("android.intent.extra.SUBJECT", out object subject);
            intent.extras.TryGetValue("android.intent.extra.TEXT", out object text);
            Engine.Say($"share sheet ({intent.action}, {intent.type}): subject \"{subject}\" text \"{text}\"");
            Engine.LeaveAndReturn();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className) : base(className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            object value = (className + "." + fieldName) switch
            {
                "android.content.Intent.ACTION_SEND" => "android.intent.action.SEND",
                "android.content.Intent.EXTRA_SUBJECT" => "android.intent.extra.SUBJECT",
                "android.content.Intent.EXTRA_TEXT" => "android.intent.extra.TEXT",
                "com.unity3d.player.UnityPlayer.currentActivity" => new AndroidJavaObject("android.app.Activity"),
                _ => throw new NotSupportedException(className + "." + fieldName),
            };
            return (T)value;
        }
    }

    /// <summary>Goes to the active social platform; before one is active, every answer is false.</summary>
    public static class Social
    {
        private sealed class None : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public void Authenticate(Action<bool> callback) => callback(false);
            public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        }

        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ?? (active = new None());
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
    }
}
