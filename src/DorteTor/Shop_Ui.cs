/*
 * Runs the shop page. Four major buttons choose the shop type, and each type has its own tab group
 * whose tab selects a list type. ShopViewModel lists the chosen type and tab into that group's
 * looping scroll list. Show reads the starting type, tab and callback from its parameters,
 * subscribes to RefreshShopMessage and measures the button spacing before the first SetData. Every
 * later change of type or tab also ends in SetData, which moves the select mark, sets the title
 * and tab, shows only the active group and refreshes the list. Hide unsubscribes, runs the
 * callback and resets the state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
    public partial class Shop_Ui : ViewController
    {
        [SerializeField] private MajorButtonGroup _majorButtonGroup;
        [SerializeField] private TabGroup _itemTab;
        [SerializeField] private TabGroup _currencyTab;
        [SerializeField] private TabGroup _parentTab;
        [SerializeField] private TabGroup _packageTab;

        [SerializeField] private Text _tabName;
        [SerializeField] private Text _textSpeech;

        /// <summary>
        /// Callback taken from the did_ok parameter and invoked when the page hides.
        /// </summary>
        private System.Action m_didOk;

        /// <summary>
        /// The shop type and tab index currently shown. All list and group state is derived from
        /// this pair.
        /// </summary>
        ShopType nowShopType;
        int nowListType;

        ShopViewModel _shopViewModel;
        /// <summary>
        /// Vertical distance between the item and currency buttons. It is measured in Show and used
        /// to step the select mark.
        /// </summary>
        private float selectMenuMarkGapY;

        #region life_cycle

        private void Awake()
        {
            _majorButtonGroup.ItemShop.onClick.AddListener(() => OnBtnSetShopType(ShopType.Item));
            _majorButtonGroup.Currency.onClick.AddListener(() => OnBtnSetShopType(ShopType.Currency));
            _majorButtonGroup.Partner.onClick.AddListener(() => OnBtnSetShopType(ShopType.PartnerItem));
            _majorButtonGroup.Package.onClick.AddListener(() => OnBtnSetShopType(ShopType.Package));
        }

        public override void OnForeground(string closedName)
        {
            // Restores the shop title when a page or popup above this one closes, since Hide
            // clears it.
            base.OnForeground(closedName);
            SetUiTitle();
        }

        private void SetUiTitle()
        {
            BF_UiManager.Instance.topInfo.SetTopMenuTitle(BF_Localization.Instance.GetText("Common_Shop"));
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            SetUiTitle();

            // Without a shop_type the type is None, which matches no case in SetData. Every group
            // is then hidden, and no list is filled until a button is pressed.
            nowShopType = parameters.GetValueOrDefault<ShopType>("shop_type", ShopType.None);
            nowListType = parameters.GetValueOrDefault<int>("tab_type", 0);
            m_didOk = parameters.GetValueOrDefault<System.Action>("did_ok");
            _shopViewModel = GameIoc.ViewModel.GetInstance<ShopViewModel>();
            // Any RefreshShopMessage relists the current type and tab without moving the mark or
            // the tabs. The registration lasts until Hide.
            GameMessenger.Instance.Register<ShopViewController.RefreshShopMessage>(this, msg =>
            {
                RefreshShopList();
            });

            this.transform.localScale = Vector3.one;
            this.transform.localPosition = Vector3.zero;

            // The view model is initialized before SetData, which lists from it.
            _shopViewModel.Initialize();

            // The layout is rebuilt first so that the anchored positions read below are final;
            // otherwise the gap could be measured from buttons that are not yet placed.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_majorButtonGroup.GroupTransform);

            var item = _majorButtonGroup.ItemShop.rectTransform().anchoredPosition;
            var currency = _majorButtonGroup.Currency.rectTransform().anchoredPosition;
            // For example, the item button at y 0 and the currency button at y -90 give a gap of
            // -90.
            this.selectMenuMarkGapY = currency.y - item.y;

            SetData();

            _textSpeech.text = BF_Singleton<BF_Localization>.Instance.GetText("Shop_Npc_Text", eTextCategory.Shop);
        }

        private void PlayMajorButtonAnimation()
        {
            var itemShopY = _majorButtonGroup.ItemShop.rectTransform().anchoredPosition.y;
            // The mark moves one gap for each unit the type's enum value is above 5, over 0.1
            // seconds. With a gap of -90, a value of 7 places it at item y -180.
            _majorButtonGroup.SelectMark.DOAnchorPosY(itemShopY + this.selectMenuMarkGapY * ((int)nowShopType - 5), 0.1f);
        }

        private void SetData()
        {
            PlayMajorButtonAnimation();

            switch (nowShopType)
            {
            case ShopType.Item:
                _tabName.text = BF_Singleton<BF_Localization>.Instance.GetText("Shop_Menu_Item", eTextCategory.Shop);
                _itemTab.TabButton.SetActive(nowListType);
                break;
            case ShopType.Currency:
                _tabName.text = BF_Singleton<BF_Localization>.Instance.GetText("Shop_Menu_Currency", eTextCategory.Shop);
                _currencyTab.TabButton.SetActive(nowListType);
                break;
            case ShopType.PartnerItem:
                _tabName.text = BF_Singleton<BF_Localization>.Instance.GetText("Shop_Menu_Partner", eTextCategory.Shop);
                _parentTab.TabButton.SetActive(nowListType);
                break;
            case ShopType.Package:
                _tabName.text = BF_Singleton<BF_Localization>.Instance.GetText("Shop_Menu_Package", eTextCategory.Shop);
                _packageTab.TabButton.SetActive(nowListType);
                break;
            }

            // Only the active type's group is visible. The other groups stay hidden, and their
            // lists are not rebuilt.
            _itemTab.GroupObject.SetActive(nowShopType == ShopType.Item);
            _currencyTab.GroupObject.SetActive(nowShopType == ShopType.Currency);
            _parentTab.GroupObject.SetActive(nowShopType == ShopType.PartnerItem);
            _packageTab.GroupObject.SetActive(nowShopType == ShopType.Package);

            RefreshShopList();
        }

        void RefreshShopList()
        {
            // ListUp returns the entry count. It is set on the scroll list before refilling so
            // that the looping list creates that many cells.
            int totalCount = _shopViewModel.ListUp(nowShopType, nowListType);
            switch (nowShopType)
            {
                case ShopType.Item:
                    _itemTab.ScrollRect.totalCount = totalCount;
                    // When the view model reports nothing for this type, the cells are cleared
                    // instead, leaving an empty list.
                    if (_shopViewModel.IsHaveItem())
                    {
                        _itemTab.ScrollRect.RefillCells();
                    }
                    else
                    {
                        _itemTab.ScrollRect.ClearCells();
                    }
                    break;
                case ShopType.Currency:
                    _currencyTab.ScrollRect.totalCount = totalCount;
                    if (_shopViewModel.IsHaveCurrency())
                    {
                        _currencyTab.ScrollRect.RefillCells();
                    }
                    else
                    {
                        _currencyTab.ScrollRect.ClearCells();
                    }
                    break;
                case ShopType.PartnerItem:
                    _parentTab.ScrollRect.totalCount = totalCount;
                    if (_shopViewModel.IsHavePartner())
                    {
                        _parentTab.ScrollRect.RefillCells();
                    }
                    else
                    {
                        _parentTab.ScrollRect.ClearCells();
                    }
                    break;
                case ShopType.Package:
                    _packageTab.ScrollRect.totalCount = totalCount;
                    if (_shopViewModel.IsHavePackage())
                    {
                        _packageTab.ScrollRect.RefillCells();
                    }
                    else
                    {
                        _packageTab.ScrollRect.ClearCells();
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region btn_event

        public void OnBtnSetListType(int _listType)
        {
            // Pressing the current tab is ignored: no sound and no relist.
            if (nowListType == _listType) {
                return;
            }

            BF_Sound.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);
            nowListType = _listType;
            SetData();
        }

        public void SetShopTypeFromTopInfo(ShopType _shopType, int listType)
        {
            // Unlike the button handlers, this neither ignores the current selection nor plays a
            // sound, so it always redraws.
            nowShopType = _shopType;
            nowListType = listType;
            SetData();
        }

        public void OnBtnSetShopType(ShopType value)
        {
            if (nowShopType == value)
                return;

            BF_Sound.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);
            // A new shop type always starts on its first tab.
            nowListType = 0;
            nowShopType = value;
            SetData();
        }

        public void OnBtnInventory()
        {
            // The shop is popped first. The inventory page is pushed, opening on the equipment
            // list, only when it is not already open.
            FlowNavigationHelper.Pop(this);
            var ui = FlowNavigationHelper.GetPageViewController<Inventory_Ui>(ePageUi.Inventory_Ui);
            if (ui == null)
            {
                BF_DataManager.Instance.selectInventoryListType = (int)eItemType.Equip;
                FlowNavigationHelper.PushPage(ePageUi.Inventory_Ui);
            }
        }
        #endregion

        public override void Hide()
        {
            // Unregistering first stops refresh messages from reaching a hidden page. The state is
            // then reset to the item type and the first tab.
            GameMessenger.Instance.Unregister(this);
            m_didOk.CallSafe();
            nowShopType = ShopType.Item;
            nowListType = 0;
            BF_UiManager.Instance.topInfo.SetTopMenuTitle(string.Empty);
            base.Hide();
        }
        public void OnBtnPlayerInfo()
        {
            BF_Sound.Instance.PlayUiButtonSound();
        }
        #region Classes

        [System.Serializable]
        private class MajorButtonGroup
        {
            public RectTransform GroupTransform;
            public Button ItemShop;
            public Button Currency;
            public Button Partner;
            public Button Package;
            public RectTransform SelectMark;
        }

        [System.Serializable]
        private class TabGroup
        {
            public GameObject GroupObject;
            public LoopHorizontalScrollRect ScrollRect;
            public EasyTabButton TabButton;
        }
        #endregion

    }
}
