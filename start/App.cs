using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public class Options
    {
        public string DomainName = "http://dlc.content.example/";
        public bool ClearPrefs;
        /// <summary>
        /// A relative path is resolved against the current directory by Path.GetFullPath in Boot,
        /// and the result becomes the persistent data folder.
        /// </summary>
        public string DataPath = "PlayerData";
        public bool Offline;
    }

    /// <summary>Boots the Welcome scene and carries out the typed commands.</summary>
    public static class App
    {
        public static Options Options { get; private set; } = new Options();
        /// <summary>The start program paces frames in real time; tests step them at once.</summary>
        public static bool RealTime;

        public static void Boot(Options options)
        {
            Options = options;
            // Reset comes first because it clears ActiveScene, so the LoadScene call below builds
            // Welcome at once instead of on the next frame; it also drops the objects and
            // coroutines of an earlier run.
            Engine.Reset();
            Application.dataPath = FindAssets();
            Application.persistentDataPath = Path.GetFullPath(options.DataPath);
            Application.internetReachability = options.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadScene("Welcome");
        }

        /// <summary>The Assets folder beside the solution, found upward from the program.</summary>
        static string FindAssets()
        {
            // Climbs from the program's folder toward the file-system root, and the first folder
            // whose Assets holds a Resources folder wins. Reaching the root without one throws.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) return Path.Combine(dir.FullName, "Assets");
            throw new DirectoryNotFoundException("Assets folder not found above " + AppContext.BaseDirectory);
        }

        public static void Run(float seconds)
        {
            // The frame count is seconds divided by the 0.02 s step, rounded, so "wait 1" runs 50
            // frames and "wait 0.5" runs 25. A quit requested by the game stops it early.
            for (int i = 0, n = (int)Math.Round(seconds / Engine.FrameStep); i < n && !Engine.QuitRequested; i++)
            {
                Engine.Frame();
                if (RealTime) Thread.Sleep((int)(Engine.FrameStep * 1000));
            }
        }

        /// <summary>Carries out one typed command, then runs a frame so its effect shows.</summary>
        public static void Execute(string line)
        {
            // The line splits into at most three parts: "type Name hello world" gives "type",
            // "Name" and "hello world", so the last part keeps its inner spaces.
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // A missing argument leaves arg null, which makes the parse or Find calls below throw.
            // Program reports such failures as "command failed".
            string arg = words.Length > 1 ? words[1] : null, rest = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "wait":
                    Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return;
                case "show":
                    Console.Write(Show());
                    return;
                case "click":
                    // Find throws when no active object matches. When Click returns false only a
                    // message is printed, and the frame below still runs.
                    if (!EventSystem.Click(Find(arg))) Console.WriteLine("nothing to click on " + arg);
                    break;
                case "type":
                    Find(arg).GetComponent<InputField>().Type(rest);
                    break;
                // DX is the second word and DY is everything after it, so any text following DY
                // makes that parse fail.
                case "swipe":
                    // The finger moves DX, DY pixels within one frame.
                    FingerGestures.Swipe(new Vector2(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(rest, CultureInfo.InvariantCulture)));
                    break;
                case "pause":
                case "resume":
                    Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                    break;
                case "camera":
                    Vuforia.CameraDevice.Instance.FrameFile = arg;
                    break;
                case "focus":
                    Engine.Broadcast("OnApplicationFocus", bool.Parse(arg));
                    break;
                case "network":
                    Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "track":
                    // Looks among active objects only and takes the first match in hierarchy
                    // order, unlike Find, which takes the last.
                    var target = Engine.AllObjects(false).Select(go => go.GetComponent<Vuforia.TrackableBehaviour>()).FirstOrDefault(t => t != null && t.TrackableName == arg);
                    // The && binds first, so this throws when no target matched or when the third
                    // word is neither found nor lost.
                    if (target == null || rest != "found" && rest != "lost") throw new ArgumentException("usage: track TARGET found|lost, with an active target's name");
                    target.ChangeStatus(rest == "found" ? Vuforia.TrackableBehaviour.Status.TRACKED : Vuforia.TrackableBehaviour.Status.NOT_FOUND);
                    break;
                case "tap":
                    Find(arg).SendMessage("OnTap");
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    return;
            }
            Engine.Frame();
        }

        /// <summary>
        /// The topmost active object of that name (the last one drawn); "Parent/Name" narrows it.
        /// </summary>
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            // Matches the path from its end upward: "Panel/OK" takes an object named OK whose
            // parent is named Panel, whatever lies above Panel. A path longer than the object's
            // ancestry fails once t runs out to null.
            var found = Engine.AllObjects(false).LastOrDefault(go =>
            {
                var t = go.transform;
                for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.name != names[i]) return false;
                return true;
            });
            if (found == null) throw new ArgumentException("no active object named " + path);
            return found;
        }

        /// <summary>The active objects as an indented tree, each with its visible state.</summary>
        public static string Show()
        {
            var sb = new StringBuilder("[scene " + Engine.ActiveScene + "]\n");
            foreach (var root in Engine.Roots.ToList()) Show(root, 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            // An inactive object hides its whole subtree, since the return comes before the
            // children are visited.
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (var c in go.GetComponents<Component>()) sb.Append(State(c));
            sb.Append('\n');
            for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1, sb);
        }

        static string State(Component c)
        {
            switch (c)
            {
                case Text t: return " \"" + t.text + "\"";
                case Image i: return " [image " + (i.sprite != null ? i.sprite.name : "none") + "]";
                case RawImage r: return " [raw image " + (r.texture != null ? r.texture.name : "none") + "]";
                case Toggle t: return t.isOn ? " [x]" : " [ ]";
                case Slider s: return " [slider " + s.value + " of " + s.minValue + ".." + s.maxValue + "]";
                case InputField f: return " [input \"" + f.text + "\"]";
                case Button _: return " [button]";
                case Renderer r:
                    var tex = r.sharedMaterial != null ? r.sharedMaterial.mainTexture : null;
                    // A texture is shown by its name, or by its size such as 256x256 when it has
                    // none. Without a material or texture, only on or off is shown.
                    return " [renderer " + (r.enabled ? "on" : "off") + (tex != null ? " texture " + (string.IsNullOrEmpty(tex.name) ? tex.width + "x" + tex.height : tex.name) : "") + "]";
                default: return "";
            }
        }
    }
}
