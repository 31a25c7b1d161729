// Stand-in for Unity's application services: Application, Time, Screen, PlayerPrefs, JsonUtility,
// Debug, SceneManager, GUILayout, GL and the AOT namespace. Values a device would supply
// (paths, platform, reachability, screen size) are settings of the stand-in, set by the start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built on the next frame, after the old scene's objects are destroyed.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public static class Application
    {
        public static string dataPath { get; set; } = Path.GetFullPath("Assets");
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get; set; } = Path.GetFullPath("PlayerData");
        public static string bundleIdentifier { get; set; } = "com.example.arlibrary";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only prints the address; Unity would open it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }
    }

    public static class Time
    {
        /// <summary>
        /// This clock moves 0.02 s per frame whatever real time passes, unlike Unity's, which
        /// follows real frame times.
        /// </summary>
        public static float time { get { return Engine.Time; } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    /// <summary>Kept as JSON in PlayerPrefs.json under the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read().TryGetValue(key, out var v) ? v : defaultValue;
        }

        /// <summary>
        /// Each set rewrites the file at once, whereas Unity keeps prefs in memory until Save or
        /// quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // Values are kept as text, so a numeric string stored with SetString also reads back
            // through GetInt; Unity keeps the types apart.
            return int.TryParse(GetString(key, null), out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static void DeleteAll() { Write(new Dictionary<string, string>()); }
    }

    public static class JsonUtility
    {
        /// <summary>Overwrites the object's public fields that the JSON names; the rest keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Only public fields are filled; Unity also fills private fields marked
            // SerializeField.
            using (var doc = JsonDocument.Parse(json))
                foreach (var f in objectToOverwrite.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (doc.RootElement.TryGetProperty(f.Name, out var value))
                        f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
        public static void DebugBreak() { }
    }

    /// <summary>There is no immediate-mode GUI here: nothing is drawn and no button is ever pressed.</summary>
    public static class GUILayout
    {
        public static bool Button(string text) { return false; }
    }

    public static class GL
    {
        /// <summary>
        /// Returns the matrix as given, whereas Unity adapts it to the graphics API.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }
}
