/*
 * Drives the grade shop popup. Show reads the shared GradeShopViewModel and fills the looping
 * scroll from its GradeItems list. It also starts a one-second countdown and subscribes to the
 * refresh count and to purchase messages. Hide disposes all three subscriptions, which are
 * registered under this controller. A refresh goes through a confirm popup and then the view
 * model's refresh request, and the cells are rebuilt from the start. A purchase arrives as a
 * PurchaseItemMessage, is sent to the buy request for its shop type, and ends with a success popup
 * and a redraw of the cells.
 */
using System;
using BaseFrame;
using DorteTor.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
public class GradeShopViewController : PopupViewController
{
    [SerializeField] private LoopScrollRect _scrollRect;
    [SerializeField] private RectTransform _scrollContent;
    [SerializeField] private Text _remainingTimeLabel;
    [SerializeField] private AtlasImage _currencyImage;
    [SerializeField] private Text _currencyAmountLabel;
    [SerializeField] private Text _refreshCountLabel;
    [SerializeField] private Button _refreshButton;
    [SerializeField] private Button _blindCloseButton;
    [SerializeField] private Button _closeButton;

    /// <summary>
    /// Prefab names returned to the scroll rect, one per shop type.
    /// </summary>
    private const string ITEM_SHOP_LIST_UNIT_NAME = "ItemShopListUnit";
    private const string PARTNER_SHOP_LIST_UNIT_NAME = "PartnerShopListUnit";
    private const string COIN_SHOP_LIST_UNIT_NAME = "CoinShopListUnit";

    private GradeShopViewModel _gradeShopVm;

    private void Awake()
    {
        // 흐린 배경 클릭
        _blindCloseButton.OnClickAsObservable().Subscribe(_ => FlowNavigationHelper.Pop(this));

        // X 버튼 클릭
        _closeButton.OnClickAsObservable().Subscribe(_ => FlowNavigationHelper.Pop(this));

        // 새로고침 버튼 클릭
        _refreshButton.OnClickAsObservable().Subscribe(_ => OnClickReset());

        // The scroll rect asks OnPrefabName which prefab to create for an index, then calls
        // OnInitializeCell to fill it.
        _scrollRect.prefabNameFunc = OnPrefabName;
        _scrollRect.initializeCellFunc = OnInitializeCell;
    }

    public override void Show(Parameters parameters)
    {
        base.Show(parameters);

        //컨텐츠 튜토리얼
        BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckContentsTutorial((int)BF_Enum.eContentsIndex.Shop);

        // Show does not request the list; it shows whatever GradeItems already holds.
        _gradeShopVm = GameIoc.ViewModel.GetInstance<GradeShopViewModel>();

        _scrollRect.totalCount = _gradeShopVm.GradeItems.Count;
        _scrollRect.RefillCells();

        // The currency shown here is the same index and amount passed to the refresh confirm popup
        // as its cost.
        _currencyImage.spriteName = ResourceHelper.CoinShopSpriteName(_gradeShopVm.CurrencyIndex);
        _currencyAmountLabel.text = _gradeShopVm.CurrencyAmount.ToString();

        // Drawn once now, because the interval below first fires only after one second.
        UpdateRemainingTime();

        DisposableManager.Add(this, Observable.Interval(TimeSpan.FromSeconds(1))
                .Subscribe(_ => UpdateRemainingTime()));

        // The property sends its current value on subscribe, so the label is set at once. For
        // example, a maximum of 5 with 2 resets used shows "(3/5)".
        DisposableManager.Add(this, _gradeShopVm.RefreshRemainingCount.Subscribe(x =>
        {
            _refreshCountLabel.text =
            string.Format ("({0}/{1})", x, BF_Define.GRADE_SHOP_REFRESH_MAX);
        }));

        DisposableManager.Add(this, MessageBroker.Default.Receive<PurchaseItemMessage>()
                .Subscribe(OnPurchaseItem));
    }

    public override void Hide()
    {
        base.Hide();

        // Ends the timer, the count and the message subscriptions. Without this they would keep
        // running while hidden and pile up on the next Show.
        DisposableManager.Dispose(this);
    }

    private void UpdateRemainingTime()
    {
        // Subtracts the current time from the last synced server time. Only Hours and Minutes are
        // printed, so days and seconds are dropped: 1 day, 3h 7m 59s shows "03:07".
        var remainingTime = _gradeShopVm.GetRemainingTime() - BF_Util.GetNowDateTime(true);
        _remainingTimeLabel.text = string.Format("{0:00}:{1:00}", remainingTime.Hours, remainingTime.Minutes);
    }

    private void OnClickReset()
    {
        var data = FlowNavigationHelper.SpawnParam();
        data["desc"] = BF_Singleton<BF_Localization>.Instance.GetText("Popup_GradeShop_Reset", eTextCategory.Popup);
        data["title"] = BF_Singleton<BF_Localization>.Instance.GetText("Popup_GradeShop_Title", eTextCategory.Popup);
        data["ok"] = BF_Singleton<BF_Localization>.Instance.GetText("Common_Ok", eTextCategory.Common);
        data["cancel"] = BF_Singleton<BF_Localization>.Instance.GetText("Common_Cancel", eTextCategory.Common);
        data["currency_index"] = _gradeShopVm.CurrencyIndex;
        data["currency_amount"] = _gradeShopVm.CurrencyAmount;
        // The confirm popup calls this back only on OK; cancel leaves the shop unchanged.
        data["did_ok"] = new Action(OnConfirmConsumption);
        FlowNavigationHelper.PushPopup(ePopupUi.Popup_ConfirmConsumption, data);
    }

    private void OnConfirmConsumption()
    {
        // Runs only after a successful response. By then the view model has replaced GradeItems,
        // so the count is reset and the cells are rebuilt from the first index.
        _gradeShopVm.RequestRefresh ().OnSuccessContinueWith (() =>
            {
                _scrollRect.totalCount = _gradeShopVm.GradeItems.Count;
                _scrollRect.RefillCells(0);                
            });        
    }

    /// <summary>
    /// ItemKey is the item's gs_purchase_key, ItemIndex its grade_shop_idx, and ItemType an
    /// eItemType value that selects the buy request.
    /// </summary>
    public struct PurchaseItemMessage
    {
        public int ItemKey;
        public int ItemIndex;
        public int ItemType;
    }

    private void OnPurchaseItem(PurchaseItemMessage msg)
    {
        var gradeShopVm = GameIoc.ViewModel.GetInstance<GradeShopViewModel>();
        // Shop types other than the three below send no request.
        var shopType = ResourceHelper.ItemTypeToShopType((BF_Enum.eItemType)msg.ItemType);

        switch (shopType)
        {
            case ShopType.Currency:
            gradeShopVm.RequestBuyCurrencyItem(msg.ItemKey, msg.ItemIndex).OnSuccessContinueWith(OnBuyComplete);
            break;
            case ShopType.Item:
            gradeShopVm.RequestBuyItem(msg.ItemKey, msg.ItemIndex).OnSuccessContinueWith(OnBuyComplete);
            break;
            case ShopType.PartnerItem:
            gradeShopVm.RequestBuyPartnerItem(msg.ItemKey, msg.ItemIndex).OnSuccessContinueWith(OnBuyComplete);
            break;
        }
    }

    private void OnBuyComplete()
    {
        var desc = BF_Singleton<BF_Localization>.Instance.GetText("Common_Success_Buy", eTextCategory.Common);
        BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, desc);
        // Redraws the existing cells so they pick up the is_soldout flag the view model set on
        // success.
        _scrollRect.RefreshCells();
    }

    private string OnPrefabName(int index)
    {
        // Index -1 gets the item prefab without any data lookup.
        if (index == -1)
        {
            return ITEM_SHOP_LIST_UNIT_NAME;
        }

        var gradeShopItemData = _gradeShopVm.GradeItems[index];
        var shopType = GetShopType(gradeShopItemData.grade_shop_idx);
        // Unknown shop types fall back to the item prefab.
        switch (shopType)
        {
            case ShopType.Currency:
            return COIN_SHOP_LIST_UNIT_NAME;
            case ShopType.Item:
            return ITEM_SHOP_LIST_UNIT_NAME;
            case ShopType.PartnerItem:
            return PARTNER_SHOP_LIST_UNIT_NAME;
            default:
            return ITEM_SHOP_LIST_UNIT_NAME;
        }
    }

    private void OnInitializeCell(Transform go, int index)
    {
        if (index == -1)
        {
            return;
        }

        var gradeShopItemData = _gradeShopVm.GradeItems[index];
        // The same GetShopType call as OnPrefabName, so the component fetched here matches the
        // prefab chosen for this index.
        var shopType = GetShopType(gradeShopItemData.grade_shop_idx);
        switch (shopType)
        {
            case ShopType.Currency:
            go.GetComponent<CoinShopListUnit>().Setup(gradeShopItemData);
            break;
            case ShopType.Item:
            go.GetComponent<ItemShopListUnit>().Setup(gradeShopItemData);
            break;
            case ShopType.PartnerItem:
            go.GetComponent<PartnerShopListUnit>().Setup(gradeShopItemData);
            break;
        }
    }

    private Data.ShopType GetShopType(int gradeShopIndex)
    {
        // Looks up the tb_GradeShop row by grade_shop_idx and maps its ItemType to a shop type.
        var gradeShopDesc = Data.tb_GradeShop.Manager.GetItemByIndex(gradeShopIndex);
        return ResourceHelper.ItemTypeToShopType((BF_Enum.eItemType)gradeShopDesc.ItemType);
    }
}
}
