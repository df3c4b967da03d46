// Plain stand-in for the Unity engine: time, random, log, PlayerPrefs, Resources, application, input, screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always Loop.step, 0.05 seconds by default, where Unity gives the measured time of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return Loop.step; } }
    }

    public static class Random
    {
        internal static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            if (Loop.logFile != null)
            {
                File.AppendAllText(Loop.logFile, message + Environment.NewLine);
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Loop.prefsFolder, "prefs.txt");
            if (loadedFrom != file)
            {
                loadedFrom = file;
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                    }
                }
            }
            return values;
        }

        static void Save()
        {
            Directory.CreateDirectory(Loop.prefsFolder);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values)
            {
                lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            }
            File.WriteAllLines(loadedFrom, lines);
        }

        public static string GetString(string key)
        {
            string v;
            return Values().TryGetValue(key, out v) ? v : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            Save();
        }

        public static int GetInt(string key)
        {
            int i;
            return int.TryParse(GetString(key), out i) ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value + string.Empty);
        }
    }

    public class TextAsset : Object
    {
        readonly string text;

        internal TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// The index is ignored: the flag makes the end of the current Loop.Frame rebuild the whole
        /// scene, where Unity loads the level with that index.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Loop.reload = true;
        }
    }

    public static class Input
    {
        /// <summary>
        /// A tap makes GetMouseButtonDown and GetMouseButtonUp both true in the same frame, where
        /// Unity reports each in the frame the button went down or came up.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Loop.tapped;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Loop.tapped;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
