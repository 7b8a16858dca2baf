/*
 * Stand-in for Unity's data services (UnityEngine): PlayerPrefs in PlayerPrefs.json in the working
 * folder, JsonUtility through Newtonsoft.Json (fields only, public or [SerializeField]), and
 * Resources.LoadAll reading ScriptableObjects from Resources/<path>/*.json beside the program, with a
 * blank placeholder for every asset a file leaves empty.
 */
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
    public static class PlayerPrefs
    {
        private static JObject values;

        private static string FilePath => Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");

        private static JObject Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JToken token) && token.Type == JTokenType.Integer ? (int)token : defaultValue;
        }

        public static void SetInt(string key, int value) => Values[key] = value;

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JToken token) && token.Type == JTokenType.String ? (string)token : defaultValue;
        }

        public static void SetString(string key, string value) => Values[key] = value;

        public static void DeleteKey(string key) => Values.Remove(key);

        /// <summary>
        /// Preferences reach the file only when Save is called; Unity also writes them to disk when
        /// the application quits, which this stub does not do.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, Values.ToString());

        internal static void Reset() => values = null;
    }

    public static class JsonUtility
    {
        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, Settings);

        /// <summary>
        /// This stub deserializes any type through Newtonsoft, including UnityEngine.Object types,
        /// which Unity's JsonUtility.FromJson rejects with an exception.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        internal static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            List<T> assets = new List<T>();
            foreach (string file in Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                ScriptableObject asset = ScriptableObject.CreateInstance(typeof(T));
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                asset.name = name;
                FillPlaceholders(asset, name);
                assets.Add((T)(Object)asset);
            }
            return assets.ToArray();
        }

        // Every asset field left empty gets blank art named after the file.
        private static void FillPlaceholders(object asset, string name)
        {
            // Unity leaves an unassigned reference in a loaded asset null; this stub fills every
            // null Material, Sprite, AudioClip or GameObject field with a blank, so those fields
            // are never null here.
            foreach (FieldInfo field in asset.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.GetValue(asset) != null)
                {
                    continue;
                }
                if (field.FieldType == typeof(Material))
                {
                    field.SetValue(asset, new Material(name));
                }
                else if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(asset, new Sprite(name));
                }
                else if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(asset, new AudioClip(name, 1f));
                }
                else if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(asset, BlankModel(name));
                }
            }
        }

        // a cube with one material and a trigger box collider
        private static GameObject BlankModel(string name)
        {
            GameObject model = Engine.CreatePrefab(name, typeof(MeshRenderer), typeof(BoxCollider));
            model.GetComponent<MeshRenderer>().materials = new[] { new Material(name) };
            model.GetComponent<BoxCollider>().isTrigger = true;
            return model;
        }
    }
}
