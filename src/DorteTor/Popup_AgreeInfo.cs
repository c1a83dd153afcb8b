/*
 * Shows one terms text with a confirm button that ticks a check mark and closes the popup 0.3
 * seconds later. Open resets the mark, so each opening needs a fresh confirm.
 */
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

namespace DorteTor
{
    public class Popup_AgreeInfo : ViewController
    {
        [SerializeField] GameObject agreeContent;
        [SerializeField] private Text _titleLabel;
        [SerializeField] private Text _explainLabel;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Image _checkMark;

        private void Awake()
        {

            if (_confirmButton != null)
            {
                _confirmButton.onClick.AddListener(OnClickConfirm); // 개인정보 취급방침 확인 여부
            }

        }

        private void OnClickConfirm()
        {
            // Once the mark is shown, further clicks do nothing, so the delayed hide is scheduled
            // only once.
            if (!_checkMark.gameObject.activeSelf)
            {
                SetActiveCheckMark(true);
                // Invoke looks the method up by name, so renaming SetHide stops the popup from
                // closing without any compile error.
                Invoke("SetHide", 0.3f);
            }
        }

        private void SetHide()
        {
            Hide();
        }

        public void Open(string title, string explain)
        {
            Show();
            SetActiveCheckMark(false);
            // 약관 타이틀.
            if (!string.IsNullOrEmpty(title))
            {
                _titleLabel.text = title;
            }

            _explainLabel.text = explain;
        }

        void SetActiveCheckMark(bool _isActive)
        {
            _checkMark.gameObject.SetActive(_isActive);
        }

        public void InitScrollContentPos()
        {
            RectTransform contenRect = agreeContent.GetComponent<RectTransform>();
            // Moves the scroll content back to its origin, which puts the text back at its start.
            contenRect.anchoredPosition3D = Vector3.zero;
        }
    }
}
