// Stand-in for the Unity engine: GameObject (components, activation, search of the live objects).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> ComponentList = new List<Component>();
        internal bool _dontDestroy;
        internal bool _blank;   // stands for a missing scene object or prefab: lacking parts are made on demand
        internal bool _asset;   // a prefab template: not in the scene, no callbacks
        bool _active = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool blank, bool asset)
        {
            this.name = name;
            _blank = blank;
            _asset = asset;
            // Every object made here gets a RectTransform as its transform, whereas in Unity a
            // plain new GameObject gets an ordinary Transform.
            _transform = new RectTransform();
            _transform.Attach(this);
            ComponentList.Add(_transform);
            if (!asset) All.Add(this);
        }

        /// <summary>A blank object (stands for a missing scene object): GetComponent adds what it lacks, Find makes missing children.</summary>
        public static GameObject CreateBlank(string name) => new GameObject(name, true, false);

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        public bool isStatic { get; set; }
        public Scene scene => _dontDestroy || _transform.root.gameObject._dontDestroy ? SceneManager.DontDestroyScene : SceneManager.GetActiveScene();
        public bool CompareTag(string t) => tag == t;
        internal bool IsLive => !_asset && !_destroyed;
        internal void SetActiveRaw(bool v) => _active = v;
        internal void MakeAsset()
        {
            _asset = true;
            All.Remove(this);
            foreach (var c in _transform.Children) c.gameObject.MakeAsset();
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            bool now = activeInHierarchy;
            if (was != now && !_asset) PlayerLoop.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            var c = Blank.Create(type, this);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.Attach(this);
            ComponentList.Add(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            // Unlike Unity, where GetComponent only finds a component and never adds one, a blank
            // object that lacks the type gets one added here, so on a blank the call returns a new
            // component instead of null.
            if (!_blank || type.ContainsGenericParameters) return null;
            if (type.IsAbstract || type.IsInterface) type = ConcreteNamedAsThis(type);
            return type != null && typeof(Component).IsAssignableFrom(type) ? AddComponent(type) : null;
        }

        /// <summary>For a blank prefab asked for an abstract type: the concrete component class named as the object (else, for an engine type, the first).</summary>
        Type ConcreteNamedAsThis(Type baseType)
        {
            string n = name.Replace("(Clone)", "").Trim();
            var all = Blank.ConcreteTypes(baseType);
            return all.FirstOrDefault(t => t.Name == n) ?? (baseType.Assembly == typeof(GameObject).Assembly ? all.FirstOrDefault() : null);
        }

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => ComponentList.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Tree(includeInactive))
                foreach (var c in go.ComponentList)
                    if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return _blank ? GetComponent(type) : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Tree(includeInactive).SelectMany(g => g.ComponentList).Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        /// <summary>
        /// Parents that are inactive are searched too here; Unity's overload without
        /// includeInactive leaves out components on inactive objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.ComponentList)
                    if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }
        /// <summary>
        /// includeInactive is ignored, so components on inactive parents are always included,
        /// whereas Unity leaves them out when it is false.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in _transform.Children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive))
                    yield return g;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        /// <summary>
        /// options is ignored, so nothing is reported when no component has the method, unlike
        /// Unity, which logs an error for RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var c in ComponentList.ToArray())
                if (c is MonoBehaviour) Messages.Call(c, methodName, value);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var go in Tree(false).ToArray()) go.SendMessage(methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in All.ToArray())
                    if (root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy)
                    {
                        var t = root.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return All.FirstOrDefault(g => g.name == name && !g._destroyed && g.activeInHierarchy);
        }

        internal void RemoveComponent(Component c)
        {
            if (c._destroyed) return;
            PlayerLoop.EndComponent(c, activeInHierarchy);
            c._destroyed = true;
            ComponentList.Remove(c);
        }

        internal void DestroyTree()
        {
            if (_destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (var child in _transform.Children.ToArray()) child.gameObject.DestroyTree();
            foreach (var c in ComponentList.ToArray())
                if (!(c is Transform)) PlayerLoop.EndComponent(c, wasActive);
            foreach (var c in ComponentList) c._destroyed = true;
            _transform.SetParentRaw(null);
            _destroyed = true;
            All.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
