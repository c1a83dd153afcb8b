/*
 * Popup that shows a partner item and lets the player buy it. Awake wires four buttons: Accept
 * starts the purchase, while Cancel, Close and BlindClose only pop the popup. Show needs both a
 * "product" record and an "item_record". The item record supplies the icon, name and description,
 * and the product record supplies the price and is kept for the purchase.
 */
using BaseFrame;
using DorteTor.Data;
using UnityEngine.UI;

namespace DorteTor
{
    public class Popup_PartnerItemShopInfo : PopupViewController
    {
        /// <summary>
        /// Groups the widgets assigned in the inspector. Awake and Show use each one without a null
        /// check, so every field must be assigned.
        /// </summary>
        [System.Serializable]
        private class BaseUiBind
        {
            public AtlasImage Icon;
            public Text Name;
            public Text Explain;
            public ShopProductPrice Price;
            public Button BlindClose;
            public Button Close;
            public Button Accept;
            public Button Cancel;

        }

        [UnityEngine.SerializeField]
        private BaseUiBind _baseBind;

        private tb_ProductList _productRecord;

        private void Awake()
        {
            _baseBind.Accept.onClick.AddListener(this.OnClickAccept);
            _baseBind.Cancel.onClick.AddListener(() => { FlowNavigationHelper.Pop(this); });
            _baseBind.BlindClose.onClick.AddListener(() => {FlowNavigationHelper.Pop(this);});
            _baseBind.Close.onClick.AddListener(() => {FlowNavigationHelper.Pop(this);});
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            _productRecord = parameters.GetValue<tb_ProductList>("product");
            // The item record is used only to fill the display here and is not kept; the purchase
            // uses the product record alone.
            var itemRecord = parameters.GetValue<tb_PartnerItemEx>("item_record");

            _baseBind.Icon.spriteName = ResourceHelper.PartnerItemSpriteName(itemRecord.Index); 
            _baseBind.Name.text = 	itemRecord.GetName();
            _baseBind.Explain.text = 	itemRecord.GetDesc();
            _baseBind.Price.SetPrice(_productRecord);
        }

        private void OnClickAccept()
        {
            var vm = GameIoc.ViewModel.GetInstance<ShopViewModel>();
            // On success it sends RefreshShopMessage, opens a lobby popup with the localized
            // "Common_Success_Buy" text, then pops this popup. The popup stays open if the success
            // callback never runs.
            vm.PurchasePartnerItemShop(_productRecord, () =>
            {
                GameMessenger.Instance.Send(new ShopViewController.RefreshShopMessage());
                var message = BF_Singleton<BF_Localization>.Instance.GetText("Common_Success_Buy", eTextCategory.Common);
                BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, message , "");
                FlowNavigationHelper.Pop(this);

            }, null);
        }
    }
}
