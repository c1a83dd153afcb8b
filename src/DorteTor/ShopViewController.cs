using BaseFrame;
using DorteTor.Data;
using DorteTor.Service.Param;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DorteTor
{
    public partial class ShopViewController : ViewController
    {
        [SerializeField] private ToggleGroup _shopCateTg;
        [SerializeField] private RectTransform _shopCateContent;
        [SerializeField] private GameObject _shopCateUnit;
        [SerializeField] private Text _shopName;
        [SerializeField] private Text _limitTime;
        [SerializeField] private Image _shopCateImg;
        [SerializeField] private ToggleGroup _tabCateTg;
        [SerializeField] private RectTransform _tabCateContent;
        [SerializeField] private GameObject _tabCateUnit;
        [SerializeField] private ScrollRect _tabScroll;
        [SerializeField] private LoopHorizontalScrollRect _itemScrollRect;
        [SerializeField] private Dropdown _dropDown;
        [SerializeField] private Button _cautionBtn;
        [SerializeField] private GameObject _cancelPaymentObj;
        private Action _didOk;
        private ShopViewModel _shopViewModel;
        private int _nowShopIndex;
        private int _nowTabIndex;

        private Vector3 ray;
        private Vector3 hitInfo;

        private bool _isRefresh;

        private void Awake()
        {
            _itemScrollRect.initializeCellFunc = OnInitializeItemCell;
            _cautionBtn.onClick.AddListener(Button_OpendetailCaution);
        }
        
        public override void OnForeground(string closedName)
        {
            base.OnForeground(closedName);

            SetUiTitle();
        }
        private void SetUiTitle()
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetTopMenuTitle(BF_Singleton<BF_Localization>.Instance.GetText("Common_Shop", eTextCategory.Common));
        }
        private void SetUiSound(bool _onOff)
        {
            if (SceneManager.GetActiveScene().name == eScene.InGame.ToString())
            {
                BF_Singleton<BF_Sound>.Instance.JustStopNowBgm();

                if (_onOff)
                {
                    BF_Singleton<BF_Sound>.Instance.PlayBgm("BGM_Theme_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
                }
            }
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            _nowShopIndex = parameters.GetValueOrDefault<int>("shop_type", 0);
            _nowTabIndex = parameters.GetValueOrDefault<int>("tab_type", 0);
            _didOk = parameters.GetValueOrDefault<Action>("did_ok");

            bool isPopup = parameters.GetValueOrDefault<bool>("IsPopup", false);
            if (isPopup)
            {
                StartCoroutine(RequestShopInfo());
            }
            else
            {
                Init();
                SetData();
            }
        }

        private void Init()
        {
            SetUiTitle();
            SetUiSound(true);

            ClearShopCategoryList();
            ClearTabCategoryList();
            
            _shopViewModel = GameIoc.ViewModel.GetInstance<ShopViewModel>();

            GameMessenger.Instance.Register<RefreshShopMessage>(this, msg =>
            {
                this.RefreshShopList();
            });

            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            _shopViewModel.Initialize();
        }

        private void SetData()
        {
            _isRefresh = false;
            this.SetShopCategoryUnit();
        }

        private void SetShopCategoryUnit()
        {
            ClearShopCategoryList();
            
            var shopList = _shopViewModel.GetShopCategoryList();

            if (_nowShopIndex != 0 && !_isRefresh)
            {
                var tempIndex = shopList.FindIndex(x => x.Index == _nowShopIndex);
                _nowShopIndex = tempIndex < 0 ? 0 : tempIndex;
            }

            if (shopList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < shopList.Count; i++)
            {
                var go = Instantiate(_shopCateUnit);
                go.transform.SetParentLocalReset(_shopCateContent.transform);
                go.SetActive(true);
                go.GetComponent<ShopCategoryToggleVc>().SetInfo(i, this, shopList[i].Index);

                _shopCateContent.GetChild(i).GetComponent<ShopCategoryToggleVc>().SetToggle(false);
            }

            _shopCateContent.GetChild(_nowShopIndex).GetComponent<ShopCategoryToggleVc>().SetToggle(true);
        }

        public void ShopCategoryToggleEvent(int index)
        {
            if (index != _nowShopIndex || _nowTabIndex < 0)
            {
                _nowTabIndex = 0;
            }

            _nowShopIndex = index;

            _shopName.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Shop_Category_{0}", _shopCateContent.GetChild(_nowShopIndex).GetComponent<ShopCategoryToggleVc>().CateIndex), eTextCategory.Shop);

            int idx = _shopViewModel.GetShopCategoryIndex(_nowShopIndex);
            _shopCateImg.gameObject.SetActive(true);
            _shopCateImg.sprite = Resources.Load<Sprite>(string.Format("Texture/shop/img_banner_{0}", idx));

            _tabScroll.horizontalNormalizedPosition = 0f;

            this.SetTapCategoryUnit();
        }

        private void SetTapCategoryUnit()
        {
            ClearTabCategoryList();

            var tabList = _shopViewModel.GetTabCategoryList(_nowShopIndex);

            if (_nowTabIndex != 0 && !_isRefresh)
            {
                var tempIndex = tabList.FindIndex(x => x.Index == _nowTabIndex);

                _nowTabIndex = tempIndex < 0 ? 0 : tempIndex;
            }

            var tbTap = tabList.SingleOrDefault(x => x.TapTierMatch == BF_Singleton<BF_DataManager>.Instance.playerData.tier);
            int tabTier = 0;
            
            if (tbTap != null)
            {
                tabTier = BF_Singleton<BF_DataManager>.Instance.playerData.tier;
             _nowTabIndex = tabList.FindIndex(x => x.Index == tbTap.Index);

            }            

            if (tabList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < tabList.Count; i++)
            {
                var go = Instantiate(_tabCateUnit);
                go.transform.SetParentLocalReset(_tabCateContent.transform);
                go.SetActive(true);
                go.GetComponent<TabCategoryToggleVc>().SetInfo(i, this, tabList[i].Index);

                _tabCateContent.GetChild(i).GetComponent<TabCategoryToggleVc>().SetToggle(false);
            }

            _tabCateContent.GetChild(_nowTabIndex).GetComponent<TabCategoryToggleVc>().SetToggle(true);

            StartCoroutine(cotabScrollAncorSet(tabTier));
        }

        IEnumerator cotabScrollAncorSet(int tier)
        {
            yield return new WaitForSeconds(0.01f);

            float tagetPersent = 0f;

            if (tier >= 5)
            {
                tagetPersent = 1f;
            }
            else
            {
                 tagetPersent = 0f;
            }

            _tabScroll.horizontalNormalizedPosition = tagetPersent; 
        }

        public void TabCategoryToggleEvent(int index)
        {
            _nowTabIndex = index;
            _itemScrollRect.ClearCells();
            _itemScrollRect.totalCount = _shopViewModel.GetShopProductCnt(_nowShopIndex, _nowTabIndex);
            _itemScrollRect.RefillCells();

            var tempEventList = _shopViewModel.GetLimitSaleTime();
            var eventList = _shopViewModel.GetEventProduct(_nowTabIndex);

            DateTime tempDate = new DateTime(2000, 01, 01);
            List<string> tlist = new List<string>();
            
            foreach (Service.Param.Event eventIdx in tempEventList)
            {
                var data = eventList.Find(x => x == eventIdx.event_id);

                if (data != null)
                {
                    tlist.Add(data);
                }
            }

            if(tlist.Count != 0)
            {
                tempDate = tlist.Max(z => BF_Util.GetDateTimeCheck(tempEventList.Find(k => k.event_id == z).event_end_date));
            }
            else
            {
                tempDate = new DateTime(2000, 01, 01);
            }
            
            var nowDate = BF_Time.GetNowDateTime();
            var remainTime = tempDate - nowDate;

            if(remainTime.TotalSeconds <= 0)
            {
                _limitTime.text = string.Empty;
            }
            else
            {
                var remainDay = remainTime.Days;
                var remainHour = remainTime.Hours;

                if (remainDay == 0)
                {
                    var remainMins = remainTime.Minutes;
                    _limitTime.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Ranking_End_Time", eTextCategory.Ranking), remainHour, remainMins);
                }
                else
                {
                    _limitTime.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Ranking_End_DayTime", eTextCategory.Ranking), remainDay, remainHour);
                }
            }
#if UNITY_ANDROID
            var tabIdx = _shopViewModel.GetTabIndex(_nowTabIndex);
            var isCurrency = tb_ProductList.Objects.Any(x => x.TapIndex == tabIdx && x.CostIndex == 6501);

            if (isCurrency)
            {
                if (BF_Singleton<BF_Localization>.Instance.GetCurrentLanguage() == "Korean")
                {
                    _cancelPaymentObj.SetActive(true);
                }
                else
                {
                    _cancelPaymentObj.SetActive(false);

                }
            }
            else
            {
                _cancelPaymentObj.SetActive(false);
            }
#elif UNITY_IOS
            var tabIdx = _shopViewModel.GetTabIndex(_nowTabIndex);
            var isCurrency = tb_ProductList.Objects.Any(x => x.TapIndex == tabIdx && x.CostIndex == 6501);

            if (isCurrency)
            {
                if (BF_Singleton<BF_Localization>.Instance.GetCurrentLanguage() == "Korean")
                {
                    _cancelPaymentObj.SetActive(true);
                }
                else
                {
                    _cancelPaymentObj.SetActive(false);

                }
            }
            else
            {
                _cancelPaymentObj.SetActive(false);
            }
#elif UNITY_EDITOR
            var tabIdx = _shopViewModel.GetTabIndex(_nowTabIndex);
            var isCurrency = tb_ProductList.Objects.Any(x => x.TapIndex == tabIdx && x.CostIndex == 6501);

            if (isCurrency)
            {
                if (BF_Singleton<BF_Localization>.Instance.GetCurrentLanguage() == "Korean")
                {
                    _cancelPaymentObj.SetActive(true);
                }
                else
                {
                    _cancelPaymentObj.SetActive(false);

                }
            }
            else
            {
                _cancelPaymentObj.SetActive(false);
            }
#endif
        }

        private void OnInitializeItemCell(Transform go, int idx)
        {
            var item = _shopViewModel.GetItemProductByIndex(idx);
            var vc = go.GetComponent<ItemShopListUnit>();
            vc.Setup(item.ProductList, item.ItemList, item.PartnerItemList);
        }

        private void RefreshShopList()
        {
            _isRefresh = true;
            this.SetShopCategoryUnit();
        }

        private void ClearShopCategoryList()
        {
            var childs = new List<Transform>(_shopCateContent.childCount);
            for (int i = 0; i < _shopCateContent.childCount; i++)
            {
                childs.Add(_shopCateContent.GetChild(i));
            }
            foreach (var child in childs)
            {
                DestroyImmediate(child.gameObject);
            }
        }

        private void ClearTabCategoryList()
        {
            var childs = new List<Transform>(_tabCateContent.childCount);
            for (int i = 0; i < _tabCateContent.childCount; i++)
            {
                childs.Add(_tabCateContent.GetChild(i));
            }
            foreach (var child in childs)
            {
                DestroyImmediate(child.gameObject);
            }
        }

        public void OnBtnInventory()
        {
            FlowNavigationHelper.Pop(this);

            var inventory = FlowNavigationHelper.GetPageViewController<Inventory_Ui>(ePageUi.Inventory_Ui);
            if (inventory == null)
            {
                BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = 0;
                FlowNavigationHelper.PushPage(ePageUi.Inventory_Ui);
            }
        }

        public void SetShopTypeFromTopInfo(Data.ShopType _shopType, int listType)
        {
            _nowShopIndex = (int)_shopType;
            _nowTabIndex = listType;
            
            SetData();
        }

        private IEnumerator RequestShopInfo()
        {
            var waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
            yield return waitFor;

            if (waitFor.IsSuccess())
            {
                Init();
                SetData();
            }
        }

        public override void Hide()
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetTopMenuTitle(string.Empty);
            SetUiSound(false);
            
            this.ClearShopCategoryList();
            this.ClearTabCategoryList();

            GameMessenger.Instance.Unregister(this);

            _didOk.CallSafe();

            _nowShopIndex = 0;
            _nowTabIndex = 0;
            base.Hide();
        }

        public void Button_OpendetailCaution()
        {
            string btnUrl = "http://www.refund-notice.example/refundkr.html";
            Application.OpenURL(btnUrl);
        }

    }

}
