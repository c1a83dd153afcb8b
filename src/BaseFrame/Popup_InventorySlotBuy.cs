/*
 * Confirmation popup for buying extra inventory slots, priced by how many times the player has
 * already bought them. Show looks up the slot count and cost for this purchase number, shows the
 * cost icon, and disables OK when the player lacks the cost item. OnBtnOk either asks the server
 * to extend the bag and applies the returned player state, or applies the purchase locally when
 * offline. Both paths run the caller's did_ok action and close the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DorteTor;

namespace BaseFrame
{
    public class Popup_InventorySlotBuy : PopupViewController
    {
        Action m_didOk;

        [SerializeField]
        private AtlasImage iconCost;
        private int costItemIndex;
        private int cost;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);
            
            m_didOk = parameters.GetValueOrDefault<Action>("did_ok", null);

            int buyCount = BF_DataManager.Instance.playerData.GetInventorySlotAddTimes();
            Labels["Text_Title"].text = BF_Localization.Instance.GetText("Common_Title_Buy_Slot", eTextCategory.Common);
            string questionMesasge = BF_Localization.Instance.GetText("Common_Question_Buy_Slot", eTextCategory.Common);
            Labels["Text_Info"].text = string.Format(questionMesasge, BF_Define.ADD_INVENTORY_SLOT_COUNT[buyCount]);

            // Past the end of the cost tables the last entry is reused. With three cost entries, a
            // fifth purchase (buyCount 4) is priced as index 2.
            if (BF_Define.ADD_INVENTORY_SLOT_COST_INDEX.Length - 1 < buyCount)
            {
                buyCount = BF_Define.ADD_INVENTORY_SLOT_COST_INDEX.Length - 1;
            }

            cost = BF_Define.ADD_INVENTORY_SLOT_COST[buyCount];
            costItemIndex = BF_Define.ADD_INVENTORY_SLOT_COST_INDEX[buyCount];
            iconCost.spriteName = ResourceHelper.ItemSpriteName(costItemIndex);

            // Buying with exactly the owned amount is allowed. Red text and a disabled OK both
            // mean the player holds less than the cost.
            int hasCost = GameIoc.PlayerViewModel.GetConsumeItemCount(costItemIndex);
            Buttons["Button_Ok"].interactable = cost <= hasCost ? true : false;
            Labels["Text_Cost"].text = cost.ToString();
            Labels["Text_Cost"].color = cost <= hasCost ? Color.white : Color.red;
        }

        public void OnBtnCancel()
        {
            FlowNavigationHelper.Pop(this);
        }

        public void OnBtnOk()
        {
            if (BF_App.Instance.IsConnectServer())
            {
                DorteTor.Service.ExtendBagService
                    .Spawn()
                    .Request(true)
                    .OnSuccess(res =>
                    {
                        PlayerViewModel playerViewModel = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
                        playerViewModel.UpdatePlayer(res.player);

                        SuccessSlotBuy();
                    });
            }
            else
            {
                // Offline, the cost item is deducted and the slot count raised here, after did_ok
                // has run and the popup has been popped.
                SuccessSlotBuy();
                GameIoc.PlayerViewModel.AddConsumeItem(costItemIndex, -cost);
                BF_DataManager.Instance.playerData.AddInventorySlotCount();
            }
            
        }

        private void SuccessSlotBuy()
        {
            m_didOk.CallSafe();
            FlowNavigationHelper.Pop(this);
        }
    }
}
