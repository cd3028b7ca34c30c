// Stand-in for the Unity engine (UnityEngine.Resources): loads assets by path from a Resources folder on disk
// (text assets, ScriptableObjects from JSON, .prefab views, .mixer audio mixers, blank placeholders for the rest).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".csv", "" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        static string root;

        /// <summary>The folder that holds the Resources (default: "Resources" beside the running program).</summary>
        public static string Root
        {
            get => root ?? (root = Path.Combine(AppContext.BaseDirectory, "Resources"));
            set { root = value; cache.Clear(); }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            path = path.Replace('\\', '/').Trim().Trim('/');
            if (type == null) type = typeof(Object);
            string key = type.FullName + "|" + path;
            if (cache.TryGetValue(key, out var cached) && cached) return cached;
            var asset = LoadUncached(path, type);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        static Object LoadUncached(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = LoadPrefab(path);
                if (prefab == null || type == typeof(GameObject)) return prefab;
                return prefab.GetComponent(type);
            }
            if (type == typeof(Object))
                return FindFile(path, ".prefab") != null ? LoadPrefab(path) : LoadText(path, name);
            if (type == typeof(TextAsset)) return LoadText(path, name);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var file = FindFile(path, ".json");
                if (file == null || type.IsAbstract) return null;
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                JsonUtility.Populate(File.ReadAllText(file), so);
                return so;
            }
            if (type == typeof(Audio.AudioMixer) && FindFile(path, ".mixer") is string mixer)
            {
                // a mixer asset in its plainest form: the paths of its groups, one a line
                var groups = File.ReadAllLines(mixer).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"));
                return new Audio.AudioMixer(groups) { name = name };
            }
            if (type.IsAbstract || type.ContainsGenericParameters) return null;
            // Art, sound and the like: a blank placeholder named after its path.
            Object blank;
            // Any concrete type with a parameterless constructor, public or not, gets a blank here
            // whether or not a file lies at the path; Unity returns null when no asset matches the
            // path and type.
            try { blank = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return null; }
            blank.name = name;
            return blank;
        }

        static TextAsset LoadText(string path, string name)
        {
            foreach (var ext in textExtensions)
            {
                var file = FindFile(path, ext);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            string key = "prefab|" + path;
            if (cache.TryGetValue(key, out var cached) && cached) return (GameObject)cached;
            var file = FindFile(path, ".prefab");
            if (file == null) return null;
            var go = GameObject.CreateAsset(path.Substring(path.LastIndexOf('/') + 1));
            cache[key] = go;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
                var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var type = FindComponentType(words[0]);
                if (type == null) { Debug.LogError("Prefab '" + path + "': no component type '" + words[0] + "'"); continue; }
                if (type == typeof(Transform) || type == typeof(RectTransform)) continue;
                var component = go.AddComponent(type);
                foreach (var assignment in words.Skip(1)) SetValue(go, component, assignment, path);
            }
            return go;
        }

        /// <summary>
        /// A value the prefab gives its component after the type, "name=value": a number, word or comma separated list for a field
        /// or property; for a reference, the type of a component on the root (the root's own, as a prefab wires its Rigidbody2D), a
        /// Resources path, or null (none). A reference given so takes the place of the blank child made for it.
        /// </summary>
        static void SetValue(GameObject root, Component component, string assignment, string path)
        {
            int eq = assignment.IndexOf('=');
            var name = eq > 0 ? assignment.Substring(0, eq) : assignment;
            var field = SerializedFields.AllFields(component.GetType()).FirstOrDefault(f => f.Name == name);
            var property = field == null ? component.GetType().GetProperty(name) : null;
            var type = field != null ? field.FieldType : property != null && property.CanWrite ? property.PropertyType : null;
            if (eq <= 0 || type == null) { Debug.LogError("Prefab '" + path + "': " + component.GetType().Name + " has no value '" + assignment + "'"); return; }
            var old = (field != null ? field.GetValue(component) : property.GetValue(component)) as Object;
            var value = Parse(root, type, assignment.Substring(eq + 1));
            if (field != null) field.SetValue(component, value); else property.SetValue(component, value);
            var blank = old as GameObject ?? (old as Component)?.gameObject;
            if (blank != null && blank != root && blank.transform.parent == root.transform && blank.name == name) Object.DestroyImmediate(blank);
        }

        static object Parse(GameObject root, Type type, string text)
        {
            if (type.IsArray)
            {
                var items = text.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Parse(root, type.GetElementType(), items[i]), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (text == "null") return null;
                var own = FindComponentType(text);
                return own != null && type.IsAssignableFrom(own) ? root.GetComponent(own) : Load(text, type);
            }
            if (type.IsEnum) return Enum.Parse(type, text, true);
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Finds a component type by full or short name in every loaded assembly.</summary>
        internal static Type FindComponentType(string name)
        {
            if (typesByName.TryGetValue(name, out var found)) return found;
            var candidates = new List<Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                candidates.AddRange(types.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                                                     && (t.FullName == name || t.Name == name)));
            }
            found = candidates.FirstOrDefault(t => t.FullName == name) ?? candidates.FirstOrDefault();
            if (found != null) typesByName[name] = found;
            return found;
        }

        /// <summary>The file for a resource path with the given extension; the exact path first, then ignoring case.</summary>
        static string FindFile(string path, string extension)
        {
            var exact = Path.Combine(Root, path + extension);
            if (File.Exists(exact)) return exact;
            if (!Directory.Exists(Root)) return null;
            string dir = Root;
            var parts = (path + extension).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                bool last = i == parts.Length - 1;
                var entries = last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir);
                dir = entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return dir;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            path = (path ?? "").Replace('\\', '/').Trim().Trim('/');
            var dir = Path.Combine(Root, path);
            var result = new List<Object>();
            if (!Directory.Exists(dir))
            {
                var single = Load(path, type);
                if (single != null && FindAnyFile(path)) result.Add(single);
                return result.ToArray();
            }
            var names = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(Root.Length).Replace('\\', '/').Trim('/'))
                .Select(f => f.Contains('.') && f.LastIndexOf('.') > f.LastIndexOf('/') ? f.Substring(0, f.LastIndexOf('.')) : f)
                .Distinct().OrderBy(f => f, StringComparer.Ordinal);
            // For a type that gets a blank placeholder, each distinct file name (extension
            // dropped) in the folder or below yields one, whatever the file holds; Unity's LoadAll
            // returns only the assets that really are of the requested type.
            foreach (var n in names)
            {
                var asset = Load(n, type);
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        static bool FindAnyFile(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            return Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length > 0;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }
    }

    /// <summary>A Resources.LoadAsync in progress; the stand-in loads at once.</summary>
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public partial class TextAsset
    {
        byte[] data = new byte[0];

        public TextAsset() { }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes => data;
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() { return text; }
    }
}
