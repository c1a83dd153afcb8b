using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// A screen (page, popup or a part of one). Show turns it on and starts WaitForRun; Hide turns
    /// it off through OnHideComplete after its closing transition (HIDE_SECONDS, during which what
    /// the view started still runs), which ends WaitForRun if no value was set. The navigation
    /// tells the view on top when another view comes above it (OnBackground) and when the view above
    /// it closes (OnForeground), with that view's name.
    /// </summary>
    public class ViewController : MonoBehaviour
    {
        public delegate void HideCompleteDelegate();

        public bool IsVisible { get; private set; }

        public WaitForTask<int> WaitForRun { get; private set; }

        public HideCompleteDelegate OnHideCompleteCallback { get; set; }

        private const float HIDE_SECONDS = 0.3f;
        private Coroutine _hiding;

        public void Show()
        {
            Show(null);
        }

        public virtual void Show(Parameters parameters)
        {
            if (_hiding != null)
                StopCoroutine(_hiding);
            _hiding = null;
            gameObject.SetActive(true);
            IsVisible = true;

            if (WaitForRun == null || WaitForRun.IsRunning == false)
                WaitForRun = new WaitForTask<int>(true);
        }

        public virtual void Hide()
        {
            IsVisible = false;
            if (gameObject.activeInHierarchy)
                _hiding = StartCoroutine(HideTransition());
            else
                OnHideComplete();
        }

        private System.Collections.IEnumerator HideTransition()
        {
            yield return new WaitForSecondsRealtime(HIDE_SECONDS);
            _hiding = null;
            OnHideComplete();
        }

        protected virtual void OnHideComplete()
        {
            gameObject.SetActive(false);

            if (WaitForRun != null && WaitForRun.IsRunning)
                WaitForRun.Done();

            HideCompleteDelegate callback = OnHideCompleteCallback;
            OnHideCompleteCallback = null;
            if (callback != null)
                callback();
        }

        /// <summary>
        /// Whether the back key may reach OnBackKey while this view is on top.
        /// </summary>
        public virtual bool IsCloseableAsBackKey()
        {
            return true;
        }

        public virtual void OnBackKey()
        {
            DorteTor.FlowNavigationHelper.Pop(this);
        }

        public virtual void OnBackground(string foregroundName)
        {
        }

        public virtual void OnForeground(string closedName)
        {
        }
    }
}
