// Stand-in for the Unity engine (not the engine itself): Resources, JsonUtility and the serializer.
// Resources.Load reads Resources/NAME.json (src/Resources, copied to the output) into an asset of
// the asked type, or of the type its "m_Script" names; a name with no file gives a blank
// placeholder of that type. Same name, same object. JsonUtility writes public and
// [SerializeField] fields, no properties, through Newtonsoft.Json; a reference to an asset is
// written as the asset's name and read back through Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out var asset)) return asset;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            JObject json = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
            var script = (string)json?["m_Script"];
            if (script != null) type = typeof(Resources).Assembly.GetTypes().First(t => t.Name == script);
            type = type ?? typeof(Object);
            asset = type == typeof(GameObject) ? new GameObject(path, true) : (Object)Activator.CreateInstance(type, true);
            asset.name = path;
            loaded[path] = asset;
            if (json != null) JsonConvert.PopulateObject(json.ToString(), asset, JsonUtility.settings);
            return asset;
        }
    }

    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Serializer(),
            Converters = { new AssetReference() },
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }

        /// <summary>Empty input gives null; JSON that does not parse throws an ArgumentException, as in Unity.</summary>
        public static object FromJson(string json, Type type)
        {
            try { return JsonConvert.DeserializeObject(json, type, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
    }

    /// <summary>Unity's rule for what is serialized: public and [SerializeField] fields.</summary>
    public class Serializer : DefaultContractResolver
    {
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) yield return f;
                }
            }
        }

        /// <summary>A null List, UnityEvent or AnimationCurve field of a new component is created empty.</summary>
        internal static void FillEmpty(Component component)
        {
            foreach (var f in Fields(component.GetType()))
            {
                var t = f.FieldType;
                bool empty = (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    || typeof(Events.UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve);
                if (empty && f.GetValue(component) == null) f.SetValue(component, Activator.CreateInstance(t));
            }
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            return Fields(objectType).Cast<MemberInfo>().ToList();
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }
    }

    /// <summary>An asset reference as the asset's name.</summary>
    class AssetReference : JsonConverter
    {
        public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var asset = (Object)value;
            if (asset == null) writer.WriteNull();
            else writer.WriteValue(asset.name);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, objectType) : null;
        }
    }
}
