/*
 * Confirms repairing all equipped items for a price supplied by the caller. Show reads the
 * equipped list, the price and a did_ok callback, and disables the repair button, painting the
 * price red, when owned coin is below price. OK finds the item of each type 1 to 4, sends its
 * unique id or -1 when already full, and on success updates the player, closes and invokes did_ok.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DorteTor.Service;
using BaseFrame;

namespace DorteTor
{
    public class Popup_ItemRepairAll : PopupViewController
    {
        [SerializeField]
        Text textPrice;

        [SerializeField]
        Text textRepairInfo;

        [SerializeField]
        Button btnRepair;

        List<ItemInfo> equipItemList;
        System.Action m_didOk;
        int price;

        private void Awake()
        {
            InitInternalLabel();
        }

        public override void Show(BaseFrame.Parameters parameters)
        {
            base.Show(parameters);

            equipItemList = parameters.GetValue<List<ItemInfo>>("equip_item_list");
            price = parameters.GetValue<int>("price");
            m_didOk = parameters.GetValue<System.Action>("did_ok");

            textPrice.text = price.ToString();

            var ownGold = GameIoc.PlayerViewModel.GetCoin();
            // Owning 900 against a price of 1000 turns the price red and disables the button; an
            // equal amount is allowed.
            bool isNoMoney = ownGold < price;
            textPrice.color = (true == isNoMoney) ? Color.red : Color.white;
            btnRepair.interactable = !isNoMoney;
        }

        public override void OnBackKey()
        {
            OnBtnCancel();
        }

        public void OnBtnCancel()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // Types 1 to 4 map to user_item_idx_1 to user_item_idx_4, and each found entry's
            // fields are read directly.
            var itemWeapon = equipItemList.Find(x => x.itemType == 1);
            // -1 marks an item already at full durability: 50/50 sends -1, while 40/50 sends its
            // itemUId.
            var itemWeaponIdx = (itemWeapon.durability == itemWeapon.maxDurability) ? -1 : itemWeapon.itemUId;
            var itemPants = equipItemList.Find(x => x.itemType == 2);
            var itemPantsIdx = (itemPants.durability == itemPants.maxDurability) ? -1 : itemPants.itemUId;
            var itemPart = equipItemList.Find(x => x.itemType == 3);
            var itemPartIdx = (itemPart.durability == itemPart.maxDurability) ? -1 : itemPart.itemUId;
            var itemCostume = equipItemList.Find(x => x.itemType == 4);
            var itemCostumeIdx = (itemCostume.durability == itemCostume.maxDurability) ? -1 : itemCostume.itemUId;

            var repairEquipAllService = RepairEquipAllService.Spawn();
            var context = repairEquipAllService.Context;
            context.user_item_idx_1 = itemWeaponIdx;
            context.user_item_idx_2 = itemPantsIdx;
            context.user_item_idx_3 = itemPartIdx;
            context.user_item_idx_4 = itemCostumeIdx;

            repairEquipAllService.Request().OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                SuccessRepairAll();

                PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Repair, "EquipAll");
            });
        }

        /// <summary>
        /// The popup closes before did_ok runs.
        /// </summary>
        private void SuccessRepairAll()
        {
            FlowNavigationHelper.Pop(this);
            m_didOk.CallSafe();
        }
    }
}
