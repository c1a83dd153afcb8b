/*
 * A confirmation popup that shows an explanation text and hides itself when its confirm button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

namespace DorteTor {
    public class Popup_AgreeCompleteInfo : ViewController {

        [SerializeField] private Text _explainLabel;
        [SerializeField] private Button _confirmButton;

        private void Awake() {

            if (_confirmButton != null) {
                // Guarded so that a prefab without a confirm button still loads.
                _confirmButton.onClick.AddListener(OnClickConfirm); // 확인
            }

        }

        private void OnClickConfirm() {
            Hide();
        }

        public void Open(string title, string explain) {
            Show();
            _explainLabel.text = explain;
        }
    }
}
