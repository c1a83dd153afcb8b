/*
 * List entry for a coin item in the grade shop. Setup stores the user's grade item, loads its
 * tb_GradeShop row and fills in the icon, localized name and price. It then passes the row to the
 * base SetGrade, which shows sold-out, rank-locked or nothing. The info button opens the common
 * item info popup built from the same row and the user's purchase key. OnBtnSelect does nothing
 * until Setup has stored a grade item.
 */
using BaseFrame;
using DG.Tweening;
using DorteTor.Data;
using DorteTor.Service.Param;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class CoinShopListUnit : BaseShopListUnit
    {
        [SerializeField]
        private AtlasImage icon;
        [SerializeField]
        private Text textName;

        [SerializeField]
        private ShopProductPrice _shopProductPrice;

        [SerializeField]
        private Button _infoButton;

        private bool isLack;

        private tb_Shop _shopRecord;
        private ShopViewModel _shopViewModel;
        private UserGradeItem _userGradeItem;

        private void Awake()
        {
            _infoButton.onClick.AddListener(this.OnBtnSelect);
        }

        public void Setup(UserGradeItem gradeItem)
        {
            _userGradeItem = gradeItem;
            // The single row lookup feeds both the display and SetGrade, which reads its
            // GradeGroup to find the level limit.
            var gradeShopRecord = tb_GradeShop.Manager.GetItemByIndex(gradeItem.grade_shop_idx);
            _shopViewModel = GameIoc.ViewModel.GetInstance<ShopViewModel>();
            _shopRecord = null;
            icon.atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
            // Unlike Popup_CoinShopBuy, the sprite name is built from both ItemType and ItemIndex.
            icon.spriteName = ResourceHelper.ItemSpriteName(gradeShopRecord.ItemType, gradeShopRecord.ItemIndex);
            // Same name format as Popup_CoinShopBuy: the count, a space, then the localized name
            // for "Common_ConsumeItemName_" plus ItemIndex.
            textName.text =
                $"{gradeShopRecord.ItemCount} {BF_Singleton<BF_Localization>.Instance.GetText("Common_ConsumeItemName_" + gradeShopRecord.ItemIndex, eTextCategory.Common)}";
            _shopProductPrice.SetPrice(gradeShopRecord.CostIndex, gradeShopRecord.CostCount, 0, 0);

            SetGrade(gradeShopRecord , gradeItem);
        }


        public void OnBtnSelect()
        {
            // Guards presses that happen before Setup, when no grade item is stored yet.
            if (_userGradeItem != null)
            {
                var grade_shop_rec = tb_GradeShop.Manager.GetItemByIndex(_userGradeItem.grade_shop_idx);
                var item_rec = tb_Item.Manager.GetItemByIndex(grade_shop_rec.ItemIndex);
                // In this description, ItemIndex holds the grade shop index and ItemKey holds the
                // user's purchase key. item_rec, by contrast, is looked up in tb_Item by the row's
                // ItemIndex.
                var msarParam = new GradeShopViewModel.GradeShopDesc
                {
                    ItemType = grade_shop_rec.ItemType,
                    CostIndex = grade_shop_rec.CostIndex,
                    CostAmount = grade_shop_rec.CostCount,
                    ItemKey = _userGradeItem.gs_purchase_key,
                    ItemIndex = _userGradeItem.grade_shop_idx,
                    ItemCount = grade_shop_rec.ItemCount
                };

                var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
                // Opens the popup with the grade shop button type and a null final argument; any
                // purchase happens from inside that popup, not from this entry.
                popup.OpenCurrencyItem(msarParam, item_rec, eCommonItemInfo_ButtonType.GradeShop, null);
            }
        }

        private void SuccessPurchase()
        {
            // Sends RefreshShopMessage first, then opens the localized success popup, the same
            // sequence Popup_PartnerItemShopInfo uses after a purchase.
            GameMessenger.Instance.Send(new ShopViewController.RefreshShopMessage());
            var message = BF_Singleton<BF_Localization>.Instance.GetText("Common_Success_Buy", eTextCategory.Common);
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, message, "");
        }
    }
}
