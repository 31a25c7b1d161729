// Stand-in for Unity's Resources and its asset types (Texture, Texture2D, Sprite, AudioClip).
// Prefabs are views in the stand-in's own text format (see Prefab); textures are image files read
// with StbImageSharp; any other asset is found by its file name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(basePath);
            if (!Directory.Exists(dir)) return null;
            // Picks the alphabetically first file with that name and any extension before it looks
            // at T. With icon.png and icon.prefab side by side, Load<GameObject>("icon") gets the
            // .png and returns null, whereas Unity finds the asset of the requested type.
            string file = Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            // Load<Object> returns only prefabs here, and null for a texture or sound, whereas
            // Unity returns whatever asset lies at the path.
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                return file.EndsWith(".prefab") ? Prefab.Parse(File.ReadAllLines(file), Path.GetFileName(path)) as T : null;
            if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture))
                return Texture2D.FromFile(file, Path.GetFileName(path)) as T;
            if (typeof(T) == typeof(AudioClip))
                return new AudioClip { name = Path.GetFileName(path) } as T;
            // Sprite and every other type give null in this stub, whereas Unity loads any asset
            // type it imported at the path.
            return null;
        }

        /// <summary>
        /// Frees nothing and returns an operation with no isDone or progress, unlike Unity's, which
        /// unloads unreferenced assets and reports its progress.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : YieldInstruction { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] mPixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            mPixels = new Color32[width * height];
        }

        internal static Texture2D FromFile(string file, string name)
        {
            ImageResult img;
            using (var stream = File.OpenRead(file))
                img = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            var tex = new Texture2D(img.Width, img.Height) { name = name };
            // Image files run top to bottom; Unity's pixel rows run bottom to top.
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int i = ((img.Height - 1 - y) * img.Width + x) * 4;
                    tex.mPixels[y * img.Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return tex;
        }

        public Color32[] GetPixels32() { return (Color32[])mPixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != width * height) throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than the size of the texture");
            mPixels = (Color32[])colors.Clone();
        }

        /// <summary>
        /// Uploads nothing, whereas Unity's Apply copies the set pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored, so the sprite always covers the whole texture,
            // whereas Unity's sprite shows only the given rect.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object { }

    /// <summary>
    /// The stand-in's prefab format, one object a line, children indented two spaces under their
    /// parent:
    ///   Name [inactive] [tag=Tag] | Component member=value member="a value" | Component ...
    /// A value is parsed as its member's type: text, number, bool, enum, "x,y[,z]" for vectors,
    /// "@Name" for an object or component of the same prefab, an asset path under Resources for
    /// other assets, and a comma-separated list for arrays. Lines starting with # are comments.
    /// </summary>
    public static class Prefab
    {
        public static GameObject Parse(IEnumerable<string> lines, string name)
        {
            bool wasLoading = Engine.loadingAsset;
            Engine.loadingAsset = true;
            try
            {
                var stack = new List<GameObject>();
                var sets = new List<Action<Dictionary<string, GameObject>>>();
                var byName = new Dictionary<string, GameObject>();
                GameObject root = null;
                foreach (var raw in lines)
                {
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                    int depth = (raw.Length - raw.TrimStart().Length) / 2;
                    var parts = raw.Trim().Split('|');
                    var head = Tokens(parts[0]);
                    var go = new GameObject(head[0]);
                    foreach (var flag in head.Skip(1))
                    {
                        if (flag == "inactive") go.SetActive(false);
                        else if (flag.StartsWith("tag=")) go.tag = flag.Substring(4);
                    }
                    if (!byName.ContainsKey(go.name)) byName[go.name] = go;
                    if (depth == 0) root = go;
                    else go.transform.SetParent(stack[depth - 1].transform, false);
                    if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    foreach (var part in parts.Skip(1))
                    {
                        var tokens = Tokens(part);
                        if (tokens.Count == 0) continue;
                        Component c;
                        if (tokens[0] == "RectTransform") { go.UseRectTransform(); c = go.transform; }
                        else if (tokens[0] == "Transform") c = go.transform;
                        else c = go.AddComponent(FindType(tokens[0]));
                        foreach (var t in tokens.Skip(1))
                        {
                            int eq = t.IndexOf('=');
                            string member = t.Substring(0, eq), value = t.Substring(eq + 1);
                            sets.Add(objects => Set(c, member, value, objects));
                        }
                    }
                }
                foreach (var set in sets) set(byName);
                if (root != null) root.name = name;
                return root;
            }
            finally
            {
                Engine.loadingAsset = wasLoading;
            }
        }

        static List<string> Tokens(string s)
        {
            var list = new List<string>();
            var cur = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char ch in s)
            {
                if (ch == '"') quoted = !quoted;
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (cur.Length > 0) list.Add(cur.ToString());
                    cur.Clear();
                }
                else cur.Append(ch);
            }
            if (cur.Length > 0) list.Add(cur.ToString());
            return list;
        }

        public static Type FindType(string typeName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(asm))
                    if ((t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t)) return t;
            throw new ArgumentException("unknown component " + typeName);
        }

        static Type[] SafeTypes(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        static void Set(Component c, string member, string value, Dictionary<string, GameObject> objects)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var f = c.GetType().GetField(member, flags);
            var p = f == null ? c.GetType().GetProperty(member, flags) : null;
            if (f == null && p == null) throw new ArgumentException(c.GetType().Name + " has no member " + member);
            var type = f != null ? f.FieldType : p.PropertyType;
            var v = Convert(value, type, objects);
            if (f != null) f.SetValue(c, v);
            else p.SetValue(c, v);
        }

        static object Convert(string value, Type type, Dictionary<string, GameObject> objects)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(float)) return float.Parse(value, inv);
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var n = value.Split(',').Select(x => float.Parse(x, inv)).ToArray();
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            }
            if (type.IsArray)
            {
                var items = value.Split(',');
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], type.GetElementType(), objects), i);
                return arr;
            }
            if (value.StartsWith("@"))
            {
                var go = objects[value.Substring(1)];
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            var load = typeof(Resources).GetMethod("Load").MakeGenericMethod(type);
            return load.Invoke(null, new object[] { value });
        }
    }
}
