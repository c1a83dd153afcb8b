// Stand-in for the Unity engine: cameras, canvases, renderers, animators, colliders and particles,
// holding their values (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.All)
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                        foreach (var c in go.ComponentList) if (c is Camera cam && cam.enabled) return cam;
                // With no enabled camera tagged MainCamera, this falls back to any Camera found,
                // unlike Unity, where main is then null.
                return Object.FindObjectOfType<Camera>();
            }
        }
        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public float nearClipPlane { get; set; } = 0.3f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }

        // A perspective camera looking along its forward axis; viewport (0..1, 0..1, distance).
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = transform.InverseTransformPoint(p);
            if (orthographic)
                return new Vector3(0.5f + v.x / (2 * orthographicSize * aspect), 0.5f + v.y / (2 * orthographicSize), v.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Math.Max(v.z, 1e-4f);
            return new Vector3(0.5f + v.x / (2 * h * aspect), 0.5f + v.y / (2 * h), v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 vp)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * vp.z;
            return transform.TransformPoint(new Vector3((vp.x - 0.5f) * 2 * h * aspect, (vp.y - 0.5f) * 2 * h, vp.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 vp = WorldToViewportPoint(p);
            return new Vector3(vp.x * Screen.width, vp.y * Screen.height, vp.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 sp) => ViewportToWorldPoint(new Vector3(sp.x / Screen.width, sp.y / Screen.height, sp.z));
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            localPoint = rect.InverseTransformPoint(world);
            // Always true here, while Unity returns false when the screen point's ray misses the
            // rectangle's plane.
            return true;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { if (source != null) { foreach (var p in source._props) _props[p.Key] = p.Value; color = source.color; name = source.name; } }
        /// <summary>
        /// Unity's color reads and writes the material's _Color property, but here it is kept apart
        /// from the values given to SetColor.
        /// </summary>
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetVector(string name, Vector4 value) => _props[name] = value;
        public Vector4 GetVector(string name) => _props.TryGetValue(name, out var v) ? (Vector4)v : Vector4.zero;
        public void SetFloat(string name, float value) => _props[name] = value;
        public float GetFloat(string name) => _props.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetColor(string name, Color value) => _props[name] = value;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; } = new Material();
        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get { if (_material == null) { _material = new Material(sharedMaterial); sharedMaterial = _material; } return _material; }
            set { _material = value; sharedMaterial = value; }
        }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }
        /// <summary>
        /// An index past the end grows the array here, while Unity reports the index as out of
        /// bounds and leaves positionCount unchanged.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { if (index >= _positions.Length) positionCount = index + 1; _positions[index] = position; }
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
        public bool Intersects(Bounds o) { Vector3 a = min, b = max, c = o.min, d = o.max; return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z; }
        public void Encapsulate(Vector3 p) { Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p); center = (a + b) * 0.5f; size = b - a; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// The size is the scaled box with its rotation ignored, while Unity's bounds enclose the
        /// rotated box.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        internal float Start;
        public float length => 1f;
        /// <summary>
        /// These are the seconds since Play, ignoring Animator.speed and any real clip length,
        /// while Unity divides the elapsed time by the clip's length.
        /// </summary>
        public float normalizedTime => Time.time - Start;
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(Name ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + (Name ?? ""));
        public bool IsName(string name) => Name != null && (name == Name || name == "Base Layer." + Name);
    }

    /// <summary>Holds the state played and the parameters set; each state's clip counts as one second long.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        AnimatorStateInfo _state;
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) =>
            _state = new AnimatorStateInfo { Name = stateName, Start = Time.time - normalizedTime };
        /// <summary>
        /// The layer index is ignored, so one state serves every layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;
        /// <summary>
        /// A trigger stays set until ResetTrigger or Rebind, while in Unity a transition that uses
        /// it clears it.
        /// </summary>
        public void SetTrigger(string name) => _params[name] = true;
        public void ResetTrigger(string name) => _params.Remove(name);
        public void SetBool(string name, bool value) => _params[name] = value;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => _params[name] = value;
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => _params[name] = value;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Rebind() { _params.Clear(); _state = default(AnimatorStateInfo); }
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char ch in name) h = h * 31 + ch; return h; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A blank atlas: every sprite asked for is a blank placeholder of that name.</summary>
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
        public int spriteCount => _sprites.Count;
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            // An unknown name gets a new blank sprite, and later calls return that same one, while
            // Unity returns null for names the atlas lacks.
            if (!_sprites.TryGetValue(name, out var s))
                _sprites[name] = s = Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            return s;
        }
    }
}
