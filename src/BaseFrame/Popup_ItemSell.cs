/*
 * Shows one owned item with the coin it would fetch if sold, then asks the server to sell it. Show
 * reads the item from the "item_info" parameter, fills the icon, rarity, tier, reinforce and
 * durability widgets, and picks one of three price rules by item kind. Only stackable items show
 * the count controls; the plus, minus and max buttons wired in Awake change sellItemCount and
 * recompute price as count times sales cost. OnBtnOk sends type, unique id and count, and on
 * success updates the player, closes the popup, removes the sold units from the inventory and
 * refreshes it.
 */
using UnityEngine;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DG.Tweening;

namespace BaseFrame
{
    public class Popup_ItemSell : DorteTor.PopupViewController
    {
        [SerializeField]
        private AtlasImage _iconItem;

        [SerializeField]
        private GameObject _stackCntObj;
        [SerializeField]
        private UnityEngine.UI.Button _minusCntBtn;
        [SerializeField]
        private UnityEngine.UI.Button _plusCntBtn;
        [SerializeField]
        private UnityEngine.UI.Button _maxCntBtn;
        [SerializeField]
        private UnityEngine.UI.Text _CntText;
        /// <summary>
        /// Set in Show and read by every button handler, so Show has to run before any of them.
        /// </summary>
        private ItemInfo itemInfo;
        /// <summary>
        /// Displayed price only; the sell request carries type, id and count, never this value.
        /// </summary>
        private int price;

        /// <summary>
        /// Units to sell: reset to 1 in each Show, kept between 1 and haveCount by the plus and
        /// minus buttons, and sent as item_count.
        /// </summary>
        private int sellItemCount;

        /// <summary>
        /// The three InitInternal calls run here, before any Show, which then indexes Labels,
        /// Sprites and Textures by name.
        /// </summary>
        private void Awake()
        {
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();

            _minusCntBtn.onClick.AddListener(ButtonMinusStack);
            _plusCntBtn.onClick.AddListener(ButtonPlusStack);
            _maxCntBtn.onClick.AddListener(ButtonMaxStack);
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            itemInfo = parameters.GetValue<ItemInfo>("item_info");
            // Reset on every open so a count chosen for an earlier item does not carry over.
            sellItemCount = 1;
            _CntText.text = sellItemCount.ToString();

            var itemData = TableData.Instance.GetItem(itemInfo.itemIndex);

            // Both start hidden; only an equipped item whose set check passes turns the background
            // back on, and Text_Set stays hidden.
            Sprites["Image_SetBg"].gameObject.SetActive(false);
            Labels["Text_Set"].gameObject.SetActive(false);

            if (itemInfo.isEquipment)
            {
                var checkItemSet = BF_DataManager.Instance.itemData.CheckItemSet(itemData.ItemSetType);
                Sprites["Image_SetBg"].gameObject.SetActive(checkItemSet);
            }

            // The text is written even when hidden, so a count of 0 gives a hidden "+0".
            Labels["Text_ItemReinforce"].gameObject.SetActive(0 < itemInfo.reinforceCount ? true : false);
            Labels["Text_ItemReinforce"].text = string.Format("+{0}", itemInfo.reinforceCount);

            Textures["ItemBg_bg"].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemInfo.itemRarity);
            Textures["IconFrame"].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, itemInfo.itemRarity);
            Textures["Item_Grade"].texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, itemInfo.itemRarity);

            // A durability of 5 on a just-sell equip item reads "x5"; any other item, or
            // durability 0, leaves the label blank.
            if (ItemData.IsJustSellEquipItem(itemInfo.itemType) && 0 < itemInfo.durability)
            {
                Labels["Text_ItemDurability"].text = string.Format("x{0}", itemInfo.durability);
            }
            else
            {
                Labels["Text_ItemDurability"].text = string.Empty;
            }
            
            _iconItem.spriteName = ResourceHelper.ItemSpriteName(itemInfo.itemType, itemInfo.itemIndex);

            // Hidden when TierMatch is 0 or less; otherwise TierMatch 3 reads "T3".
            Labels["Text_Tier"].gameObject.SetActive(0 < itemData.TierMatch);
            Labels["Text_Tier"].text = string.Format("T{0}", itemData.TierMatch);
            Labels["Text_ItemName"].text = DorteTor.Data.TableExtension.GetName(itemData);

            price = 0;

            // Checked before the stack rule, so an item matching both gets the capsule price. The
            // float math keeps the fraction from dropping to 0: durability 30 of table Durability
            // 100 with SalesCost 500 gives 0.3 * 500 = 150, then truncates to int.
            if (ItemData.IsCapsuleItem(itemInfo.itemType))
            {
                price = (int)((float)itemInfo.durability / (float)itemData.Durability * itemData.SalesCost);

                _stackCntObj.SetActive(false);
                Labels["Text_SellInfo"].gameObject.SetActive(true);
            }
            else if (BF_DataManager.Instance.itemData.IsStackItem(itemInfo.itemType))
            {
                // sellItemCount is 1 here, so the first price shown equals SalesCost.
                price = sellItemCount * itemData.SalesCost;

                _stackCntObj.SetActive(true);
                Labels["Text_SellInfo"].gameObject.SetActive(false);
            }
            else
            {
                // Sales cost minus the repair cost of lost durability: SalesCost 1000,
                // maxDurability 50, durability 40 and DurabilityRepair 20 give 1000 - 10 * 20 =
                // 800.
                price = itemData.SalesCost - (itemInfo.maxDurability - itemInfo.durability) * itemData.DurabilityRepair;

                _stackCntObj.SetActive(false);
                Labels["Text_SellInfo"].gameObject.SetActive(true);
            }

            Labels["Text_Price"].text = price.ToString();
        }

        public override void OnBackKey()
        {
            OnBtnCancel();
        }

        /// <summary>
        /// Shared by the cancel button and the back key; the inventory is told about a selection
        /// before the popup closes.
        /// </summary>
        public void OnBtnCancel()
        {
            GameMessenger.Instance.Send(new Inventory_Ui.SelectItemMessage());
            FlowNavigationHelper.Pop(this);
        }
        
        /// <summary>
        /// Does nothing when not connected; the player update runs before SuccessSellItem inside
        /// the success callback.
        /// </summary>
        public void OnBtnOk()
        {
            if (BF_App.Instance.IsConnectServer())
            {
                var sellItemService = SellItemService.Spawn();
                sellItemService.Context.item_type = itemInfo.itemType;
                sellItemService.Context.user_item_idx = itemInfo.itemUId;
                sellItemService.Context.item_count = sellItemCount;

                sellItemService.Request().OnSuccess(res =>
                {
                    var playerVM = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
                    playerVM.UpdatePlayer(res.player);

                    SuccessSellItem();

                    PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Sell, 0);
                });
            }
        }

        /// <summary>
        /// The sold units leave the inventory model before RefreshAllMessage, so the redraw
        /// reflects the sale; the localized success notice opens last.
        /// </summary>
        private void SuccessSellItem()
        {
            FlowNavigationHelper.Pop(this);
            GameIoc.InventoryViewModel.RemoveHaveItem(itemInfo, sellItemCount);
            GameMessenger.Instance.Send(new Inventory_Ui.RefreshAllMessage());

            var text = BF_Localization.Instance.GetText("Common_Success_Sell", eTextCategory.Common);
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, text, string.Empty);
        }

        /// <summary>
        /// Stops at haveCount: with 3 owned and 3 chosen, a press changes nothing.
        /// </summary>
        public void ButtonPlusStack()
        {
            if (sellItemCount < itemInfo.haveCount)
            {
                var itemData = DorteTor.Data.TableData.Instance.GetItem(itemInfo.itemIndex);
                sellItemCount += 1;
                _CntText.text = sellItemCount.ToString();

                price = sellItemCount * itemData.SalesCost;
                Labels["Text_Price"].text = price.ToString();
            }
        }

        /// <summary>
        /// Stops at 1, so the count never drops to zero.
        /// </summary>
        public void ButtonMinusStack()
        {
            if (1 < sellItemCount)
            {
                var itemData = DorteTor.Data.TableData.Instance.GetItem(itemInfo.itemIndex);
                sellItemCount -= 1;
                _CntText.text = sellItemCount.ToString();

                price = sellItemCount * itemData.SalesCost;
                Labels["Text_Price"].text = price.ToString();
            }
        }

        /// <summary>
        /// Jumps straight to everything owned: 12 held at SalesCost 50 sets the count to 12 and
        /// price to 600.
        /// </summary>
        public void ButtonMaxStack()
        {
            var itemData = DorteTor.Data.TableData.Instance.GetItem(itemInfo.itemIndex);
            _CntText.text = itemInfo.haveCount.ToString();
            sellItemCount = itemInfo.haveCount;
            price = itemInfo.haveCount * itemData.SalesCost;
            Labels["Text_Price"].text = price.ToString();
        }
    }
}
