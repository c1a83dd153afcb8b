/*
 * A scrollable info popup: Open shows it with a title and a text, and the confirm button hides it.
 */
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

namespace DorteTor {
    public class Popup_ScrollInfo : ViewController {

        [SerializeField] private Text _titleLabel;
        [SerializeField] private Text _explainLabel;

        [SerializeField] private Button _confirmButton;

        private void Awake() {

            if (_confirmButton != null) {
                _confirmButton.onClick.AddListener(OnClickConfirm); // 확인
            }

        }

        private void OnClickConfirm() {
            Hide();
        }

        public void Open(string title, string explain) {
            Show();

            // 약관 타이틀.
            if (!string.IsNullOrEmpty(title)) {
                _titleLabel.text = title;
            }

            _explainLabel.text = explain;
        }
    }
}
