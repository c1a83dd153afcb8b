/*
 * Runs the slide-out list of slots for the selected fish tank. DictionaryToList rebuilds it from
 * the view model: each owned fish is placed in the tank's school and gets a slot, then empty slots
 * pad up to the tank's capacity, and an add-slot entry follows while the tank can still gain
 * slots. Slots are clones of an inactive template named "slot" plus their index, and that name is
 * how the selected slot is found again. The slide button toggles the panel with an arrow rotation
 * and a slide tween; closing deselects the slot and publishes CloseMessage. The two sell-all
 * buttons publish a SellFishMessage built from the list.
 */
using System.Linq;
using BaseFrame;
using DG.Tweening;
using DorteTor.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public partial class FishTank_FishListViewController : ViewController
    {
        [SerializeField] private RectTransform _moveTransform;
        [SerializeField] private Button _slideButton;
        [SerializeField] private Image _arrowImage;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private RectTransform _content;
        [SerializeField] private GameObject _listUnitPrefab;
        [SerializeField] private Button _sellAllButton;
        [SerializeField] private Button _sellAllGrownButton;

        private const float ROTATE_DURATION = 0.3f;
		private const float SLIDE_DURATION = 0.4f;

        private FishTankViewModel _fishTankViewModel;

        /// <summary>
        /// Starts true so the toggle in the first Show closes the panel with no visible animation.
        /// </summary>
        private bool _isOpened = true;
        /// <summary>
        /// Holds the tank's fish followed by Empty and AddSlot placeholders, so a slot's index is
        /// also its position here.
        /// </summary>
        private System.Collections.Generic.List<HaveFishInfo> _listItem;

        /// <summary>
        /// -1 means no slot is selected; GetSelectedListUnit then finds nothing.
        /// </summary>
        public int SelectedIndex { get; set; }

        private void Start() {
            _listUnitPrefab.SetActive(false);

            _slideButton.onClick.AddListener(() => OnChangeToggle(true));
            _sellAllButton.onClick.AddListener(() => OnBtnSellAll(eFishTankSellType.AllFish));
            _sellAllGrownButton.onClick.AddListener(() => OnBtnSellAll(eFishTankSellType.AllMaxFish));
        }

        /// <summary>
        /// The open tank's fish, all or only the grown ones, go to the page to be sold; locked fish stay out.
        /// </summary>
        private void OnBtnSellAll(eFishTankSellType sellType) {
            var fishes = _listItem.FindAll(x => x.fishTankSlotType == eFishTankSlotType.NORMAL && !x.isLock
                && (sellType == eFishTankSellType.AllFish || _fishTankViewModel.IsMaxGrowthFish(x)));
            // Proceeds are summed per currency: fish worth 100 and 50 of one currency and 20 of
            // another give two entries, 150 and 20.
            var proceeds = fishes.Select(_fishTankViewModel.GetFishSaleProceeds).GroupBy(x => x.CurrencyIndex)
                .Select(x => new FishSaleProceeds { CurrencyIndex = x.Key, CurrencyAmount = x.Sum(y => y.CurrencyAmount) }).ToArray();
            MessageBroker.Default.Publish(new FishTank_FishDetailViewController.SellFishMessage {
                SellType = sellType, SaleProceedsList = proceeds, Amount = fishes.Count, fishIdx = fishes.ConvertAll(x => x.id) });
        }

        public override void Show(Parameters parameters) {
            _fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();

            SelectedIndex = -1;
            
            // Only closes; a panel that is already closed stays closed when shown again.
            if (_isOpened)
                OnChangeToggle(false);
        }

        private void OnChangeToggle(bool isSmooth = true) {
            _isOpened = !_isOpened;
            
            if (_isOpened) {
                BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Slide_Open);
            } else {
                BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Slide_Close);
            }

            // Open: arrow at 0° and list at x 0; closed: arrow turned 180° and list shifted right
            // by its own width.
            var arrowRotate = _isOpened ? new Vector3(0f, 0f, 0f) : new Vector3(0f, 0f, 180f);
            var listPosX = _moveTransform.sizeDelta.x;
            var nextPosX = _isOpened ? 0f : listPosX;
            var arrowDuration = ROTATE_DURATION;
            var listDuration = SLIDE_DURATION;

            // Instant toggles still run the tweens, just over 0.001 s each.
            if (!isSmooth) {
                arrowDuration = listDuration = 0.001f;
            }

            // Append runs the arrow rotation first and the slide after it, so a smooth toggle
            // takes 0.7 s in total.
            var sequence = DOTween.Sequence();
            sequence.Append(_arrowImage.rectTransform.DOLocalRotate(arrowRotate, arrowDuration));
            sequence.Append(_moveTransform.DOAnchorPosX(nextPosX, listDuration, false));
            sequence.Play();

            if (!_isOpened) {
                DeselectFishSlot();
                MessageBroker.Default.Publish(new CloseMessage());
            }
            
        }

        public void CloseToggle() {
            if (!_isOpened) {
                return;
            }

            OnChangeToggle();
        }

        public void ClearListChild() {
            // The template sits under the content too, so it is skipped and kept.
            foreach (Transform child in _content.transform) {
                if (_listUnitPrefab != child.gameObject) {
                    Destroy(child.gameObject);
                }
            }
        }

        public void DeselectFishSlot() {
            // Stops at the first selected unit, so only one selection is cleared.
            foreach (Transform child in _content.transform) {
                var listUnit = child.gameObject.GetComponent<FishTankSlotListUnit>();
                if (listUnit.IsSelected) {
                    listUnit.SetSelectedIcon(false);
                    _listItem[listUnit.Index].isSelectedFishTankSlot = false;
                    break;
                }
            }
        }

        public void EnterFishTank() {
            _content.anchoredPosition3D = Vector3.zero;
        }

        public FishTankSlotListUnit GetSelectedListUnit() {
            FishTankSlotListUnit resListUnit = null;

            // Slots are matched by the name given in SetListObj; null comes back when no name
            // matches, such as while SelectedIndex is -1.
            foreach (Transform child in _content.transform) {
                if (child.gameObject.name.Equals("slot" + SelectedIndex)) {
                    return child.GetComponent<FishTankSlotListUnit>();
                }
            }

            return resListUnit;
        }

        public HaveFishInfo GetFishInfo(int index) {
            return _listItem[index];
        }

        /// <summary>
        /// Example: a tank with 5 slots and 3 fish gets slot0 to slot2 for the fish, slot3 and
        /// slot4 empty, and slot5 as the add-slot entry if the tank is below its maximum. With more
        /// fish than slots no empty slot is added.
        /// </summary>
        public void DictionaryToList(FishTank_FishTankListViewController fishTankListVc) {
            ClearListChild();

            int slotIndex = 0;

            //list에 소지 물고기 리스트 백업
            _listItem = _fishTankViewModel.GetFishListForFishTank(fishTankListVc.SelectedFishTankInfo.index);

            // 수족관에 깔아두기
            fishTankListVc.SchoolController.FHAllRemoveFish();

            for (var i = 0; i < _listItem.Count; i++) {
                // The fish's size maps through the table to one uniform scale on all three axes.
                var fishScale = TableData.Instance.GetFishScale(_listItem[i].size);
                Vector3 fishSize = new Vector3(fishScale, fishScale, fishScale);

                // The school entry id i equals the fish's position in _listItem and its slot
                // number.
                fishTankListVc.SchoolController.FHAddFish(i, _listItem[i].fishIndex, fishSize);

                //list의 갯수대로 listItem 생성
                SetListObj(_listItem[i], slotIndex);
                slotIndex++;
            }

            int fishCount = _listItem.Count;
            int slotCount = _fishTankViewModel.GetFishTankSlotCount(fishTankListVc.SelectedFishTankInfo);

            for (int i = 0; i < slotCount - fishCount; i++) {
                var data = new HaveFishInfo(0, 0f, 0);
                data.fishTankSlotType = eFishTankSlotType.Empty;

                _listItem.Add(data);
                SetListObj(data, slotIndex);
                slotIndex++;
            }

            if (!_fishTankViewModel.IsMaxFishTankSlotCount(fishTankListVc.SelectedFishTankInfo)) {
                var data = new HaveFishInfo(0, 0f, 0);
                data.fishTankSlotType = eFishTankSlotType.AddSlot;

                _listItem.Add(data);
                SetListObj(data, slotIndex);
            }
            
        }

        /// <summary>
        /// The template is deactivated in Start, so each clone is activated here; its name is what
        /// GetSelectedListUnit searches for.
        /// </summary>
        public void SetListObj(HaveFishInfo fishInfo, int slotIndex) {
            Debug.Assert(_listUnitPrefab != null, "LIstUnit Prefab is not created.");

            var unit = CreateChild(_content.gameObject, _listUnitPrefab);
            unit.SetActive(true);

            unit.gameObject.name = "slot" + slotIndex;
            var listUnit = unit.GetComponent<FishTankSlotListUnit>();
            listUnit.Init(fishInfo, slotIndex);
        }
    }
}
