/*
 * RequestShopInfo replaces the whole shop state with the server's answer, and every getter reads
 * from that copy. Categories come from the distinct category ids; tabs come from the tab ids at
 * the same positions as the chosen category's id. GetShopProductCnt or ListUp then fills one
 * shared product list, which GetItemProductByIndex reads by position, so a list must be built
 * before cells read it. Purchases go through RequestBuyProduct, which updates the player, the
 * inventories and the supply boxes, and also raises the local buy count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UniRx;

namespace DorteTor
{
    /// <summary>
    /// The shop as the server opens it: its categories and tabs, what the player bought of each
    /// product, the sale events and the daily packages. A product list (a tab's, or a main tab's in
    /// the lobby shop) is built on demand and read by position.
    /// </summary>
    public class ShopViewModel
    {
        /// <summary>
        /// Replaced as a whole by RefreshDailyPackageInfo. Its count, compared with the rows of
        /// tb_DailySupplies, drives IsDailyPackage.
        /// </summary>
        public List<DSProductInfo> DailyPackageList = new List<DSProductInfo>();
        public readonly BoolReactiveProperty IsDailyPackage = new BoolReactiveProperty(false);

        /// <summary>
        /// Starts with empty arrays and lists so that the category, tab, buy count and event
        /// lookups return empty results, not null errors, before RequestShopInfo succeeds.
        /// </summary>
        private ShopInfomationDecs _shopInfo = new ShopInfomationDecs
        {
            shopCategoryIdx = new int[0],
            tapCategoryIdx = new int[0],
            shopProductInfo = new List<ShopProductInfo>(),
            eventType = new List<Event>()
        };

        /// <summary>
        /// Shared by GetShopProductCnt and ListUp: whichever ran last decides what
        /// GetItemProductByIndex returns.
        /// </summary>
        private readonly List<ItemUIDesc> _listItems = new List<ItemUIDesc>();
        /// <summary>
        /// Set only by GetTabCategoryList. GetTabIndex and GetEventProduct read it, so they see the
        /// tabs of the category asked for last.
        /// </summary>
        private List<tb_ShopTap> _nowTabs = new List<tb_ShopTap>();
        /// <summary>
        /// Set by ListUp and reset by Initialize. GetShopProductCnt refills _listItems but leaves
        /// this type as it was.
        /// </summary>
        private ShopType _listShopType = ShopType.None;

        /// <summary>
        /// Clears the product list, the tabs and the list type, but keeps _shopInfo and
        /// DailyPackageList.
        /// </summary>
        public void Initialize()
        {
            _listItems.Clear();
            _nowTabs.Clear();
            _listShopType = ShopType.None;
        }

        #region 카테고리 / 탭
        public List<tb_ShopCategory> GetShopCategoryList()
        {
            // Distinct keeps the first occurrence order, and ids missing from the table are
            // dropped. For example, ids [3, 3, 5] give categories 3 and 5 at positions 0 and 1.
            return _shopInfo.shopCategoryIdx.Distinct()
                .Select(x => TableData.Instance.Find<tb_ShopCategory>(x))
                .Where(x => x != null)
                .ToList();
        }

        public int GetShopCategoryIndex(int _categoryListIndex)
        {
            // Rebuilds the category list on every call; a position outside it throws from the List
            // indexer.
            return GetShopCategoryList()[_categoryListIndex].Index;
        }

        /// <summary>
        /// The tabs paired with the category at that list position.
        /// </summary>
        public List<tb_ShopTap> GetTabCategoryList(int _categoryListIndex)
        {
            int categoryIndex = GetShopCategoryIndex(_categoryListIndex);
            // Uses the two arrays as parallel lists. For example, category ids [1, 1, 2] with tab
            // ids [10, 11, 20] give tabs 10 and 11 for category 1. Tab ids missing from the table
            // are dropped, which shifts the positions that follow.
            _nowTabs = _shopInfo.tapCategoryIdx
                .Where((x, i) => _shopInfo.shopCategoryIdx[i] == categoryIndex)
                .Select(x => TableData.Instance.Find<tb_ShopTap>(x))
                .Where(x => x != null)
                .ToList();
            return _nowTabs;
        }

        public int GetTabIndex(int _tabListIndex)
        {
            // A position outside _nowTabs falls back to tab index 0.
            return 0 <= _tabListIndex && _tabListIndex < _nowTabs.Count ? _nowTabs[_tabListIndex].Index : 0;
        }

        /// <summary>
        /// Lists the tab's products (hidden ones, buyCnt -2, left out) and counts them.
        /// </summary>
        public int GetShopProductCnt(int _categoryListIndex, int _tabListIndex)
        {
            // Called for its side effect: it sets _nowTabs, so GetTabIndex resolves the position
            // within this category's tabs.
            GetTabCategoryList(_categoryListIndex);
            int tabIndex = GetTabIndex(_tabListIndex);
            SetListItems(tb_ProductList.Objects.Where(x => x.TapIndex == tabIndex));
            return _listItems.Count;
        }

        public ItemUIDesc GetItemProductByIndex(int _listIndex)
        {
            return _listItems[_listIndex];
        }

        private void SetListItems(IEnumerable<tb_ProductList> _products)
        {
            _listItems.Clear();
            foreach (tb_ProductList product in _products)
            {
                // Products marked -2 are skipped; a product the server sent nothing for reads as 0
                // and is still listed.
                if (GetBuyValidCount(product.Index) == -2)
                    continue;

                // Exactly one of ItemList and PartnerItemList is looked up, chosen by the
                // product's item type; the other stays null.
                _listItems.Add(new ItemUIDesc
                {
                    ProductList = product,
                    ItemList = ResourceHelper.IsPartnerItemType(product.ItemType) ? null : TableData.Instance.GetItem(product.ItemIndex),
                    PartnerItemList = ResourceHelper.IsPartnerItemType(product.ItemType) ? TableData.Instance.GetPartnerItem(product.ItemIndex) : null
                });
            }
        }

        /// <summary>
        /// The lobby shop's main tab: the products of that kind, on the _listType-th of its tabs.
        /// Supply boxes make the package tab.
        /// </summary>
        public int ListUp(ShopType _shopType, int _listType)
        {
            _listShopType = _shopType;
            // Materialized once so that building the tab list and filtering the final list both
            // work on the same products.
            var products = tb_ProductList.Objects.Where(x => GetProductShopType(x) == _shopType).ToList();
            var tabs = products.Select(x => x.TapIndex).Distinct().OrderBy(x => x).ToList();
            // Tabs are distinct and ascending. For example, tabs [2, 5, 7] with _listType 1 pick
            // tab 5; _listType 3 falls back to tab 0.
            int tabIndex = _listType < tabs.Count ? tabs[_listType] : 0;
            SetListItems(products.Where(x => x.TapIndex == tabIndex));
            return _listItems.Count;
        }

        private static ShopType GetProductShopType(tb_ProductList _product)
        {
            // Checked before ItemTypeToShopType so that supply boxes always land in Package.
            if (_product.ItemType == (int)BF_Enum.eItemType.SupplyBox)
                return ShopType.Package;

            return ResourceHelper.ItemTypeToShopType((BF_Enum.eItemType)_product.ItemType);
        }

        /// <summary>
        /// The IsHave* checks below are true only when the last ListUp asked for that shop type and
        /// its list is not empty.
        /// </summary>
        public bool IsHaveItem()
        {
            return _listShopType == ShopType.Item && 0 < _listItems.Count;
        }

        public bool IsHaveCurrency()
        {
            return _listShopType == ShopType.Currency && 0 < _listItems.Count;
        }

        public bool IsHavePartner()
        {
            return _listShopType == ShopType.PartnerItem && 0 < _listItems.Count;
        }

        public bool IsHavePackage()
        {
            return _listShopType == ShopType.Package && 0 < _listItems.Count;
        }

        /// <summary>
        /// How many the player bought of the product; -1 unlimited, -2 hidden, 0 when the server
        /// sent nothing for it.
        /// </summary>
        public int GetBuyValidCount(int _productIndex)
        {
            // Finds the first entry with that product index; a product the server sent nothing for
            // counts as 0.
            ShopProductInfo info = _shopInfo.shopProductInfo.Find(x => x.productIndex == _productIndex);
            return info == null ? 0 : info.buyCnt;
        }
        #endregion

        #region 이벤트
        public List<Event> GetLimitSaleTime()
        {
            // Returns the stored list itself, as received from the server.
            return _shopInfo.eventType;
        }

        /// <summary>
        /// The sale events of the tab at that position in the tab list.
        /// </summary>
        public List<string> GetEventProduct(int _tabListIndex)
        {
            // Resolved against _nowTabs, so it names a tab of the category passed to
            // GetTabCategoryList last.
            int tabIndex = GetTabIndex(_tabListIndex);
            tb_ShopTap tab = _nowTabs.Find(x => x.Index == tabIndex);
            if (tab == null || string.IsNullOrEmpty(tab.EventId))
                return new List<string>();

            // Yields one id for each event whose event_id matches the tab's EventId, so matching
            // events repeat the same id; no match gives an empty list.
            return _shopInfo.eventType.Where(x => x.event_id == tab.EventId).Select(x => x.event_id).ToList();
        }
        #endregion

        #region 일일 패키지
        /// <summary>
        /// Lit while a daily package is left to buy.
        /// </summary>
        public void IsDailyPackageIconActivate()
        {
            // For example, 2 active packages against 3 tb_DailySupplies rows set it to true; 3
            // against 3 set it to false.
            IsDailyPackage.Value = DailyPackageList.Count < TableData.Instance.Table<tb_DailySupplies>().Count;
        }

        public void RefreshDailyPackageInfo(Action _onComplete)
        {
            var service = DailyPackageInfoService.Spawn();
            // The waitable is not returned; callers learn of success only through _onComplete.
            service.Request(true).OnSuccess(res =>
            {
                // A null list becomes empty so that the count comparison works.
                DailyPackageList = res.active_ds_prdcts ?? new List<DSProductInfo>();
                IsDailyPackageIconActivate();
                _onComplete.CallSafe();
            });
        }
        #endregion

        #region 요청
        public WaitForResponse RequestShopInfo()
        {
            var service = ShopInfoService.Spawn();
            return service.Request(true).OnSuccess(res =>
            {
                // Replaces everything, including buy counts raised locally since the last fetch;
                // null fields become empty.
                _shopInfo = new ShopInfomationDecs
                {
                    shopCategoryIdx = res.shop_category_idx ?? new int[0],
                    tapCategoryIdx = res.tap_category_idx ?? new int[0],
                    shopProductInfo = (res.products ?? new List<ShopProduct>())
                        .Select(x => new ShopProductInfo { productIndex = x.product_idx, buyCnt = x.buy_cnt }).ToList(),
                    eventType = res.events ?? new List<Event>()
                };
            });
        }

        /// <summary>
        /// The receipt is empty for purchases with no store payment.
        /// </summary>
        private WaitForResponse<BuyProductService, BuyProductService.ResponseContext> RequestBuyProduct(tb_ProductList _product, string _receipt)
        {
            var service = BuyProductService.Spawn();
            service.Context.product_idx = _product.Index;
            service.Context.receipt = _receipt;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                if (res.items != null)
                {
                    foreach (Item item in res.items)
                        GameIoc.InventoryViewModel.AddItem(item, 1);
                }

                if (res.partner_invens != null)
                {
                    foreach (PartnerInven item in res.partner_invens)
                        GameIoc.PartnerViewModel.AddItem(item);
                }

                // Each box is added as new, and the notification is rechecked once after all boxes
                // are in.
                if (res.supply_boxes != null)
                {
                    foreach (SupplyBox box in res.supply_boxes)
                        GameIoc.SupplyBoxViewModel.AddSupplyBox(box);
                    GameIoc.SupplyBoxViewModel.CheckSupplyBoxNotification();
                }

                // Keeps the buy count current without a refetch. A product with no entry gets 1, a
                // count of 2 becomes 3, and negative markers such as -1 and -2 stay unchanged.
                ShopProductInfo info = _shopInfo.shopProductInfo.Find(x => x.productIndex == _product.Index);
                if (info == null)
                    _shopInfo.shopProductInfo.Add(new ShopProductInfo { productIndex = _product.Index, buyCnt = 1 });
                else if (0 <= info.buyCnt)
                    info.buyCnt++;
            });
        }

        public void PurchaseItemShop(tb_ProductList _product, Action _onSuccess)
        {
            // No failure callback is attached here.
            RequestBuyProduct(_product, string.Empty).OnSuccessContinueWith(_onSuccess);
        }

        public void PurchasePartnerItemShop(tb_ProductList _product, Action _onSuccess, Action _onFail = null)
        {
            // _onFail runs when the server request fails.
            RequestBuyProduct(_product, string.Empty).OnSuccessContinueWith(_onSuccess).OnErrorContinueWith(_onFail);
        }

        public WaitForResponse PurchaseSupplyBox(tb_ProductList _product)
        {
            // Returns the waitable so the caller can chain its own handlers.
            return RequestBuyProduct(_product, string.Empty);
        }

        /// <summary>
        /// A product with a store id ("0" means none) is paid in the store first and then given by
        /// the server against the store's receipt; the loading cover the caller raised is lowered
        /// either way.
        /// </summary>
        public void PurchaseCurrencyShop(tb_ProductList _product, Action _onSuccess, Action _onFail = null)
        {
            // Shared by the store failure and the server error paths; it lowers the loading cover
            // before calling _onFail.
            Action onFail = () =>
            {
                BF_UiManager.Instance.SetLoading(false);
                _onFail.CallSafe();
            };
            // Receives the store receipt, or an empty string, and sends it with the product;
            // success lowers the cover before calling _onSuccess.
            Action<string> buy = receipt =>
            {
                RequestBuyProduct(_product, receipt)
                    .OnSuccessContinueWith(() =>
                    {
                        BF_UiManager.Instance.SetLoading(false);
                        _onSuccess.CallSafe();
                    })
                    .OnErrorContinueWith(onFail);
            };

            // For example, InappId "0" or empty buys straight from the server; any other id goes
            // through Iap.Purchase, which calls buy with the receipt or calls onFail.
            if (string.IsNullOrEmpty(_product.InappId) || _product.InappId.Equals("0"))
                buy(string.Empty);
            else
                MonoBehaviourSingleton<PlatformService>.Instance.Iap.Purchase(_product.InappId, buy, onFail);
        }
        #endregion
    }
}
