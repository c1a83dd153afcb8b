// Stand-in for the Unity engine: Resources. Resources.Load<T>(path) reads the file under Resources.RootPath
// (settable, which drops what was loaded from the root before; default: found by walking up from
// AppContext.BaseDirectory to a folder holding src/Resources):
// a TextAsset gets the file's content, a ScriptableObject the file's JSON fields on a new instance; anything
// else (prefabs, sprites, textures, atlases, audio) is a blank placeholder, the same one for the same path; a
// prefab shipped as JSON is built from its file (Prefab.cs).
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
        static string _rootPath;
        static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();

        public static string RootPath
        {
            get
            {
                if (_rootPath != null) return _rootPath;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(candidate)) return _rootPath = candidate;
                }
                return _rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            }
            set { if (_rootPath != value) Cache.Clear(); _rootPath = value; }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, null);

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (type == null) type = file != null && !IsPrefabPath(path) ? typeof(TextAsset) : typeof(GameObject);
            if (Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            Object result = Make(path, type, file);
            if (result != null) Cache[(path, type)] = result;
            return result;
        }

        static Object Make(string path, Type type, string file)
        {
            string name = Path.GetFileName(path.Replace('\\', '/'));
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                if (file != null) JsonConvert.PopulateObject(File.ReadAllText(file), so, Settings);
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = file != null && file.EndsWith(".json") ? Prefab.Build(name, File.ReadAllText(file)) : new GameObject(name, true, true);
                return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                var tex = new Texture2D(2, 2) { name = name };
                if (file != null) tex.LoadImage(File.ReadAllBytes(file));
                return tex;
            }
            if (type == typeof(Sprite))
                return Sprite.Create((Texture2D)Load(path, typeof(Texture2D)), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        /// <summary>An untyped load under Prefabs/ or Ui/ is a prefab (its JSON), else the file's text.</summary>
        static bool IsPrefabPath(string path)
        {
            string p = path.Replace('\\', '/');
            return p.StartsWith("Prefabs/") || p.StartsWith("Ui/");
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string fileName = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == fileName)
                ?? (File.Exists(full) ? full : null);
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { Finished = true };

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new SerializedFieldResolver() };

        /// <summary>Reads the fields Unity would serialize (public, or private with [SerializeField]).</summary>
        internal sealed class SerializedFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Blank.IsSerialized));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
