/*
 * Drives a data-update popup in two stages: first it asks the user to confirm a download of a
 * given size, then it shows a progress bar that moves forward once per finished item. The caller
 * sets the item count and byte total with SetUpdateBarMaxCount, opens the popup with Open, and
 * calls AddUpdateCount for each item. The OK button switches the view to its downloading state and
 * runs the caller's callback. When the count reaches the maximum, the popup hides itself and hands
 * control to the loading stepper. OpenPopup is a plain-message variant that stores no stepper.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BaseFrame;

namespace BaseFrame {
    public class Popup_UpdateData : MonoBehaviour, IXUpdateProgress {
        [SerializeField] private Button btnOk;
        [SerializeField] private GameObject barObj;
        [SerializeField] private Image bar;
        [SerializeField] private Text txtBarProgressInfo;
        [SerializeField] private Text txtInfo;
        private ILoadingStepper _loadingStepper;
        private System.Action m_didOk;
        /// <summary>
        /// maxUpdateCount is a float, so nowUpdateCount / maxUpdateCount divides in floating point
        /// instead of truncating to 0.
        /// </summary>
        private float maxUpdateCount, totalUpdateDataKbyteSize;
        private int nowUpdateCount;

        public void SetActive(bool _isActive) {
            gameObject.SetActive(_isActive);
        }

        public void OpenPopup(string info, System.Action _didOk = null) {
            txtInfo.text = info;
            m_didOk = _didOk;
            SetActive(true);
        }

        public void Open(ILoadingStepper loadingStepper, System.Action _didOk = null) {
            BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pop_Open);
            m_didOk = _didOk;
            _loadingStepper = loadingStepper;

            string strMessage = BF_Singleton<BF_Localization>.Instance.GetText("Update_DownloadFile", eTextCategory.Update);
            // Reads the size stored by SetUpdateBarMaxCount, so that call must come first;
            // otherwise the prompt shows the previous size, or zero.
            string strData = string.Format(strMessage, string.Format("{0:f1}", totalUpdateDataKbyteSize) + "KB");

            txtInfo.text = strData;
            barObj.SetActive(false);
            btnOk.gameObject.SetActive(true);
        }

        public void SetUpdateBarMaxCount(int _max, float _totalUpdateDataByteSize) {
            nowUpdateCount = 0;
            maxUpdateCount = _max;
            // Converts bytes to kilobytes at 1000 per KB: 2,500,000 bytes becomes 2500.0 KB.
            totalUpdateDataKbyteSize = (float)_totalUpdateDataByteSize / 1000.0f;
        }

        public void AddUpdateCount() {
            nowUpdateCount++;

            // With 4 items and 2500 KB, the third call gives a fill of 0.75 and the label
            // "(1875.0KB / 2500.0KB)". The fourth call closes the popup and starts loading.
            bar.fillAmount = nowUpdateCount / maxUpdateCount;
            txtBarProgressInfo.text = string.Format("({0}KB / {1}KB)", string.Format("{0:f1}", totalUpdateDataKbyteSize * bar.fillAmount), string.Format("{0:f1}", totalUpdateDataKbyteSize));
            if (maxUpdateCount <= nowUpdateCount) {
                SetActive(false);
                _loadingStepper.StartLoading();
            }
        }

        private void SetStartUpdateData() {
            // Sets the app-wide update flag, then swaps the OK button for the progress bar and the
            // downloading text.
            BF_Singleton_MonoBehaviour<BF_App>.Instance.isStartUpdateData = true;
            btnOk.gameObject.SetActive(false);
            barObj.SetActive(true);
            txtInfo.text = BF_Singleton<BF_Localization>.Instance.GetText("Update_Downloading", eTextCategory.Update);
        }

        public void OnBtnCancel() {
            ClosePopup();
        }

        public void OnBtnOk() {
            // The view switches to downloading only when a stepper was stored through Open;
            // otherwise only the callback runs.
            if (_loadingStepper != null)
                SetStartUpdateData();
            m_didOk.CallSafe();
        }

        private void ClosePopup() {
            BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_UI_Pop_Close);
            SetActive(false);
        }
    }
}
