/*
 * Main reinforcement popup for one item. It shows the item and its abilities, offers three cost
 * tabs (item, coral, coupon), sends the reinforce request and hands over to the result popup. Show
 * loads the item's reinforce rows and restores the tab last used, which is stored in
 * BF_DataManager so it survives closing and reopening. Each tab's panel sets the reinforce
 * button's state through SetBtnReinforceInteractable and may update the success-rate text. After a
 * successful reply, ResultReinforce removes the spent materials locally, applies the level on
 * success and replaces this popup with Popup_ItemReinforceResult.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;
using System.Linq;

namespace BaseFrame
{
    public class Popup_ItemReinforce : PopupViewController
    {
        /// <summary>
        /// Values match the tab buttons' name suffixes, such as Button_Tab_on_0, and are sent to
        /// the server as cost_Type.
        /// </summary>
        private enum eItemReinforceCostType
        {
            Item,
            Coral,
            Coupon,
            Max
        }

        [SerializeField]
        private ItemReinforce_ItemInfo itemReinforce_ItemInfo;
        [SerializeField]
        private ItemReinforce_AbilityInfo itemReinforce_AbilityInfo;
        [SerializeField]
        private ItemReinforceCostType_Item itemReinforceCostType_Item;
        [SerializeField]
        private ItemReinforceCostType_Coral itemReinforceCostType_Coral;
        [SerializeField]
        private ItemReinforceCostType_Coupon itemReinforceCostType_Coupon;
        [SerializeField]
        private Button btnReinforce;

        [HideInInspector]
        public ItemInfo itemInfo;
        private tb_ItemEx tbItem;
        private tb_ItemReinforceEx[] tbItemReinforceList;
        private tb_ItemReinforceEx tbItemReinforce;
        private int nowCostType;
        private int needPearl;
        private int needCoin;
        private int needCoral;

        /// <summary>
        /// Kept from OnBtnOk so that ResultReinforce can remove the exact item that was sent as the
        /// cost.
        /// </summary>
        private int selectNeedItemUid;
        private Animator reinforceAni;
        private bool isReinforceAni;
        private bool isSuccessReinforce;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }

        public override void OnBackKey()
        {
            // Once ResultReinforce has started, the back key does nothing. Otherwise the inventory
            // is told to reselect its item before the popup closes.
            if (isReinforceAni)
            {
                return;
            }

            GameMessenger.Instance.Send(new Inventory_Ui.SelectItemMessage());

            base.OnBackKey();
        }
        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            itemInfo = parameters.GetValue<ItemInfo>("item_info");
            tbItem = TableData.Instance.GetItem(itemInfo.itemIndex);
            tbItemReinforceList = tb_ItemReinforce.Manager.GetItemReinforceList(tbItem.ReinforceType);
            isReinforceAni = false;

            reinforceAni = gameObject.GetComponent<Animator>();

            itemReinforce_ItemInfo.Open(tbItem, itemInfo);
            itemReinforce_AbilityInfo.Open(itemInfo, tbItemReinforceList, IsMaxReinforce());
            SetTabInfo(BF_DataManager.Instance.nowItemReinforceCostType);

        }

        private bool IsMaxReinforce()
        {
            // Max means the count equals the number of rows, so a type with 10 rows is at max at
            // +10.
            bool isMaxReinforce = itemInfo.reinforceCount == tbItemReinforceList.Length;

            return isMaxReinforce;
        }
        /// <summary>
        /// Shows the on-button for the chosen tab and the off-button for every other tab, then
        /// rebuilds the cost panel. The choice is also saved globally for the next time the popup
        /// opens.
        /// </summary>
        private void SetTabInfo(int _tabType)
        {
            nowCostType = _tabType;
            BF_DataManager.Instance.nowItemReinforceCostType = nowCostType;
            for (int i = 0; i < (int)eItemReinforceCostType.Max; i++)
            {
                if (nowCostType == i)
                {
                    Buttons["Button_Tab_off_" + i].gameObject.SetActive(false);
                    Buttons["Button_Tab_on_" + i].gameObject.SetActive(true);
                }
                else
                {
                    Buttons["Button_Tab_off_" + i].gameObject.SetActive(true);
                    Buttons["Button_Tab_on_" + i].gameObject.SetActive(false);
                }
            }

            SetCostInfo();
        }

        private void SetCostInfo()
        {
            // All three panels are hidden first, and only the chosen one activates itself in its
            // SetData. A tab value outside the enum therefore leaves no panel shown.
            itemReinforceCostType_Item.SetActive(false);
            itemReinforceCostType_Coral.SetActive(false);
            itemReinforceCostType_Coupon.SetActive(false);

            // The row is the list entry at the current count, so an item at +2 uses element 2.
            tbItemReinforce = tbItemReinforceList[itemInfo.reinforceCount];
            switch (nowCostType)
            {
                case (int)eItemReinforceCostType.Item:
                    itemReinforceCostType_Item.SetData(tbItemReinforce);
                    SetReinforceSuccesRateInfo(itemInfo.reinforceType, itemInfo.reinforceCount, (int)eItemReinforceSuccessRateType.None);
                    break;
                case (int)eItemReinforceCostType.Coral:
                    itemReinforceCostType_Coral.SetData(tbItemReinforce);
                    SetReinforceSuccesRateInfo(itemInfo.reinforceType, itemInfo.reinforceCount, (int)eItemReinforceSuccessRateType.None);
                    break;
                case (int)eItemReinforceCostType.Coupon:
                    itemReinforceCostType_Coupon.SetData(tbItemReinforce, itemInfo);
                    SetReinforceSuccesRateInfo(itemInfo.reinforceType, itemInfo.reinforceCount, (int)eItemReinforceSuccessRateType.None);
                    break;
            }
        }

        public void SetBtnReinforceInteractable(bool _isInteractable)
        {
            btnReinforce.interactable = _isInteractable;
        }

        #region 상세정보 강화 성공 확률


        /// <summary>
        /// Looks up, across the whole table, the row for the next level (count plus one) of the
        /// given reinforce type. Its rate is stored in thousandths of a percent, so 75000 is shown
        /// as 75%. Any coupon effect other than None skips the lookup and shows 100%.
        /// </summary>
        public void SetReinforceSuccesRateInfo(int _reinforceType, int _reinforceCount, int _couponEffect = (int)eItemReinforceSuccessRateType.None)
        {
            _reinforceCount++;
            string successRate = BF_Localization.Instance.GetText("Item_Reinforce_Probability", eTextCategory.Item);
            float percent = 100;
            if (_couponEffect == (int)eItemReinforceSuccessRateType.None)
            {
                tb_ItemReinforceEx tbItemReinforceEx = TableData.Instance.GetItemReinforceRaw().Values.ToList().Find(x => x.ReinforceType == _reinforceType && x.ReinforceLv == _reinforceCount);

                percent = tbItemReinforceEx.ReinforceRateTextkey / 1000f;
            }

            Labels["Text_SuccessRateInfo"].text = string.Format("{0} {1}%", successRate, percent);
        }

        #endregion

        #region 버튼 이벤트

        public void OnBtnTab(int _tabType)
        {
            BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);
            SetTabInfo(_tabType);
        }

        public void OnBtnCancel()
        {
            OnBackKey();
        }

        public void OnBtnOk()
        {
            // Both cost fields default to zero and are filled only by the tab that uses them. The
            // item tab sends the selected item's uid when the row needs an item, and the coupon
            // tab sends the picked coupon index.
            DorteTor.Service.ReinforceService service = DorteTor.Service.ReinforceService.Spawn();
            service.Context.user_item_idx = itemInfo.itemUId;
            service.Context.cost_Type = nowCostType;
            service.Context.cost_Item_Idx = 0;  
            service.Context.coupon_Index = 0;

            if (nowCostType == (int)eItemReinforceCostType.Item)
            {
                selectNeedItemUid = 0;
                if (itemReinforceCostType_Item.eNeedItemType != eItemReinforceNeedItemType.None)
                {
                    selectNeedItemUid = itemReinforceCostType_Item.ItemReinforceNeedItem[(int)itemReinforceCostType_Item.eNeedItemType].GetSelectItemUid();
                    service.Context.cost_Item_Idx = selectNeedItemUid;
                }
            } else if (nowCostType == (int)eItemReinforceCostType.Coupon)
            {
                service.Context.coupon_Index = itemReinforceCostType_Coupon.selectCouponIndex;
            }

            service.Request(true)
                .OnSuccess(res =>
                {
                    // The server's player state replaces the local one before the outcome is
                    // applied.
                    GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                    ResultReinforce(res.success);
                });
        }

        #endregion

        private void ResultReinforce(bool _isSuccessReinforce)
        {
            isSuccessReinforce = _isSuccessReinforce;

            // Materials are removed whether or not the reinforcement succeeded: a single item by
            // its uid, a stack by the row's cost count, or one coupon.
            if (nowCostType == (int)eItemReinforceCostType.Item)
            {
                if (itemReinforceCostType_Item.eNeedItemType == eItemReinforceNeedItemType.Item)
                {
                    GameIoc.InventoryViewModel.RemoveHaveItem(tbItemReinforce.CostItemType, selectNeedItemUid);
                }
                else if (itemReinforceCostType_Item.eNeedItemType == eItemReinforceNeedItemType.StackItem)
                {
                    GameIoc.InventoryViewModel.RemoveStackItemCount(tbItemReinforce.CostItemIndex, tbItemReinforce.CostItemCount);
                }
            } else if (nowCostType == (int)eItemReinforceCostType.Coupon)
            {
                GameIoc.InventoryViewModel.RemoveStackItemCount(itemReinforceCostType_Coupon.selectCouponIndex, 1);
            }

            if (isSuccessReinforce)
            {
                // Only on success is the item passed to SetReinforceItem.
                GameIoc.InventoryViewModel.SetReinforceItem(itemInfo);
            }
            
            // Set before closing so that OnBackKey ignores further back presses.
            isReinforceAni = true;

            CallBackForAnimationEvent();
            PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Reinforce, _isSuccessReinforce);
        }

        /// <summary>
        /// Public, and also called directly from ResultReinforce. Pushes the result popup, with the
        /// item and the outcome as parameters, before popping this one.
        /// </summary>
        public void CallBackForAnimationEvent()
        {
            PopupReinforceResult();
            FlowNavigationHelper.Pop(this);
        }

        private void PopupReinforceResult()
        {
            Parameters param = FlowNavigationHelper.SpawnParam();
            param["item_info"] = itemInfo;
            param["success"] = isSuccessReinforce;
            FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemReinforceResult, param);
        }
    }
}
