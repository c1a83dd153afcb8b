// Stand-in for the Unity engine: a prefab asset shipped under Resources as JSON, for a view whose code needs
// more than a blank object gives (a list of its parts, a part pointing back at the view). An object is
// {"components": {"TypeName": {field: value}}, "children": {"name": object}, "active": false (a template),
// "blank": false (holds only what it lists)}; a field holding an object or a
// component takes the path of an object of the prefab ("" is the prefab itself). Fields left out are filled as
// a blank prefab's are.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Prefab
    {
        internal static GameObject Build(string name, string json)
        {
            var root = new GameObject(name, true, true);
            var made = new List<(Component component, JObject fields)>();
            Make(root, JObject.Parse(json), made);
            var serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new Resources.SerializedFieldResolver(), Converters = { new PathConverter(root) } });
            foreach (var (component, fields) in made)
                using (var reader = fields.CreateReader()) serializer.Populate(reader, component);
            foreach (var (component, _) in made)
                Blank.FillFields(component, component.gameObject);
            return root;
        }

        static void Make(GameObject go, JObject node, List<(Component, JObject)> made)
        {
            if (node["active"] is JValue active) go.SetActiveRaw((bool)active);
            if (node["children"] is JObject children)
                foreach (var child in children.Properties())
                {
                    var childGo = new GameObject(child.Name, child.Value["blank"]?.Value<bool>() ?? true, true);
                    childGo.transform.SetParentRaw(go.transform);
                    Make(childGo, (JObject)child.Value, made);
                }
            if (node["components"] is JObject components)
                foreach (var entry in components.Properties())
                {
                    var type = Blank.ConcreteTypes(typeof(Component)).FirstOrDefault(t => t.Name == entry.Name)
                        ?? throw new ArgumentException("prefab " + go.name + ": no component class " + entry.Name);
                    var component = (Component)Activator.CreateInstance(type, true);
                    go.AttachComponent(component);
                    made.Add((component, (JObject)entry.Value));
                }
        }

        sealed class PathConverter : JsonConverter
        {
            readonly GameObject _root;
            public PathConverter(GameObject root) => _root = root;

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var go = _root;
                foreach (var part in ((string)reader.Value).Split('/').Where(p => p.Length > 0))
                    go = go.transform.Children.First(t => t.name == part).gameObject;
                return objectType == typeof(GameObject) ? go : (object)go.GetComponent(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
