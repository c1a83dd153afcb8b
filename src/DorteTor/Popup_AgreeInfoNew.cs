/*
 * One terms panel inside a combined agreement popup. Its confirm button toggles a check mark, and
 * 0.2 seconds later it asks the owning Popup_AgreeInfoObj to check all panels. The parent closes
 * once every mark is on. Open only fills in the text and clears the mark; showing the panel is
 * left to the parent.
 */
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

namespace DorteTor
{
    public class Popup_AgreeInfoNew : MonoBehaviour
    {
        [SerializeField] Popup_AgreeInfoObj agreeInfoObj;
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

        public void Open(string title, string explain)
        {
            // Cleared on every open, so agreement must be given again each time.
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

        public bool IsActiveCheckMark()
        {
            return _checkMark.gameObject.activeSelf;
        }

        public void InitScrollContentPos()
        {
            RectTransform contenRect = agreeContent.GetComponent<RectTransform>();
            contenRect.anchoredPosition3D = Vector3.zero;
        }
        private void OnClickConfirm()
        {
            if (!_checkMark.gameObject.activeSelf)
            {
                SetActiveCheckMark(true);
            }
            else {
                SetActiveCheckMark(false);
            }
            // The parent check runs 0.2 seconds after each toggle, whether on or off; a panel
            // switched back off keeps the popup open. The method is looked up by name.
            this.Invoke("InvokeCheckAllAgree", 0.2f);
        }

        private void InvokeCheckAllAgree() {
            agreeInfoObj.CheckAllAgree();
        }
    }
}
