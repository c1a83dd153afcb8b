/*
 * Previews a supply box: its name, tier, rarity, icon, an explanation built from resource and
 * equipment counts, and a scrolling list of possible contents. Show reads the item record, preview
 * list and optional shop record from the parameters. The shop record decides whether the purchase
 * section appears. List cells are filled on demand by OnInitializeCell. A successful purchase
 * refreshes the shop, shows a success message and closes this popup.
 */
using BaseFrame;
using DorteTor.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DorteTor;



namespace DorteTor
{
    /// <summary>
    /// Published through UniRx's MessageBroker by SetRateToggle, so any subscriber learns about
    /// rate-toggle changes without holding a reference to this popup.
    /// </summary>
    public class RateToggleMessage
    {
        public bool isActive;
    }
    public class Popup_SupplyBoxInfo : PopupViewController
    {
        [SerializeField]
        private Text _titleLabel;

        [SerializeField]
        private Text _tierLabel;

        [SerializeField]
        private Text _explainLabel;

        [SerializeField]
        private RawImage _gradeImage;

        [SerializeField]
        private AtlasImage _itemImage;

        [SerializeField]
        private Button _blindButton;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Button _purchaseButton;

        [SerializeField]
        private UnityEngine.UI.LoopScrollRect _scrollRect;

        [SerializeField]
        private GameObject _shopCommandObject;

        [SerializeField]
        private ShopProductPrice _productPrice;

        [SerializeField]
        private Toggle _rateToggle;

        private List<SupplyBoxPreviewItemDesc> _itemList;
        private tb_ProductList _shopRecord;
        /// <summary>
        /// Created in Awake, so it exists before any SetRateToggle call; SetRateToggle keeps it in
        /// step with the published message.
        /// </summary>
        public BoolReactiveProperty IsRateText;

        private void Awake()
        {
            _blindButton.onClick.AddListener(OnClickClose);
            _closeButton.onClick.AddListener(OnClickClose);
            _cancelButton.onClick.AddListener(OnClickClose);
            _purchaseButton.onClick.AddListener(OnClickPurchase);

            // LoopScrollRect asks for cells only as they come into view, and this callback fills
            // each one from _itemList.
            _scrollRect.initializeCellFunc = OnInitializeCell;
            IsRateText = new BoolReactiveProperty();
        }

        public override void Show(Parameters parameters)
        {
            // Reset before base.Show so each opening starts with rates hidden; this does not
            // publish a RateToggleMessage.
            _rateToggle.isOn = false;
            base.Show(parameters);

            // item_record and list are required, while shop_record uses GetValueOrDefault and may
            // be absent.
            var itemRecord = parameters.GetValue<tb_ItemEx>("item_record");
            _itemList = parameters.GetValue<List<SupplyBoxPreviewItemDesc>>("list");
            // A missing shop record hides the purchase section, making the popup a view-only
            // preview.
            _shopRecord = parameters.GetValueOrDefault<tb_ProductList>("shop_record");

            _titleLabel.text = itemRecord.GetName();
            _tierLabel.text = string.Format("T{0}", itemRecord.TierMatch);

            _explainLabel.text = GetExplainText(itemRecord);


            _gradeImage.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, itemRecord.Rarity); ;
            _itemImage.spriteName = ResourceHelper.ItemSpriteName(itemRecord.ItemType, itemRecord.Index);

            // totalCount must be set before RefillCells so the scroll view builds the right number
            // of cells.
            _scrollRect.totalCount = _itemList.Count;

            if (_shopRecord != null)
            {
                _productPrice.SetPrice(_shopRecord);
                _shopCommandObject.SetActive(true);
            }
            else
            {
                _shopCommandObject.SetActive(false);
            }

            // Refilled on every Show so a reused popup does not keep cells from an earlier box.
            _scrollRect.RefillCells();
        }

        public override void Hide()
        {
            base.Hide();
        }

        private void OnInitializeCell(Transform go, int index)
        {
            var item = go.GetComponent<SupplyBoxInfoListUnit>();

            // index runs from 0 to totalCount - 1, so it always falls within _itemList as set in
            // Show.
            item.Setup(_itemList[index], this);
        }

        private void OnClickClose()
        {
            FlowNavigationHelper.Pop(this);
        }

        private void OnClickPurchase()
        {
            var shopViewModel = GameIoc.ViewModel.GetInstance<ShopViewModel>();
            // Records whose CostIndex is 6501 go through PurchaseCurrencyShop with a completion
            // callback, and the loading indicator is turned on here first.
            if (_shopRecord.CostIndex == 6501)
            {
                BF_UiManager.Instance.SetLoading(true);

                shopViewModel.PurchaseCurrencyShop(_shopRecord,
                    () =>
                    {
                        GameMessenger.Instance.Send(new ShopViewController.RefreshShopMessage());

                        var message = BF_Localization.Instance.GetText("Shop_Popup_SuccessBuy_Supplybox", eTextCategory.Shop);
                        BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, message);
                        OnClickClose();
                    });
            }
            else
            {
                // All other records go through PurchaseSupplyBox, and the follow-up runs only when
                // it succeeds.
                shopViewModel.PurchaseSupplyBox(_shopRecord)
                    .OnSuccessContinueWith(() =>
                    {
                        GameMessenger.Instance.Send(new ShopViewController.RefreshShopMessage());

                        var message = BF_Localization.Instance.GetText("Shop_Popup_SuccessBuy_Supplybox", eTextCategory.Shop);
                        BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, message);
                        OnClickClose();
                    });
            }
        }

        public void SetRateToggle(bool toggleActive)
        {
            IsRateText.Value = toggleActive;
            // The reactive property serves code that holds this popup, and the message serves any
            // other subscriber.
            MessageBroker.Default.Publish(new RateToggleMessage { isActive = toggleActive});
        }

        private string GetExplainText(tb_ItemEx itemRecord)
        {
            // Item1 is the resource count and Item2 the equipment count for this box's group
            // index.
            var countInfo = GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().GetCountByGroup(itemRecord.Index);
            var resourceCount = countInfo.Item1;
            var equipmentCount = countInfo.Item2;

            // Picks one of three texts. For example, 3 resources and 0 equipment uses Text_2 with
            // {0} = 3, and when both counts are 0 this branch is used too.
            if (equipmentCount == 0)
            {
                var text = BF_Localization.Instance.GetText("SupplyBox_Popup_Text_2", eTextCategory.SupplyBox);
                return string.Format(text, resourceCount);
            }

            if (resourceCount == 0)
            {
                var text = BF_Localization.Instance.GetText("SupplyBox_Popup_Text_3", eTextCategory.SupplyBox);
                return string.Format(text, equipmentCount);
            }

            // Both counts are nonzero here, so Text_1 takes resources as {0} and equipment as {1}.
            var text2 = BF_Localization.Instance.GetText("SupplyBox_Popup_Text_1", eTextCategory.SupplyBox);
            return string.Format(text2, resourceCount, equipmentCount);
        }
    }
}
