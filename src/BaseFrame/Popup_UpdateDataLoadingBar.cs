/*
 * A slimmer progress display for the same update flow. It has no confirmation step, so Open flags
 * the app as updating right away. Each AddUpdateCount moves the slider, and when the item count is
 * reached the display hides and starts the loading stepper. Sizes are stored as in the popup
 * variant, but only the item count drives the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BaseFrame;

namespace BaseFrame {
    public class Popup_UpdateDataLoadingBar : MonoBehaviour, IXUpdateProgress {

        [SerializeField] private Slider sliderBar;

        private ILoadingStepper _loadingStepper;
        private System.Action m_didOk;
        private float maxUpdateCount;

        private int nowUpdateCount;
        private float totalUpdateDataKbyteSize;

        public void SetActive(bool _isActive) {
            gameObject.SetActive(_isActive);
        }


        public void Open(ILoadingStepper loadingStepper, System.Action _didOk = null) {
            m_didOk = _didOk;
            _loadingStepper = loadingStepper;

            // With no confirmation step, opening marks the update as started immediately.
            SetStartUpdateData();
        }

        public void SetUpdateBarMaxCount(int _max, float _totalUpdateDataByteSize) {
            nowUpdateCount = 0;
            maxUpdateCount = _max;
            totalUpdateDataKbyteSize = (float)_totalUpdateDataByteSize / 1000.0f;
        }

        public void AddUpdateCount() {
            nowUpdateCount++;

            // This is float division: 3 of 4 items sets the slider to 0.75.
            sliderBar.value = nowUpdateCount / maxUpdateCount;
            if (maxUpdateCount <= nowUpdateCount) {
                SetActive(false);
                _loadingStepper.StartLoading();
            }
        }

        private void SetStartUpdateData() {
            BF_Singleton_MonoBehaviour<BF_App>.Instance.isStartUpdateData = true;
        }

        public void OnBtnCancel() {
            ClosePopup();
        }

        public void OnBtnOk() {
            m_didOk.CallSafe();
            SetStartUpdateData();
        }

        private void ClosePopup() {
            SetActive(false);
        }
    }
}
