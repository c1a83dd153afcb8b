/*
 * Push reuses a hidden view kept under its "layer/name" key or creates a new one, records an
 * Entry, tells the view that was on top it is now in the background, and then shows the new view
 * with the given parameters or a pooled empty set. Close removes the entry, hides and keeps the
 * view, and brings the next top view to the foreground only when the closed one was on top.
 * ChangeScene finalizes the current SceneController, hides every open view, and stores the scene
 * name and parameters. OnSceneLoaded, hooked to SceneManager.sceneLoaded, then uses those values
 * to initialize the new scene's controller.
 */
using System;
using System.Collections.Generic;
using BaseFrame;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorteTor
{
    /// <summary>
    /// Keeps the views on screen in three layers (pages, popups, system popups), each a stack. A
    /// view is its prefab "Ui/{layer}/{name}" instantiated under the layer's root (a canvas drawn
    /// above the layers before it); its component is
    /// the type asked for, else the one the prefab carries ("UiViews" names it where the class isn't
    /// named after the prefab). The top view is the last one of the highest layer that has any.
    /// A closed view is hidden and kept, and the next push of its name shows it again (its Awake
    /// ran once); the navigation lives across scenes, so do the views it keeps. Changing the scene
    /// closes every view and hands the parameters to the new scene's SceneController.
    /// </summary>
    public class FlowNavigation : MonoBehaviourSingleton<FlowNavigation>
    {
        /// <summary>
        /// The order matters: GetTop walks from System down to Page by value, and GetLayerRoot uses
        /// the value as the canvas sortingOrder (Page 0, Popup 1, System 2).
        /// </summary>
        public enum UiLayer
        {
            Page,
            Popup,
            System,
        }

        /// <summary>
        /// One record per open view; the same name may be open more than once, so Get returns the
        /// latest.
        /// </summary>
        private class Entry
        {
            public string Name;
            public UiLayer Layer;
            public ViewController View;
        }

        /// <summary>
        /// Open views of all layers in push order; a layer's top view is its last entry here.
        /// </summary>
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<UiLayer, Transform> _layerRoots = new Dictionary<UiLayer, Transform>();
        /// <summary>
        /// Keyed "Layer/Name", the same key Push looks up; holds at most one hidden view per key.
        /// </summary>
        private readonly Dictionary<string, ViewController> _closedViews = new Dictionary<string, ViewController>();
        /// <summary>
        /// Filled from the "UiViews" resource on the first FindViewType call.
        /// </summary>
        private Dictionary<string, string> _viewClassNames;
        private Camera _uiCamera;

        /// <summary>
        /// Set by ChangeScene and read and cleared by OnSceneLoaded.
        /// </summary>
        private string _loadingSceneName;
        private Parameters _sceneParameters;

        protected override void Awake()
        {
            base.Awake();
            // Unsubscribed in OnDestroy, so a destroyed instance is not called on later scene
            // loads.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        public T Push<T>(UiLayer layer, string name, Parameters parameters, ViewController.HideCompleteDelegate onHideComplete = null) where T : ViewController
        {
            return (T)Push(layer, name, typeof(T), parameters, onHideComplete);
        }

        public ViewController Push(UiLayer layer, string name, Type viewType, Parameters parameters, ViewController.HideCompleteDelegate onHideComplete = null)
        {
            ViewController view;
            string key = layer + "/" + name;
            // A kept view is reused only if it is still alive and fits the requested type; a null
            // viewType accepts any view. Otherwise the kept one stays and a new view is created.
            if (_closedViews.TryGetValue(key, out view) && view != null && (viewType == null || viewType.IsInstanceOfType(view)))
            {
                _closedViews.Remove(key);
                // Moves the view to the end of its layer root so it draws above its siblings.
                view.transform.SetAsLastSibling();
            }
            else
            {
                view = Create(layer, name, viewType);
            }

            // Read before adding, so this is the view being covered. It can sit on a lower layer:
            // pushing a popup over a page backgrounds the page.
            Entry below = GetTop();
            _entries.Add(new Entry { Name = name, Layer = layer, View = view });
            // Set before Show so the callback is in place for the whole time the view is shown.
            view.OnHideCompleteCallback = onHideComplete;

            if (below != null)
                below.View.OnBackground(name);

            if (parameters != null)
            {
                view.Show(parameters);
            }
            else
            {
                // The empty set goes back to the pool right after Show, so a view must not keep a
                // reference to it.
                Parameters empty = FlowNavigationHelper.SpawnParam();
                view.Show(empty);
                FlowNavigationHelper.DespawnParam(empty);
            }

            return view;
        }

        public void Pop(ViewController view)
        {
            // Unknown views are ignored.
            Entry entry = _entries.Find(e => e.View == view);
            if (entry == null)
                return;

            Close(entry);
        }

        public void Pop(UiLayer layer)
        {
            // Closes the latest view of that layer even when views of a higher layer are open.
            Entry entry = _entries.FindLast(e => e.Layer == layer);
            if (entry == null)
                return;

            Close(entry);
        }

        /// <summary>
        /// The back key goes to the top view, unless that view refuses it.
        /// </summary>
        public void BackKey()
        {
            Entry top = GetTop();
            if (top == null)
                return;

            // When the top view refuses, nothing else receives the key.
            if (top.View.IsCloseableAsBackKey())
                top.View.OnBackKey();
        }

        public bool Has(UiLayer layer, string name)
        {
            return _entries.Exists(e => e.Layer == layer && e.Name == name);
        }

        public T Get<T>(UiLayer layer, string name) where T : class
        {
            Entry entry = _entries.FindLast(e => e.Layer == layer && e.Name == name);
            if (entry == null)
                return null;

            // Null also when the open view is not of type T.
            return entry.View as T;
        }

        public void ChangeScene(string sceneName, Parameters parameters)
        {
            // Only a controller that finished initializing is finalized.
            SceneController current = FindObjectOfType<SceneController>();
            if (current != null && current.IsInited)
                current.Finalized();

            // The list is cleared up front and views are hidden from last pushed to first. Close
            // is not used, so no OnForeground calls happen during the change.
            List<Entry> entries = new List<Entry>(_entries);
            _entries.Clear();
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (entries[i].View != null)
                {
                    entries[i].View.Hide();
                    // As in Close, a second view of the same name is destroyed rather than kept.
                    Keep(entries[i]);
                }
            }

            _loadingSceneName = sceneName;
            _sceneParameters = parameters;
            SceneManager.LoadScene(sceneName);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Loads not started by ChangeScene are ignored.
            if (scene.name != _loadingSceneName)
                return;

            // The stored values are cleared before Initialize, so the next ChangeScene starts from
            // nothing.
            Parameters parameters = _sceneParameters;
            _loadingSceneName = null;
            _sceneParameters = null;

            SceneController controller = FindObjectOfType<SceneController>();
            if (controller != null && controller.IsInited == false)
                controller.Initialize(parameters);
        }

        private void Close(Entry entry)
        {
            // Compared before removal, since afterwards GetTop would return a different entry.
            bool wasTop = GetTop() == entry;
            _entries.Remove(entry);

            if (entry.View != null)
            {
                entry.View.Hide();
                Keep(entry);
            }

            if (wasTop)
            {
                // The view now on top receives the closed view's name.
                Entry top = GetTop();
                if (top != null)
                    top.View.OnForeground(entry.Name);
            }
        }

        private ViewController Create(UiLayer layer, string name, Type viewType)
        {
            // For example, layer Popup and name Popup_FishTankBuy load
            // "Ui/Popup/Popup_FishTankBuy".
            GameObject prefab = Resources.Load<GameObject>("Ui/" + layer + "/" + name);
            GameObject go = Instantiate(prefab, GetLayerRoot(layer));
            go.name = name;

            ViewController view = null;
            Type type = viewType ?? FindViewType(layer, name);
            // An explicit type wins. A plain ViewController from the page fallback skips this
            // step, so any ViewController on the prefab is used.
            if (type != null && type != typeof(ViewController))
                view = (ViewController)(go.GetComponent(type) ?? go.AddComponent(type));
            if (view == null)
                view = go.GetComponent<ViewController>() ?? go.AddComponent<ViewController>();
            return view;
        }

        /// <summary>
        /// One closed view of each name is kept; a second is destroyed.
        /// </summary>
        private void Keep(Entry entry)
        {
            string key = entry.Layer + "/" + entry.Name;
            ViewController kept;
            // If a different, living view already holds the key, this one is destroyed. Otherwise
            // it takes the key, replacing a destroyed view or re-storing itself.
            if (_closedViews.TryGetValue(key, out kept) && kept != null && kept != entry.View)
            {
                Destroy(entry.View.gameObject);
                return;
            }

            _closedViews[key] = entry.View;
        }

        private Entry GetTop()
        {
            // The System layer is checked first, then Popup, then Page.
            for (int layer = (int)UiLayer.System; layer >= (int)UiLayer.Page; layer--)
            {
                Entry entry = _entries.FindLast(e => e.Layer == (UiLayer)layer);
                if (entry != null)
                    return entry;
            }
            return null;
        }

        private Transform GetLayerRoot(UiLayer layer)
        {
            Transform root;
            // The null check also catches a root that was destroyed, which is then rebuilt.
            if (_layerRoots.TryGetValue(layer, out root) && root != null)
                return root;

            root = new GameObject(layer.ToString()).transform;
            root.SetParent(transform, false);
            Canvas canvas = root.gameObject.AddComponent<Canvas>();
            canvas.sortingOrder = (int)layer;
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = GetUiCamera();
            _layerRoots[layer] = root;
            return root;
        }

        /// <summary>
        /// The camera the layers' canvases draw with; views turn 3D positions into UI positions through it.
        /// </summary>
        private Camera GetUiCamera()
        {
            // Created once and shared by all three canvases.
            if (_uiCamera == null)
            {
                _uiCamera = new GameObject("UiCamera").AddComponent<Camera>();
                _uiCamera.orthographic = true;
                _uiCamera.transform.SetParent(transform, false);
            }
            return _uiCamera;
        }

        private Type FindViewType(UiLayer layer, string name)
        {
            if (_viewClassNames == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("UiViews");
                // A missing asset gives an empty map, so every prefab name is used as its class
                // name.
                _viewClassNames = asset != null
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text)
                    : new Dictionary<string, string>();
            }

            string className;
            if (_viewClassNames.TryGetValue(name, out className) == false)
                className = name;

            // Only this assembly is searched, and the first type whose simple name matches is
            // used.
            foreach (Type type in typeof(FlowNavigation).Assembly.GetTypes())
            {
                if (type.Name == className && typeof(ViewController).IsAssignableFrom(type))
                    return type;
            }

            Debug.LogWarning("FlowNavigation: no view class for " + name);
            // Without a match, a page gets the plain ViewController and any other layer gets
            // PopupViewController.
            return layer == UiLayer.Page ? typeof(ViewController) : typeof(PopupViewController);
        }
    }
}
