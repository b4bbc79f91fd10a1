// Stand-in for Unity's PlayerPrefs, JsonUtility and Resources: written from this project's callers, not the real code.
// PlayerPrefs live in PlayerPrefs.json under Application.persistentDataPath; JsonUtility hands the work to
// Newtonsoft.Json with Unity's field rules; Resources serves objects the host registers and files under Resources.Root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // One value per key, of one type: setting a key of another type replaces it.
        class Store
        {
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
        }

        const string FileName = "PlayerPrefs.json";
        static readonly object gate = new object();
        static Store store;
        static string loadedFrom;

        static PlayerPrefs()
        {
            EngineLoop.OnReset += () => { lock (gate) { store = null; loadedFrom = null; } };
        }

        static string FilePath(string folder)
        {
            return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, FileName);
        }

        // Loads lazily, and again when persistentDataPath has changed since the last load.
        static Store Current()
        {
            string folder = Application.persistentDataPath;
            if (store != null && loadedFrom == folder) return store;
            store = new Store();
            loadedFrom = folder;
            string file = FilePath(folder);
            if (file != null && File.Exists(file))
            {
                try
                {
                    store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message);
                    store = new Store();
                }
            }
            return store;
        }

        static void Write()
        {
            string file = FilePath(loadedFrom);
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            string temp = file + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(store, Formatting.Indented));
            File.Move(temp, file, true);
        }

        static void Set<T>(string key, T value, Func<Store, Dictionary<string, T>> pick)
        {
            lock (gate)
            {
                var s = Current();
                s.Strings.Remove(key);
                s.Ints.Remove(key);
                s.Floats.Remove(key);
                pick(s)[key] = value;
                // Writes the file on every set, whereas Unity keeps changes in memory until
                // PlayerPrefs.Save is called or the application quits.
                Write();
            }
        }

        static T Get<T>(string key, T defaultValue, Func<Store, Dictionary<string, T>> pick)
        {
            lock (gate)
            {
                return pick(Current()).TryGetValue(key, out T v) ? v : defaultValue;
            }
        }

        public static void SetString(string key, string value) { Set(key, value ?? "", s => s.Strings); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue, s => s.Strings); }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                var s = Current();
                return s.Strings.ContainsKey(key) || s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key);
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Current();
                store = new Store();
                Write();
            }
        }
    }

    public static class JsonUtility
    {
        // Unity's rules: fields only; public ones and [SerializeField] non-public ones, inherited too;
        // not static, readonly, const or [NonSerialized]; only types Unity can serialize.
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                // Base-most first, stopping at the engine's own Object classes (their state is not the script's).
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly) break;
                    chain.Insert(0, t);
                }
                var members = new List<MemberInfo>();
                foreach (var t in chain)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!CanSerialize(f.FieldType)) continue;
                        members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                return p;
            }

            static bool CanSerialize(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
                if (t.IsGenericType || typeof(Object).IsAssignableFrom(t)) return false;
                // [Serializable] classes and structs, and the engine's own value types (Vector3, Color ...).
                return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
            }

            static bool IsElement(Type t)
            {
                return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && CanSerialize(t);
            }
        }

        static readonly IContractResolver resolver = new FieldResolver();

        static JsonSerializerSettings Settings(bool pretty)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = resolver,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                Formatting = pretty ? Formatting.Indented : Formatting.None,
            };
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        }

        // Fields present in the JSON are overwritten (lists and nested objects replaced); the others keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false));
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The folder that plays Unity's Resources folders.
        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        // The host registers objects (prefabs) under a path; they win over files.
        public static void Register(string path, Object obj)
        {
            registered[Normalize(path)] = obj;
        }

        public static T Load<T>(string path) where T : Object
        {
            // Only the single file found for the path is tried, so a file of another kind gives
            // null here, whereas Unity's Load<T> looks for an asset of type T among those at that
            // path.
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            string key = Normalize(path);
            if (key.Length == 0) return null;
            if (registered.TryGetValue(key, out Object obj)) return obj;

            string file = FindFile(key);
            if (file == null) return null;
            if (loaded.TryGetValue(file, out obj) && obj != null) return obj;
            obj = LoadFile(file);
            if (obj != null) loaded[file] = obj;
            return obj;
        }

        // The file named by the last segment (any extension Load understands) in the folder named by the others;
        // names match without regard to case, as on the editor's platforms.
        static string FindFile(string key)
        {
            string dir = Root;
            string[] parts = key.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.EnumerateDirectories(dir)
                    .FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            string name = parts[parts.Length - 1];
            return Directory.EnumerateFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .Where(f => Kind(f) != null)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        static string Kind(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json":
                case ".txt":
                    return "text";
                case ".mat":
                    return "material";
                // Only .json and .txt become TextAssets here, while Unity also loads .bytes, .xml,
                // .csv and other text extensions as TextAssets, so such files give null in this
                // stub.
                default:
                    return null;
            }
        }

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object obj;
            if (Kind(file) == "material")
            {
                // The file's contents are never read, so the Material carries only its name,
                // whereas Unity loads the material asset with its shader and properties.
                obj = new Material(name);
            }
            else
            {
                byte[] bytes = File.ReadAllBytes(file);
                string text;
                using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                    text = reader.ReadToEnd();
                obj = new TextAsset(text);
            }
            obj.name = name;
            return obj;
        }
    }
}
