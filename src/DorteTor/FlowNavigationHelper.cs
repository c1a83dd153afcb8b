/*
 * Wraps FlowNavigation.Instance so the game names views by enum. ToString turns each ePageUi,
 * ePopupUi or eScene member into its prefab or scene name, so members must be spelled exactly like
 * the assets under Ui/Page and Ui/Popup or the scene. It also keeps a static stack of reusable
 * Parameters objects that Push borrows from when no parameters are given.
 */
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor
{
    /// <summary>
    /// The game's entry to the navigation: pages by ePageUi, popups by ePopupUi, system popups by
    /// prefab name, scene changes by eScene, and the pool of Parameters.
    /// </summary>
    public static class FlowNavigationHelper
    {
        /// <summary>
        /// Static, so it is shared by every caller for the life of the app.
        /// </summary>
        private static readonly Stack<Parameters> _paramPool = new Stack<Parameters>();

        public static Parameters SpawnParam()
        {
            // Makes a new object only when the pool is empty.
            return _paramPool.Count > 0 ? _paramPool.Pop() : new Parameters();
        }

        public static void DespawnParam(Parameters parameters)
        {
            // The Contains check stops an object from being pooled twice, which would hand the
            // same object to two callers.
            if (parameters == null || _paramPool.Contains(parameters))
                return;

            // Cleared so the next taker starts with no leftover values.
            parameters.Clear();
            _paramPool.Push(parameters);
        }

        public static ViewController PushPage(ePageUi page, Parameters parameters = null, ViewController.HideCompleteDelegate onHideComplete = null)
        {
            // A null view type lets FlowNavigation pick the class from the prefab name or the
            // "UiViews" map.
            return FlowNavigation.Instance.Push(FlowNavigation.UiLayer.Page, page.ToString(), null, parameters, onHideComplete);
        }

        public static T PushPage<T>(ePageUi page, Parameters parameters = null, ViewController.HideCompleteDelegate onHideComplete = null) where T : ViewController
        {
            return FlowNavigation.Instance.Push<T>(FlowNavigation.UiLayer.Page, page.ToString(), parameters, onHideComplete);
        }

        /// <summary>
        /// A page that builds its own scene content (the partner room); it is pushed as any page.
        /// </summary>
        public static ViewController PushCustomPage(ePageUi page, Parameters parameters = null)
        {
            return PushPage(page, parameters);
        }

        public static ViewController PushPopup(ePopupUi popup, Parameters parameters = null)
        {
            // Popups are pushed without a hide-complete callback.
            return FlowNavigation.Instance.Push(FlowNavigation.UiLayer.Popup, popup.ToString(), null, parameters);
        }

        public static T PushPopup<T>(ePopupUi popup, Parameters parameters = null) where T : ViewController
        {
            return FlowNavigation.Instance.Push<T>(FlowNavigation.UiLayer.Popup, popup.ToString(), parameters);
        }

        /// <summary>
        /// The name is the prefab's name under Ui/System.
        /// </summary>
        public static T PushSystem<T>(string name, Parameters parameters = null) where T : ViewController
        {
            return FlowNavigation.Instance.Push<T>(FlowNavigation.UiLayer.System, name, parameters);
        }

        public static void Pop(ViewController view)
        {
            FlowNavigation.Instance.Pop(view);
        }

        public static void Pop(FlowNavigation.UiLayer layer)
        {
            FlowNavigation.Instance.Pop(layer);
        }

        public static void BackKey()
        {
            FlowNavigation.Instance.BackKey();
        }

        public static bool HasPage(ePageUi page)
        {
            // Counts open views only; hidden views kept for reuse do not count.
            return FlowNavigation.Instance.Has(FlowNavigation.UiLayer.Page, page.ToString());
        }

        public static bool HasPopup(ePopupUi popup)
        {
            return FlowNavigation.Instance.Has(FlowNavigation.UiLayer.Popup, popup.ToString());
        }

        public static T GetPageViewController<T>(ePageUi page) where T : class
        {
            return FlowNavigation.Instance.Get<T>(FlowNavigation.UiLayer.Page, page.ToString());
        }

        public static T GetPopupViewController<T>(ePopupUi popup) where T : class
        {
            return FlowNavigation.Instance.Get<T>(FlowNavigation.UiLayer.Popup, popup.ToString());
        }

        public static void ChangeScene(eScene scene, Parameters parameters = null)
        {
            // Scene parameters reach the new scene's SceneController once it loads.
            FlowNavigation.Instance.ChangeScene(scene.ToString(), parameters);
        }
    }
}
