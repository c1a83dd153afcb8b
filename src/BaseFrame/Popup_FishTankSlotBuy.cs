/*
 * Confirms buying one more slot for a fish tank. Open reads the next extension's currency item and
 * price from the tank's table record. OK asks FishTankViewModel to buy the slot, and the popup
 * closes and runs the caller's callback only after that request succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame {
    public class Popup_FishTankSlotBuy : PopupViewController {
        private FishTankInfo fishTankInfo;
        private Action m_didOk;

        [SerializeField] private AtlasImage iconCost;
        private int costItemIndex;
        private int cost;

        private void Awake() {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }

        public void Open(FishTankInfo _itemInfo, Action _didOk = null) {
            fishTankInfo = _itemInfo;

            var record = TableData.Instance.GetFishTank(_itemInfo.index);
            Labels["Text_FishTankName"].text = record.GetName();

            // Both arrays are indexed by the next extension number: a tank with slotExtendCount 2
            // reads entry 3 of BuySlotItemIndex and BuySlotCost.
            costItemIndex = record.BuySlotItemIndex[fishTankInfo.slotExtendCount + 1];
            iconCost.spriteName = ResourceHelper.ItemSpriteName(costItemIndex);
            int getItemCount = GameIoc.PlayerViewModel.GetConsumeItemCount(costItemIndex);

            cost = record.BuySlotCost[fishTankInfo.slotExtendCount + 1];

            // OK stays disabled and the cost turns red when the player holds fewer of the currency
            // item than the cost.
            Buttons["Button_Ok"].interactable = cost <= getItemCount;
            Labels["Text_Cost"].text = cost.ToString();
            Labels["Text_Cost"].color = cost <= getItemCount ? Color.white : Color.red;

            m_didOk = _didOk;

            Show(null);
        }

        public void OnBtnCancel() {
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk() {
            var viewModel = GameIoc.ViewModel.GetInstance<FishTankViewModel>();
            // The popup is closed only from SuccessAddSlot, not here.
            viewModel.RequestBuyAquariumSlot(fishTankInfo.index)
                     .OnSuccessContinueWith(SuccessAddSlot);
        }

        private void SuccessAddSlot() {
            m_didOk.CallSafe();
            FlowNavigationHelper.Pop(this);
        }
    }
}
