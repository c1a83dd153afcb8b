/*
 * Drives the detail panel for a single fish in a tank: Show loads the fish's model through the
 * scroll controller, fills the name, rarity, marks, price and growth labels, and starts watch mode
 * on that model's rotate transform and collider. While a slot unit is set, FixedUpdate advances
 * its growth once per second and refreshes the labels. The sell, move and lock buttons open popups
 * or send requests through the fish tank view model and services, then report results over
 * MessageBroker. Hide reverses Show: it turns fish touching back on, despawns the models, fades
 * the panel out and ends watch mode, publishing a busy flag around the fade.
 */
using DG.Tweening;
using DorteTor.Data;
using DorteTor.Service;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class FishTank_FishDetailViewController : MonoBehaviour {
        /// <summary>
        /// Published with true when Hide starts and with false once its fade-out finishes, so
        /// listeners can tell when the panel is mid-close.
        /// </summary>
        public struct HideBusyMessage {
            public bool IsBusy;
        }

        /// <summary>
        /// Carries a batch sale; the fish list controller fills it with proceeds summed per
        /// currency, the fish count and the fish ids.
        /// </summary>
        public struct SellFishMessage {
            public eFishTankSellType SellType;
            public FishSaleProceeds[] SaleProceedsList;
            public int Amount;
            public System.Collections.Generic.List<int> fishIdx;
        }

        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private Button _sellButton;
        [SerializeField] private Button _changeFishTankButton;
        [SerializeField] private Button _lockButton;

        [SerializeField] private Image _iconLockImage;
        [SerializeField] private Image _iconUnlockImage;

        [SerializeField] private GameObject _bossMark;
        [SerializeField] private GameObject _predatorMark;

        [SerializeField] private Text _fishNameLabel;
        [SerializeField] private Text _maxGrowthPriceLabel;
        [SerializeField] private Text _remainTimeLabel;

        [SerializeField] private AtlasImage _nowGrowthPriceImage;
        [SerializeField] private Text _nowGrowthPriceLabel;

        [SerializeField] private Slider _fishGrowthBar;

        [SerializeField] private GameObject _fishCoinInfoObject;
        [SerializeField] private GameObject[] _fishRarityObjects;

        [SerializeField] private Transform _fishParent;

        [SerializeField] private WatchModeViewController _watchModeVc;
        [SerializeField] private FishTank_FishScrollViewController _fishScrollVc;
        
        private FishTankInfo _fishTankInfo;
        private HaveFishInfo _haveFishInfo;
        private FishTankSlotListUnit _slotListUnit;
        private FishTankViewModel _fishTankViewModel;

        private void Start() {
            _lockButton.onClick.AddListener(OnBtnLock);
            _sellButton.onClick.AddListener(OnBtnSellFish);
            _changeFishTankButton.onClick.AddListener(OnBtnChangeFishTank);
        }

        /// <summary>
        /// Adds fixed steps into the slot's flowTime and, each time a whole second has built up,
        /// subtracts it, lets the slot check its growth and refreshes the labels; at 0.02 s per
        /// step that is every 50 steps, and the remainder carries over. Counting pauses while
        /// growth is disabled or the fish is already at max.
        /// </summary>
        private void FixedUpdate() {
            if (_slotListUnit == null)
                return;

            if (_slotListUnit.enableGrowth && !_slotListUnit.isMaxGrowth) {
                _slotListUnit.flowTime += Time.fixedDeltaTime;
                if (1f <= _slotListUnit.flowTime) {
                    _slotListUnit.flowTime -= 1f;
                    _slotListUnit.CheckGrowth();
                    SetGrowthFishInfo(_haveFishInfo);
                }
            }
        }

        public void ShowFish(bool isShow) {
            _fishParent.gameObject.SetActive(isShow);
        }
        
        public void Setup() {
            _fishParent.gameObject.SetActive(false);
            
            gameObject.SetActive(false);

            _fishScrollVc.Setup();
        }

        public void Show(HaveFishInfo fishInfo, FishTankSlotListUnit slotListUnit, FishTankInfo fishTankInfo) {
            // Fish touching in the tank stays switched off while the panel is open; Hide turns it
            // back on.
            MessageBroker.Default.Publish(new FishTank_FishTouchEvent.TouchMessage() {Enable = false});

            _fishTankViewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
            _slotListUnit = slotListUnit;
            _fishTankInfo = fishTankInfo;

            // First opening: the panel starts transparent with raycasts blocked, then fades in
            // over 0.2 s.
            if (!gameObject.activeSelf) {
                _canvasGroup.alpha = 0f;
                _canvasGroup.blocksRaycasts = false;

                gameObject.SetActive(true);
                _canvasGroup.DOFade(1f, 0.2f).OnComplete(() => _canvasGroup.blocksRaycasts = true);

                _fishParent.gameObject.SetActive(true);

                _fishScrollVc.EnterFish(fishInfo.fishIndex);
                ShowFish(fishInfo);
            }
            else {
                // Panel already open: the current fish slides out before the new one slides in, so
                // the scroll controller's two transform groups take turns.
                _canvasGroup.blocksRaycasts = false;

                _fishScrollVc.ExitFish();
                _fishScrollVc.EnterFish(fishInfo.fishIndex);
                ShowFish(fishInfo);
            }

            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetVisibleBackText(true);
        }

        private void ShowFish(HaveFishInfo fishInfo) {
            _canvasGroup.blocksRaycasts = true;
            _haveFishInfo = fishInfo;

            var fishData = tb_Fish.Manager.GetItemByIndex(_haveFishInfo.fishIndex);

            SetLockSelectFish(_haveFishInfo.isLock);

            _bossMark.SetActive(fishData.IsBoss());
            _predatorMark.SetActive(fishData.IsPredator());

            // Turns on the first Rarity objects; with Rarity 3 and five objects, indices 0 to 2
            // show and 3 and 4 hide.
            for (var i = 0; i < _fishRarityObjects.Length; i++) {
                _fishRarityObjects[i].SetActive(i < fishData.Rarity);
            }

            _fishNameLabel.text = fishData.GetName();

            var maxGrowthPrice = GameIoc.ViewModel.GetInstance<FishTankViewModel>().GetFishMaxGrowthCurrencyPrice(_haveFishInfo.fishIndex, _haveFishInfo.maxGrowthCoin);
            _maxGrowthPriceLabel.text = $"{maxGrowthPrice}";

            SetGrowthFishInfo(_haveFishInfo);

            // Watch mode gets the camera of this panel's canvas plus the rotate transform and
            // collider of the fish just entered, so EnterFish has to run before this.
            var rect = gameObject.transform as RectTransform;
            var uiCam = rect.GetCanvas().worldCamera;

            _watchModeVc.StartMode(uiCam, _fishScrollVc.RotateTransform, _fishScrollVc.GetFishCollider());
        }

        public void Hide() {
            MessageBroker.Default.Publish(new FishTank_FishTouchEvent.TouchMessage() {Enable = true});
            MessageBroker.Default.Publish(new HideBusyMessage {IsBusy = true});

            // Tweens are killed and the fish models despawned before the fade starts, so the fade
            // covers only the panel itself.
            _fishScrollVc.DestroyFish();
            _fishParent.gameObject.SetActive(false);

            _canvasGroup.DOFade(0f, 0.2f).OnComplete(() => {
                _canvasGroup.blocksRaycasts = false;
                gameObject.SetActive(false);

                MessageBroker.Default.Publish(new HideBusyMessage {IsBusy = false});
            });

            _watchModeVc.EndMode();

            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetVisibleBackText(false);
        }
        
        public void SetLockSelectFish(bool isLock) {
            _iconLockImage.gameObject.SetActive(isLock);
            _iconUnlockImage.gameObject.SetActive(!isLock);

            SetBottomBtnStatus();
        }

        private void SetBottomBtnStatus() {
            // A locked fish can be neither sold nor moved to another tank, so both buttons follow
            // the lock flag.
            var isActive = !_haveFishInfo.isLock;

            _changeFishTankButton.interactable = isActive;
            _sellButton.interactable = isActive;
        }

        private void SetGrowthFishInfo(HaveFishInfo fishInfo) {
            var saleProceeds = _fishTankViewModel.GetFishSaleProceeds(fishInfo);

            _nowGrowthPriceImage.spriteName = ResourceHelper.ItemSpriteName(saleProceeds.CurrencyIndex);
            _nowGrowthPriceLabel.text = saleProceeds.CurrencyAmount.GetThousandCommaText();

            _fishGrowthBar.value = _fishTankViewModel.GetFishGrowthRate(fishInfo);

            // At max growth the timer shows the localized MAX text, the coin info is hidden and
            // the max price label is overwritten with the current proceeds.
            if (_fishTankViewModel.IsMaxGrowthFish(fishInfo)) {
                _remainTimeLabel.text = BF_Singleton<BF_Localization>.Instance.GetText("OnlyEn_MAX", eTextCategory.OnlyEn);
                _fishCoinInfoObject.SetActive(false);

                _maxGrowthPriceLabel.text = saleProceeds.CurrencyAmount.GetThousandCommaText();
            }
            else {
                var remainTime = fishInfo.maxGrowthTime - BF_Util.GetNowDateTime(true);
                // Hours use TotalHours so spans past a day keep counting: 26 h 5 min 3 s left
                // prints 26:05:03.
                _remainTimeLabel.text = $"{(int)remainTime.TotalHours}:{remainTime.Minutes:00}:{remainTime.Seconds:00}";
                _fishCoinInfoObject.SetActive(true);
            }
        }

        private void OnBtnSellFish() {
            // Proceeds are computed now for the popup; the sell request is sent only when the
            // popup's confirm callback runs, and SuccessSellMessage goes out only after that
            // request succeeds.
            var saleProceeds = _fishTankViewModel.GetFishSaleProceeds(_haveFishInfo);

            var sellPopup = FlowNavigationHelper.PushPopup<Popup_FishTankSellFish>(ePopupUi.Popup_FishTankSellFish);
            sellPopup.Open(_haveFishInfo.fishIndex, new[] {saleProceeds}, () => {
                _fishTankViewModel.RequestSellAquariumFish(_haveFishInfo.id).OnSuccessContinueWith(() => {
                    MessageBroker.Default.Publish(new FishTank_Ui.SuccessSellMessage());
                });
            });
        }

        private void OnBtnChangeFishTank() {
            Popup_FishTankChange changePopup = FlowNavigationHelper.PushPopup<Popup_FishTankChange>(ePopupUi.Popup_FishTankChange);
            changePopup.Open(_fishTankInfo, _haveFishInfo, CallBackSuccessMoveFish);
        }

        private void OnBtnLock() {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

            // Nothing is sent while not connected; on success the reply's is_lock becomes the
            // fish's lock state and is pushed to this panel's icons and buttons and to the slot's
            // lock icon.
            if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer()) {
                var request = LockFishTankService.Spawn();
                request.Context.user_fish_idx = _haveFishInfo.id;
                request.Request(true).OnSuccess(res => {
                    _haveFishInfo.isLock = res.fish.is_lock;

                    SetLockSelectFish(_haveFishInfo.isLock);
                    _slotListUnit.SetLockIcon(_haveFishInfo.isLock);
                });
            }
        }

        /// <summary>
        /// Runs after the change popup reports a successful move: the list is told to refresh and
        /// the move is announced before a confirmation popup with the localized title opens.
        /// </summary>
        private void CallBackSuccessMoveFish() {
            MessageBroker.Default.Publish(new FishTank_Ui.RefreshFishListMessage());
            MessageBroker.Default.Publish(new FishTank_Ui.SuccessMoveMessage());

            var title = BF_Singleton<BF_Localization>.Instance.GetText("FishTank_Complete_Move_Fish", eTextCategory.FishTank);
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, title, string.Empty);
        }

        /// <summary>
        /// Unlike the private overload, this sets both buttons directly without looking at the lock
        /// flag.
        /// </summary>
        public void SetBottomBtnStatus(bool isActive) {
            _changeFishTankButton.interactable = isActive;
            _sellButton.interactable = isActive;
        }
    }
}
