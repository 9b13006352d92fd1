// Stand-in for Unity's AssetBundle: a bundle file is plain JSON listing its assets (prefabs described
// by their objects, components and serialized field values; blank textures), built into engine
// objects the first time each is loaded.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// The file holds { "assets": { "Assets/Path/Name.ext": entry, ... } }. An entry is a texture
    /// ({ "texture": true, "width": 512, "height": 512 }) or else a prefab object: { "name", "tag",
    /// "localPosition", "localEulerAngles", "components": [ { "type", "fields" } ], "children": [ ... ] },
    /// every key optional. A field that holds an engine object (or a list or array of them) names it
    /// by a path: "." is the prefab's root, "Body/Paint" a child below it, and a path starting
    /// with "Assets/" another asset of the same bundle.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private static readonly UnityFieldsResolver resolver = new UnityFieldsResolver();
        private static Dictionary<string, Type> componentTypes;

        private readonly Dictionary<string, JProperty> entries = new Dictionary<string, JProperty>();
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private AssetBundle(string file, JObject assets)
        {
            name = Path.GetFileName(file);
            foreach (JProperty asset in assets.Properties())
                entries[asset.Name.ToLowerInvariant()] = asset;
        }

        /// <summary>
        /// Null, with an error, when the file is missing.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var root = JObject.Parse(File.ReadAllText(path));
            return new AssetBundle(path, (JObject)root["assets"]);
        }

        /// <summary>
        /// The bundle is read on the next frame.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(path);
        }

        /// <summary>
        /// Unity's lowercase "assets/..." paths.
        /// </summary>
        public string[] GetAllAssetNames()
        {
            return entries.Keys.ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        /// <summary>
        /// The asset at that path (any case), built once and then shared; null when the bundle has no
        /// such asset or it is not of the type asked for. For a component type, a prefab's root gives
        /// its component of that type.
        /// </summary>
        private Object LoadAsset(string name, Type type)
        {
            string key = name.ToLowerInvariant();
            if (!entries.TryGetValue(key, out JProperty entry))
                return null;
            if (!loaded.TryGetValue(key, out Object asset))
                loaded[key] = asset = Build(Path.GetFileNameWithoutExtension(entry.Name), (JObject)entry.Value);
            if (type.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            return null;
        }

        /// <summary>
        /// With true, the assets loaded from the bundle are destroyed as well; objects instantiated
        /// from them stay.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values)
                    DestroyImmediate(asset);
            }
            loaded.Clear();
            DestroyImmediate(this);
        }

        #region Building

        private Object Build(string assetName, JObject entry)
        {
            if ((bool?)entry["texture"] == true)
                return new Texture2D((int?)entry["width"] ?? 1, (int?)entry["height"] ?? 1) { name = assetName };
            return BuildPrefab(assetName, entry);
        }

        /// <summary>
        /// Builds the whole hierarchy first, then sets the fields, so that paths to any object of the
        /// prefab resolve.
        /// </summary>
        private GameObject BuildPrefab(string assetName, JObject entry)
        {
            var fields = new List<(Component component, JObject values)>();
            GameObject root = Engine.AsAsset(() => BuildObject(entry, assetName, null, fields));
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = resolver,
                Converters = { new ReferenceConverter(this, root) },
                ObjectCreationHandling = ObjectCreationHandling.Replace
            });
            foreach (var (component, values) in fields)
                using (JsonReader reader = values.CreateReader())
                    serializer.Populate(reader, component);
            return root;
        }

        private GameObject BuildObject(JObject node, string defaultName, Transform parent, List<(Component, JObject)> fields)
        {
            var go = new GameObject((string)node["name"] ?? defaultName);
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (node["tag"] != null)
                go.tag = (string)node["tag"];
            if (node["localPosition"] != null)
                go.transform.localPosition = node["localPosition"].ToObject<Vector3>();
            if (node["localEulerAngles"] != null)
                go.transform.localEulerAngles = node["localEulerAngles"].ToObject<Vector3>();

            var added = new List<Component>();
            foreach (JObject c in node["components"] ?? new JArray())
            {
                Type type = ComponentType((string)c["type"]);
                // The transform, or a component the engine already put there, is used as it is.
                Component component = go.GetComponents<Component>().FirstOrDefault(x => x.GetType() == type && !added.Contains(x))
                    ?? go.AddComponent(type);
                added.Add(component);
                if (c["fields"] is JObject values)
                    fields.Add((component, values));
            }
            foreach (JObject child in node["children"] ?? new JArray())
                BuildObject(child, "GameObject", go.transform, fields);
            return go;
        }

        /// <summary>
        /// A component class of the game or the stand-ins, by its simple name ("PlayerInfo").
        /// </summary>
        private static Type ComponentType(string typeName)
        {
            componentTypes ??= typeof(AssetBundle).Assembly.GetTypes()
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            return componentTypes[typeName];
        }

        /// <summary>
        /// Unity's serialized fields: public or [SerializeField], not static, not [NonSerialized],
        /// from the class and its bases; no properties.
        /// </summary>
        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                // A component is filled field by field even when it is enumerable (Transform).
                if (typeof(Component).IsAssignableFrom(objectType))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var names = new HashSet<string>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && names.Add(f.Name))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }
        }

        /// <summary>
        /// Reads a reference to an engine object from its path string.
        /// </summary>
        private sealed class ReferenceConverter : JsonConverter
        {
            private readonly AssetBundle bundle;
            private readonly GameObject root;

            public ReferenceConverter(AssetBundle bundle, GameObject root)
            {
                this.bundle = bundle;
                this.root = root;
            }

            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                string path = (string)reader.Value;
                Object target;
                if (path.StartsWith("assets/", StringComparison.OrdinalIgnoreCase))
                {
                    target = bundle.LoadAsset(path, objectType);
                }
                else
                {
                    Transform t = path == "." ? root.transform : root.transform.Find(path);
                    target = t == null ? null
                        : objectType == typeof(GameObject) ? t.gameObject
                        : typeof(Component).IsAssignableFrom(objectType) ? t.GetComponent(objectType)
                        : null;
                }
                return target ?? throw new JsonSerializationException("No " + objectType.Name + " at '" + path + "', for " + reader.Path + ".");
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        #endregion
    }

    /// <summary>
    /// Completes on the next frame, when the bundle file is read.
    /// </summary>
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly string path;
        private AssetBundle bundle;

        internal AssetBundleCreateRequest(string path)
        {
            this.path = path;
            Engine.NextFrame(Load);
        }

        public AssetBundle assetBundle => bundle;

        private void Load()
        {
            bundle = AssetBundle.LoadFromFile(path);
            Complete();
        }
    }
}
