// Plain stand-in for the Unity engine: the scene's rules, the frame loop, its typed commands and the text screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Loop
    {
        public static float step = 0.05f;
        public static string prefsFolder = Environment.GetEnvironmentVariable("SANGUO_PREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sanguo");
        public static string logFile = Environment.GetEnvironmentVariable("SANGUO_LOG") ?? Path.Combine(prefsFolder, "log.txt");
        public static bool throwErrors;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool tapped;
        internal static bool reload;
        internal static readonly List<Action> later = new List<Action>();
        static Action scene;

        static Loop()
        {
            Directory.CreateDirectory(prefsFolder);
            string seed = Environment.GetEnvironmentVariable("SANGUO_SEED");
            if (!string.IsNullOrEmpty(seed))
            {
                Seed(int.Parse(seed));
            }
        }

        public static void Seed(int seed)
        {
            Random.random = new System.Random(seed);
        }

        // Builds the scene with the start's builder; Application.LoadLevel(0) builds it anew.
        public static void Load(Action build)
        {
            scene = build;
            // Reloading only forgets the old roots, behaviours and queued actions, where Unity
            // destroys the old scene's objects.
            roots.Clear();
            behaviours.Clear();
            later.Clear();
            build();
            Frame();
        }

        public static void Frame()
        {
            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action a in due)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    if (throwErrors)
                    {
                        throw;
                    }
                }
            }
            // Exceptions from Start and Update are not caught and leave Frame, skipping the
            // remaining behaviours, where Unity logs them and goes on with the other scripts.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Live(mb) && mb.gameObject.activeInHierarchy && !mb.started)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Live(mb) && mb.gameObject.activeInHierarchy && mb.started)
                {
                    mb.Send("Update");
                }
            }
            tapped = false;
            behaviours.RemoveAll(mb => !Live(mb));
            if (reload)
            {
                reload = false;
                Load(scene);
            }
        }

        static void Wait(float seconds)
        {
            // Time passes only in fixed frames: wait 1 with step 0.05 runs 20 frames, the
            // half-step margin keeping float drift from adding a 21st, where Unity's frames follow
            // real time.
            for (float t = 0; t < seconds - step / 2; t += step)
            {
                Frame();
            }
        }

        static bool Live(Component c)
        {
            if (c.destroyed)
            {
                return false;
            }
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t.gameObject.destroyed)
                {
                    return false;
                }
            }
            return true;
        }

        // The live, active component of the given type name, the index-th where there are several.
        static MonoBehaviour Find(string typeName, int index = 0)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.GetType().Name == typeName && Live(mb) && mb.gameObject.activeInHierarchy && index-- == 0)
                {
                    return mb;
                }
            }
            return null;
        }

        // The first live object whose path of names ends with the given path.
        static GameObject FindObject(string path)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, all);
            }
            foreach (GameObject go in all)
            {
                string p = PathOf(go);
                if (p == path || p.EndsWith("/" + path))
                {
                    return go;
                }
            }
            return null;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, all);
            }
        }

        static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        // What an object shows: its label's text, sprite's name or input's value, an empty input's defaultText (nothing
        // while fully transparent); null where it has none of them.
        static string Shown(GameObject go)
        {
            foreach (Component c in go.components)
            {
                foreach (string member in new string[] { "text", "spriteName", "value" })
                {
                    PropertyInfo p = c.GetType().GetProperty(member);
                    PropertyInfo alpha = c.GetType().GetProperty("alpha");
                    if (p != null && p.PropertyType == typeof(string))
                    {
                        PropertyInfo def = c.GetType().GetProperty("defaultText");
                        string shown = (string)p.GetValue(c) ?? string.Empty;
                        shown = shown == string.Empty && def != null ? (string)def.GetValue(c) : shown;
                        return alpha != null && (float)alpha.GetValue(c) <= 0 ? string.Empty : shown;
                    }
                }
            }
            return null;
        }

        public static string ScreenText()
        {
            StringBuilder sb = new StringBuilder();
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, all);
            }
            foreach (GameObject go in all)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                string shown = Shown(go);
                if (shown == null)
                {
                    sb.AppendLine(PathOf(go));
                }
                else if (shown != string.Empty)
                {
                    sb.AppendLine(PathOf(go) + ": " + shown.Replace("\n", "\\n"));
                }
            }
            return sb.ToString();
        }

        // One typed command: click Type[#i] Method [args], set name on|off, type name text, tap, wait seconds, screen.
        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            switch (words[0])
            {
                case "screen":
                    return ScreenText();
                case "wait":
                    Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    return string.Empty;
                case "tap":
                    tapped = true;
                    Frame();
                    return string.Empty;
                case "set":
                    GameObject go = FindObject(words[1]);
                    if (go == null)
                    {
                        return "no object " + words[1] + "\n";
                    }
                    go.SetActive(words.Length < 3 || words[2] == "on");
                    Frame();
                    return string.Empty;
                case "type":
                    GameObject field = FindObject(words[1]);
                    foreach (Component c in field == null ? new List<Component>() : field.components)
                    {
                        PropertyInfo value = c.GetType().GetProperty("value");
                        if (value != null && value.PropertyType == typeof(string))
                        {
                            value.SetValue(c, string.Join(" ", words, 2, words.Length - 2));
                            Frame();
                            return string.Empty;
                        }
                    }
                    return "no input " + words[1] + "\n";
                case "click":
                    return Click(words);
            }
            return "unknown command " + words[0] + "\n";
        }

        static string Click(string[] words)
        {
            string[] target = words[1].Split('#');
            MonoBehaviour mb = Find(target[0], target.Length > 1 ? int.Parse(target[1]) : 0);
            if (mb == null)
            {
                return "no active " + words[1] + "\n";
            }
            int count = words.Length - 3;
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name != words[2] || m.GetParameters().Length != count)
                {
                    continue;
                }
                object[] args = new object[count];
                for (int i = 0; i < count; i++)
                {
                    args[i] = Convert.ChangeType(words[i + 3], m.GetParameters()[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                }
                try
                {
                    m.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException);
                    if (throwErrors)
                    {
                        throw e.InnerException;
                    }
                }
                Frame();
                return string.Empty;
            }
            return "no method " + words[2] + " with " + count + " arguments\n";
        }

        public static void Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                output.Write(Execute(line));
                output.Flush();
            }
        }
    }

    static class Scene
    {
        // The scene's place: each public field left null, typed GameObject or a plug-in widget, gets a child named after it.
        internal static void Fill(MonoBehaviour mb)
        {
            // Unity fills public fields from the saved scene; here each empty GameObject field
            // becomes a new inactive child named after the field, and each widget field a new
            // child carrying that component.
            Assembly own = mb.GetType().Assembly;
            foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                if (f.GetValue(mb) != null)
                {
                    continue;
                }
                if (t == typeof(GameObject))
                {
                    GameObject child = mb.gameObject.AddChild(f.Name);
                    child.SetActive(false);
                    f.SetValue(mb, child);
                }
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != own && t.Assembly != typeof(Component).Assembly)
                {
                    f.SetValue(mb, mb.gameObject.AddChild(f.Name).AddComponent(t));
                }
            }
        }
    }
}
