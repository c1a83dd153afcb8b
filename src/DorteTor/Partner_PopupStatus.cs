/*=========================================================
 * History
 * ■ Create : 2022.05.05
 *=========================================================*/
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PathologicalGames;
using UniRx;

using BaseFrame;

namespace DorteTor
{
    /// <summary>
    /// Popup listing partner stats, filtered to the selected partner or to all partners, with a
    /// switch between the full and the short list. Every rebuild returns the old rows to
    /// _statusPool and spawns one PartnerStatusListUnit per entry.
    /// </summary>
    public class Partner_PopupStatus : PopupViewController
    {
        [SerializeField] private Text _bonusStatusText;
        [SerializeField] private Text _titleStatusText;
        [SerializeField] private Button _currenPartnerBtn;
        [SerializeField] private Button _allPartnerBtn;
        [SerializeField] private Button _allStatusViewBtn;
        [SerializeField] private GameObject _statusPrefeb;
        [SerializeField] private GameObject _allStatusObj;
        [SerializeField] private RectTransform _scrollContent;
        [SerializeField] private SpawnPool _statusPool;
        [SerializeField] private Button _blindBtn;

        private PartnerViewModel _partnerVm;

        /// <summary>
        /// Init never resets this flag, so the full or short view choice carries over to the next
        /// Show.
        /// </summary>
        private bool _isAllStatus;
        private Vector2 _defalutValue;
        private PartnerStatusFilter _currentStatus;


        private void Awake()
        {
            _currenPartnerBtn.onClick.AddListener(ButtonPartnerStatus);
            _allPartnerBtn.onClick.AddListener(ButtonAllStatus);
            _allStatusViewBtn.onClick.AddListener(ButtonAllStatusView);
            _blindBtn.onClick.AddListener(ButtonBlind);
            _defalutValue = _scrollContent.anchoredPosition;
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            Init();
        }

        private void Init()
        {
            // 인벤토리 매니저 생성
            _partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();

            // 스크롤 초기화
            _scrollContent.anchoredPosition = _defalutValue;

            // 버튼 상태 초기화
            _allStatusObj.SetActive(!_isAllStatus);

            // 현재 파트너가 요 정보만
            _currentStatus = PartnerStatusFilter.SelectedPartner;
            SetPartnerStatusList(_currentStatus, _isAllStatus);
        }

        // 파트너 능력치 리스트 생성
        private void SetPartnerStatusList(PartnerStatusFilter statusType, bool isAllStatus)
        {
            DeSpawnPool();

            // The switch reads the field, not statusType. Every caller passes _currentStatus, so
            // the two match.
            switch (_currentStatus)
            {
                case PartnerStatusFilter.SelectedPartner:
                    // The active filter's button is disabled so it can't be pressed again. The
                    // other filter's button is re-enabled.
                    _currenPartnerBtn.interactable = false;
                    _allPartnerBtn.interactable = true;
                    _titleStatusText.text = BF_Localization.Instance.GetText("PartnerStatus_BonusStatus",eTextCategory.Partner);
					_bonusStatusText.text = BF_Localization.Instance.GetText("PartnerStatus_ClothStatus",eTextCategory.Partner);
                    break;

                case PartnerStatusFilter.AllPartner:
                    _allPartnerBtn.interactable = false;
                    _currenPartnerBtn.interactable = true;
                    _titleStatusText.text = BF_Localization.Instance.GetText("PartnerStatus_AllPartner_Status",eTextCategory.Partner);
					_bonusStatusText.text = BF_Localization.Instance.GetText("PartnerStatus_CurPartner_Status", eTextCategory.Partner);
					break;
            }

            // 파트너 능력치 리스트들
            PartnerStatusInfo[] statusInfoArr = _partnerVm.GetStatus(statusType, isAllStatus);

            // On an empty result the old rows are already despawned and the titles already set, so
            // the popup shows only headings.
            if (statusInfoArr.Length <= 0)
            {
                return;
            }

            foreach (var info in statusInfoArr)
            {
                Transform trans = _statusPool.Spawn(_statusPrefeb, _scrollContent);
                trans.gameObject.SetActive(true);
                // Pooled rows keep their X and Y, but local Z is forced to 0 to keep them on the
                // canvas plane.
                trans.transform.localPosition = new Vector3(trans.transform.localPosition.x, trans.transform.localPosition.y, 0f);
                var controller = trans.GetComponent<PartnerStatusListUnit>();
                controller.SetInfo(info.Name, info.Value, info.ExtraValue, info.Type);
            }
        }

        #region Pool
        // 스크롤 내의 오브젝트 Pool에 보관
        private void DeSpawnPool()
        {
            // Children are copied first because Despawn reparents each one to the pool's
            // transform. Doing so while indexing would shift children and skip rows.
            List<Transform> spawnList = new List<Transform>(_scrollContent.childCount);

            for (int i = 0; i < _scrollContent.childCount; i++)
            {
                spawnList.Add(_scrollContent.GetChild(i));
            }

            foreach (Transform trans in spawnList)
            {
                _statusPool.Despawn(trans, _statusPool.transform);
            }
        }
        #endregion

        #region Buttons
        // 나간다맨
        public void ButtonClose()
        {
            MessageBroker.Default.Publish(new ActivePartnerMainInteraction { isPartnerClick = true , isMainmenu = true , isPartnerbowl = true , isPartnerOtion = false , isPullView = true , isInfo = true});
			FlowNavigationHelper.Pop(this);
        }

        // 블라인드 버튼
        public void ButtonBlind()
        {
            // Tapping the backdrop closes the popup the same way as the close button.
            ButtonClose();
        }

        // 뒤로가기 버튼
        public override void OnBackKey()
        {
            ButtonClose();
        }

        // 현재 파트너 능력치
        public void ButtonPartnerStatus()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            _currentStatus = PartnerStatusFilter.SelectedPartner;
            SetPartnerStatusList(_currentStatus, _isAllStatus);
        }

        // 전체 파트너 능력치
        public void ButtonAllStatus()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            _currentStatus = PartnerStatusFilter.AllPartner;
            SetPartnerStatusList(_currentStatus, _isAllStatus);
        }

        // 전체 보기 버튼
        public void ButtonAllStatusView()
        {
            // Flips between the full and short list, then rebuilds with the current filter
            // unchanged.
            _isAllStatus = !_isAllStatus;
            _allStatusObj.SetActive(!_isAllStatus);
            SetPartnerStatusList(_currentStatus, _isAllStatus);
        }
        #endregion

    }
}
