// Stand-in for Unity (asset loading and JSON): Resources reads the Resources/ folder beside the program
// (sprites from image files, ScriptableObjects from .json files); JsonUtility serializes through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The asset at path (no extension) under Resources/, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal).Select(LoadFile<T>).FirstOrDefault(a => a != null);
        }

        /// <summary>Every asset of type T in the folder, sorted by file name (ordinal).</summary>
        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(LoadFile<T>).Where(a => a != null).ToArray();
        }

        static T LoadFile<T>(string file) where T : Object
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string key = typeof(T).FullName + "|" + file;
            if (cache.TryGetValue(key, out Object hit)) return (T)hit;
            Object asset = null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (imageExtensions.Contains(ext) && typeof(T).IsAssignableFrom(typeof(Sprite)))
            {
                // The image file is never read: the sprite gets an empty texture and a zero-sized
                // rect, unlike Unity, where a loaded sprite has the image's pixels and size.
                var texture = new Texture2D(0, 0) { name = name };
                asset = Sprite.Create(texture, new Rect(0, 0, 0, 0), new Vector2(0.5f, 0.5f));
            }
            else if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && typeof(T) != typeof(ScriptableObject))
            {
                asset = ScriptableObject.CreateInstance(typeof(T));
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            if (asset == null) return null;
            asset.name = name;
            return (T)(cache[key] = asset);
        }

        internal static void ClearCache() => cache.Clear();
    }

    /// <summary>JSON of fields only (all instance fields, private and inherited too, but not [NonSerialized],
    /// readonly or references to scene objects), with shared objects kept shared and no constructor needed.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Objects reached more than once are written once and then referenced by id, unlike
        /// Unity's JsonUtility, which writes a plain class field inline as its own copy each time.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        class FieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// Every private field is taken, with or without [SerializeField], unlike Unity's
            /// JsonUtility, which takes only public fields and private ones marked
            /// [SerializeField].
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(flags))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && !(typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(ScriptableObject).IsAssignableFrom(f.FieldType))
                            && !fields.Any(m => m.Name == f.Name))
                            fields.Add(f);
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                property.Ignored = false;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => Engine.NewInstance(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }
}
