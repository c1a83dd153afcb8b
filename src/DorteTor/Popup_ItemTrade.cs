/*
 * Runs the item trade popup: it builds a scrolling list of trade offers for the current tab, lets
 * the player pick one, shows the items and currency it needs, and sends the trade request. Show
 * resets the tab and rarity filter and then rebuilds through SetTab and SetData. DictionaryToList
 * filters the table rows and spawns one ItemTradeListUnit per row. The same index is then used in
 * both tbItemTradeList and itemTradeListUnitList, so the two lists must stay in step. After the
 * server answers, SuccessItemTrade removes the spent items from the local view models, rebuilds
 * the list and pushes Popup_ItemTradeResult. The rarity filter and the "affordable only" flag live
 * in BF_DataManager rather than in this popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using UnityEngine;
using static BaseFrame.BF_Enum;
using DorteTor.Data;
using DorteTor.Service;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace DorteTor
{
    public class Popup_ItemTrade : PopupViewController
    {
        /// <summary>
        /// Holds the success type from the last server response, which SuccessItemTrade passes on
        /// to the result popup.
        /// </summary>
        eItemTradeSuccessType itemTradeSuccessType;

        [UnityEngine.SerializeField] GameObject content;
        [UnityEngine.SerializeField] GameObject m_slotPrefeb;
        [UnityEngine.SerializeField] ItemTrade_TargetItemInfo targetItemInfo;
        [UnityEngine.SerializeField] ItemTrade_NeedItemInfo needItemInfo;
        [UnityEngine.SerializeField] GameObject tradeBtnInfo;
        [UnityEngine.SerializeField] GameObject sortListObj;
        [UnityEngine.SerializeField] AtlasImage iconTradeCost;

        /// <summary>
        /// Holds the table rows currently shown, after the filters. Position i here matches
        /// itemTradeListUnitList[i] and the slot named "itemList_i".
        /// </summary>
        List<tb_ItemTradeEx> tbItemTradeList;
        List<ItemTradeListUnit> itemTradeListUnitList;

        /// <summary>
        /// Also read by ItemTradeListUnit, so a slot can tell whether it is already the selected
        /// one.
        /// </summary>
        [HideInInspector] public eItemTradeTabType nowItemTradeTabType;
        [HideInInspector] public int nowSelectTargetItemListArrIndex;

        /// <summary>
        /// Only one of these two is set per trade. GoItemTrade clears both before each request, so
        /// the result popup never sees an item from an earlier trade.
        /// </summary>
        Service.Param.Item exchangedItem;
        Service.Param.PartnerInven exchangedPartnerItem;

        /// <summary>
        /// Optional callback taken from the "did_ok" parameter and invoked in Hide, whatever way
        /// the popup is closed.
        /// </summary>
        Action m_didOk;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();

            //_prefab 가비지 방지용
            if (m_slotPrefeb.activeInHierarchy)
                m_slotPrefeb.SetActive(false);
        }

        /// <summary>
        /// Every open starts on the Rod tab with no rarity filter (-1). The "affordable only"
        /// toggle stays in BF_DataManager, so it survives between opens.
        /// </summary>
        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            m_didOk = parameters.GetValueOrDefault<Action>("did_ok");
            nowItemTradeTabType = eItemTradeTabType.Rod;
            // Must exist before SetData runs, because ClearListChild calls Clear on it.
            itemTradeListUnitList = new List<ItemTradeListUnit>();
            BF_DataManager.Instance.itemTradeSortType = -1;
            TutorialManager.Instance.CheckContentsTutorial((int) eContentsType.ItemTrade);

            // SetSortName has to run after the sort type is reset to -1, so the label reads the
            // "all" entry.
            SetCheckImage();
            SetSortName();
            sortListObj.SetActive(false);

            SetTab();
            SetData();
        }

        /// <summary>
        /// Shows the "on" button for the active tab and the "off" button for every other tab, for
        /// tab indices 0 up to Max-1. It needs Buttons entries named Button_Tab_on_i and
        /// Button_Tab_off_i for every i.
        /// </summary>
        void SetTab()
        {
            for (int i = 0; i < (int) eItemTradeTabType.Max; i++)
            {
                if (nowItemTradeTabType == (eItemTradeTabType) i)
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
        }

        // 어떤 탭을 선택해도 리스트를 맨 처음으로
        void SetData()
        {
            content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            // Resets the selection to the first row. DictionaryToList depends on this when it
            // marks slot 0 and fills the detail panels.
            nowSelectTargetItemListArrIndex = 0;

            DictionaryToList();
        }

        /// <summary>
        /// Rebuilds the visible list. It loads all rows for the tab and keeps those whose reward
        /// rarity equals the stored sort type, reading the partner item table on the PartnerItem
        /// tab and the item table on the others. If the toggle is on, it also keeps only rows the
        /// player can afford in items. With no rows left, the detail panels and trade button are
        /// hidden and the empty-list texts are shown.
        /// </summary>
        void DictionaryToList()
        {
            ClearListChild();

            tbItemTradeList = TableData.Instance.GetTbItemTradeList((int) nowItemTradeTabType);

            // sort
            if (BF_DataManager.Instance.itemTradeSortType != -1)
            {
                if (nowItemTradeTabType == eItemTradeTabType.PartnerItem)
                {
                    tbItemTradeList = tbItemTradeList.FindAll(x =>
                        BF_DataManager.Instance.itemTradeSortType == TableData.Instance.GetPartnerItem(x.ItemIndex).Rarity);
                }
                else
                {
                    tbItemTradeList = tbItemTradeList.FindAll(x =>
                        BF_DataManager.Instance.itemTradeSortType == TableData.Instance.GetItem(x.ItemIndex).Rarity);
                }
            }

            if (BF_DataManager.Instance.isCheckEnableItemTradeList)
            {
                tbItemTradeList = tbItemTradeList.FindAll(x =>
                    CheckEnableTradeItem(x));
            }

            {
                int count = tbItemTradeList.Count;
                for (int i = 0; i < tbItemTradeList.Count; i++)
                {
                    SetListObj(tbItemTradeList[i], i);
                }

                if (0 < count)
                {
                    targetItemInfo.gameObject.SetActive(true);
                    needItemInfo.gameObject.SetActive(true);
                    tradeBtnInfo.SetActive(true);
                    Labels["Text_NoListInfo"].gameObject.SetActive(false);
                    Labels["Text_NeedSelectItemInfo"].gameObject.SetActive(false);

                    // Only reached when count is at least 1, so index 0 (set by SetData) exists.
                    itemTradeListUnitList[nowSelectTargetItemListArrIndex].SetSelectMark(true);
                    SetTargetItemInfo();
                }
                else
                {
                    targetItemInfo.gameObject.SetActive(false);
                    needItemInfo.gameObject.SetActive(false);
                    tradeBtnInfo.SetActive(false);
                    Labels["Text_NoListInfo"].gameObject.SetActive(true);
                    Labels["Text_NeedSelectItemInfo"].gameObject.SetActive(true);
                }
            }
        }

        void SetListObj(tb_ItemTradeEx _tbItemTrade, int _slotIndex)
        {
            // Each slot is a copy of the inactive template, so it must be switched on explicitly.
            var obj = IBaseUi.CreateChild(content, m_slotPrefeb);
            obj.SetActive(true);
            obj.gameObject.name = "itemList_" + _slotIndex;
            var itemListUnit = obj.GetComponent<ItemTradeListUnit>();
            itemListUnit.Init(this, _tbItemTrade, _slotIndex);

            itemTradeListUnitList.Add(itemListUnit);
        }

        /// <summary>
        /// The template prefab sits under content, so it is skipped here. Unity's Destroy takes
        /// effect at the end of the frame, so old slots stay in the hierarchy for this frame while
        /// the new ones are appended after them.
        /// </summary>
        void ClearListChild()
        {
            //_content 에 들어가있는 자식들 제거
            foreach (Transform child in content.transform)
            {
                if (m_slotPrefeb != child.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }

            itemTradeListUnitList.Clear();
        }

        /// <summary>
        /// Returns true only if every needed entry with an item index above 0 is owned in at least
        /// the required count. It stops at the first entry that falls short. A row with no such
        /// entry returns false, so it is filtered out when the toggle is on.
        /// </summary>
        bool CheckEnableTradeItem(tb_ItemTradeEx _tbItemTrade)
        {
            bool isOk = false;
            int itemType = 0;
            int itemIndex = 0;
            int haveItemCount = 0;

            for (int i = 0; i < _tbItemTrade.NeedItemType_Normalized.Length; i++)
            {
                itemType = _tbItemTrade.NeedItemType_Normalized[i];
                itemIndex = _tbItemTrade.NeedItemIndex_Normalized[i];

                // Entries with index 0 are padding and are not checked.
                if (0 < itemIndex)
                {
                    switch ((eItemType) itemType)
                    {
                        case eItemType.Rod:
                        case eItemType.Reel:
                        case eItemType.Lure:
                        case eItemType.Line:
                            // Counts only equipment that can be traded, not everything the player
                            // owns.
                            haveItemCount = GameIoc.InventoryViewModel.GetTradableHaveItemCount((eItemType) itemType, itemIndex);
                            break;
                        case eItemType.Material:
                            haveItemCount = GameIoc.InventoryViewModel.GetStackItemCount(itemIndex);
                            break;
                        case eItemType.Partner_Body:
                        case eItemType.Partner_Head:
                        case eItemType.Partner_Face:
                        case eItemType.Partner_Top:
                        case eItemType.Partner_Arm:
                        case eItemType.Partner_Unlock:
                        case eItemType.Partner_DateItem:
                        case eItemType.Partner_Gift:
                        case eItemType.Partner_BuffUnlock:
                        case eItemType.Partner_SkillUnlock:
                        case eItemType.Partner_Hair:
                            // For stackable partner items (ItemStack above 1) the count is the
                            // stack size of the first owned record. For non-stackable ones it is
                            // the number of owned records. For example, three separate copies of a
                            // non-stackable item count as 3.
                            var tbOwnedPartnerItem = TableData.Instance.GetPartnerItem(itemIndex);
                            var haveItems = GameIoc.PartnerViewModel.GetPartnerItems(itemIndex);
                            haveItemCount = 0;
                            if (0 < haveItems.Length)
                            {
                                if (1 < tbOwnedPartnerItem.ItemStack)
                                    haveItemCount = haveItems[0].Item.count;
                                else
                                    haveItemCount = haveItems.Length;
                            }

                            break;
                        // The capsule types leave haveItemCount as it was, so they are checked
                        // against whatever value the previous entry left there.
                        case eItemType.CoinCapsule:
                            break;
                        case eItemType.ExpCapsule:
                            break;
                        case eItemType.BigFishCapsule:
                            break;
                        case eItemType.DamageCapsule:
                            break;
                    }

                    // The required count here is per single trade. The trade count chosen in
                    // needItemInfo does not scale this check.
                    isOk = _tbItemTrade.NeedItemCount_Normalized[i] <= haveItemCount;
                    if (!isOk)
                        break;
                }
            }

            return isOk;
        }


        // ==================================================

        public void OnBtnItemTradeTabType(int _tabType)
        {
            // Tapping the tab that is already active does nothing, so the list is not rebuilt for
            // no reason.
            if (nowItemTradeTabType == (eItemTradeTabType) _tabType)
                return;

            BF_Sound.Instance.PlayEffect(eSound.FX_BT_Tab);

            nowItemTradeTabType = (eItemTradeTabType) _tabType;
            SetTab();
            SetData();
        }

        /// <summary>
        /// Rebuilds the list for the current tab without any tab-change checks. ItemTradeListUnit
        /// calls this when a tier-up message arrives.
        /// </summary>
        public void RefreshList()
        {
            SetTab();
            SetData();
        }

        // ==================================================

        public void SetTargetItemFromSlot(int _arrIndex)
        {
            itemTradeListUnitList[nowSelectTargetItemListArrIndex].SetSelectMark(false);
            nowSelectTargetItemListArrIndex = _arrIndex;

            SetTargetItemInfo();
        }

        /// <summary>
        /// needItemInfo.Init must run before CheckTradeCondition and SetCostInfo, because both read
        /// its trade count.
        /// </summary>
        void SetTargetItemInfo()
        {
            var nowTbItemTrade = itemTradeListUnitList[nowSelectTargetItemListArrIndex].tbItemTrade;

            targetItemInfo.Init(nowTbItemTrade);
            needItemInfo.Init(this, nowTbItemTrade);
            CheckTradeCondition();

            iconTradeCost.spriteName = ResourceHelper.ItemSpriteName(nowTbItemTrade.CostIndex);

            SetCostInfo();
        }

        /// <summary>
        /// The shown cost is the unit cost times the chosen trade count. For example, a cost of 500
        /// at a count of 3 shows 1500.
        /// </summary>
        void SetCostInfo()
        {
            var nowTbItemTrade = tbItemTradeList[nowSelectTargetItemListArrIndex];

            int tradeItemCount = needItemInfo.GetTradeItemCount();

            Labels["Text_TradeCost"].text = string.Format("{0}", nowTbItemTrade.Cost * tradeItemCount);
        }

        /// <summary>
        /// Recomputes the cost label and then the trade button state from the current trade count.
        /// </summary>
        public void SetAddTradeCountInfo()
        {
            SetCostInfo();
            CheckTradeCondition();
        }

        /// <summary>
        /// The trade button is enabled only if the player has enough of the cost currency for unit
        /// cost times count, and needItemInfo also reports the trade as possible. The cost label
        /// turns red whenever the currency is short, even if the needed items are also missing.
        /// </summary>
        public void CheckTradeCondition()
        {
            bool isOk = true;
            var nowTbItemTrade = tbItemTradeList[nowSelectTargetItemListArrIndex];
            int tradeItemCount = needItemInfo.GetTradeItemCount();

            isOk = GameIoc.PlayerViewModel.CompareConsumeItemCount(
                (eConsumeItem) nowTbItemTrade.CostIndex, nowTbItemTrade.Cost * tradeItemCount);
            Labels["Text_TradeCost"].color = isOk ? Color.white : Color.red;

            if (isOk)
                isOk = needItemInfo.IsEnableTrade();


            Buttons["Button_Trade"].interactable = isOk;
        }

        void SetCheckImage()
        {
            Sprites["Image_Check"].gameObject.SetActive(BF_DataManager.Instance.isCheckEnableItemTradeList);
        }

        /// <summary>
        /// Flips the stored "affordable only" flag and rebuilds from the first row.
        /// </summary>
        public void OnBtnCheckEnableTradeList()
        {
            BF_DataManager.Instance.isCheckEnableItemTradeList = !(BF_DataManager.Instance.isCheckEnableItemTradeList);
            SetCheckImage();
            SetData();
        }

        public void OnBtnSort()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            sortListObj.SetActive(true);
        }

        /// <summary>
        /// Button values are shifted down by one, so button 0 stores -1 (no rarity filter) and
        /// button n stores rarity n-1.
        /// </summary>
        public void OnBtnSortType(int _sortRarity)
        {
            BF_DataManager.Instance.itemTradeSortType = (_sortRarity - 1);

            SetSortName();
            OnBtnCloseSortList();

            SetData();
        }

        public void OnBtnCloseSortList()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            sortListObj.SetActive(false);
        }

        void SetSortName()
        {
            // Offsets the stored value by 2. A sort type of -1 reads "Itemtrade_DropdownBox1", and
            // rarity 0 reads "Itemtrade_DropdownBox2".
            var stringId = string.Format("Itemtrade_DropdownBox{0}", BF_DataManager.Instance.itemTradeSortType + 2);

            Labels["Text_Sort"].text = BF_Localization.Instance.GetText(stringId, eTextCategory.Itemtrade);
        }

        // ==================================================

        public void OnBtnTrade()
        {
            var tbItemTradeEx = tbItemTradeList[nowSelectTargetItemListArrIndex];

            //해당 아이템 거래결과에 따른 메세지로 변경
            bool isEquipment = false;
            int itemType = tbItemTradeEx.NeedItemType_Normalized[0];
            
            switch ((eItemType)itemType)
            {
                case eItemType.Partner_Body:
                case eItemType.Partner_Head:
                case eItemType.Partner_Face:
                case eItemType.Partner_Top:
                case eItemType.Partner_Arm:
                case eItemType.Partner_Unlock:
                case eItemType.Partner_DateItem:
                case eItemType.Partner_BuffUnlock:
                case eItemType.Partner_SkillUnlock:
                case eItemType.Partner_Hair:
                case eItemType.Rod:
                case eItemType.Reel:
                case eItemType.Lure:
                case eItemType.Line:
                    isEquipment = true;
                    break;
            }

            if (isEquipment)
            {
                var str = BF_Localization.Instance.GetText("Itemtrade_Guide", eTextCategory.Itemtrade);
                
                BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType2, str, string.Empty, GoItemTrade);
            }
            else 
            {
                GoItemTrade();
            }
        }

        /// <summary>
        /// Sends the trade request. When several needed entries are equipment or partner items, the
        /// UId from the last such entry in table order wins. That UId is cast to int for
        /// user_item_idx. On success, the player data is updated and the received item is added to
        /// the partner or inventory view model before the local cleanup runs.
        /// </summary>
        void GoItemTrade()
        {
            var tbItemTradeEx = tbItemTradeList[nowSelectTargetItemListArrIndex];

            int tradeItemCount = needItemInfo.GetTradeItemCount();

            long itemUId = 0;
            int itemType = 0;
            int itemCount = 0;

            for (int i = 0; i < tbItemTradeEx.NeedItemIndex_Normalized.Length; i++)
            {
                itemType = tbItemTradeEx.NeedItemType_Normalized[i];
                itemCount = tbItemTradeEx.NeedItemCount_Normalized[i];

                if (0 < itemCount)
                {
                    switch ((eItemType) itemType)
                    {
                        case eItemType.Rod:
                        case eItemType.Reel:
                        case eItemType.Lure:
                        case eItemType.Line:
                            itemUId = needItemInfo.GetChoiceItemInfo().itemUId;
                            break;
                        case eItemType.Partner_Body:
                        case eItemType.Partner_Head:
                        case eItemType.Partner_Face:
                        case eItemType.Partner_Top:
                        case eItemType.Partner_Arm:
                        case eItemType.Partner_Unlock:
                        case eItemType.Partner_DateItem:
                        case eItemType.Partner_BuffUnlock:
                        case eItemType.Partner_SkillUnlock:
                        case eItemType.Partner_Hair:
                            itemUId = needItemInfo.GetChoicePartnerItemInfo().Item.idx;
                            break;
                    }
                }
            }

            exchangedItem = null;
            exchangedPartnerItem = null;
            var service = ExchangeItemService.Spawn();
            service.Context.item_trade_idx = tbItemTradeEx.Index;
            service.Context.item_trade_count = tradeItemCount;
            service.Context.user_item_idx = (int) itemUId;
            service.Request().OnSuccess(
                res =>
                {
                    GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                    itemTradeSuccessType = (eItemTradeSuccessType) res.succes_type;

                    // for facebook
                    if (res.exchange_partner_item != null)
                    {
                        exchangedPartnerItem = res.exchange_partner_item;
                        PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Trade,
                            "itemType " + exchangedPartnerItem.item_type);
                        GameIoc.PartnerViewModel.AddItem(res.exchange_partner_item);
                    }
                    else if (res.exchange_item != null)
                    {
                        exchangedItem = res.exchange_item;
                        PlatformService.Facebook.LogEvent(eFacebookEventType.Item, eFacebookEventParam.Item_Trade,
                            "itemType " + exchangedItem.item_type);
                        GameIoc.InventoryViewModel.AddItem(res.exchange_item, 1);
                    }

                    SuccessItemTrade();
                });
        }

        /// <summary>
        /// Mirrors the server-side spend in the local view models. Equipment removes the one chosen
        /// item. Materials remove the per-trade count times the trade count, so 5 needed at 3
        /// trades removes 15. Stackable partner items are removed from the stack, and others remove
        /// the chosen instance by idx.
        /// </summary>
        void SuccessItemTrade()
        {
            var tbItemTradeEx = tbItemTradeList[nowSelectTargetItemListArrIndex];

            int tradeItemCount = needItemInfo.GetTradeItemCount();

            int itemType = 0;
            int itemIndex = 0;
            int itemCount = 0;

            for (int i = 0; i < tbItemTradeEx.NeedItemIndex_Normalized.Length; i++)
            {
                itemType = tbItemTradeEx.NeedItemType_Normalized[i];
                itemIndex = tbItemTradeEx.NeedItemIndex_Normalized[i];
                itemCount = tbItemTradeEx.NeedItemCount_Normalized[i];

                if (0 < itemCount)
                {
                    switch ((eItemType) itemType)
                    {
                        case eItemType.CoinCapsule:
                            break;
                        case eItemType.ExpCapsule:
                            break;
                        case eItemType.BigFishCapsule:
                            break;
                        case eItemType.DamageCapsule:
                            break;
                        case eItemType.Rod:
                        case eItemType.Reel:
                        case eItemType.Lure:
                        case eItemType.Line:
                            GameIoc.InventoryViewModel.RemoveHaveItem(
                                needItemInfo.GetChoiceItemInfo(), 1);
                            break;
                        case eItemType.Material:
                            GameIoc.InventoryViewModel.RemoveStackItemCount(
                                itemIndex, itemCount * tradeItemCount);
                            break;
                        case eItemType.Partner_Body:
                        case eItemType.Partner_Head:
                        case eItemType.Partner_Face:
                        case eItemType.Partner_Top:
                        case eItemType.Partner_Arm:
                        case eItemType.Partner_Unlock:
                        case eItemType.Partner_DateItem:
                        case eItemType.Partner_Gift:
                        case eItemType.Partner_BuffUnlock:
                        case eItemType.Partner_SkillUnlock:
                        case eItemType.Partner_Hair:
                            var tbOwnedPartnerItem = TableData.Instance.GetPartnerItem(itemIndex);
                            var haveItems = GameIoc.PartnerViewModel.GetPartnerItems(tbOwnedPartnerItem.Index);
                            if (0 < haveItems.Length)
                            {
                                if (1 < tbOwnedPartnerItem.ItemStack)
                                    GameIoc.PartnerViewModel.RemoveStackItem(
                                        itemIndex, itemCount * tradeItemCount);
                                else
                                    GameIoc.PartnerViewModel.RemoveItem(needItemInfo.GetChoicePartnerItemInfo()
                                        .Item.idx);
                            }

                            break;
                    }
                }
            }

            // SetData rebuilds the list and moves the selection back to the first row before the
            // result popup is pushed on top.
            targetItemInfo.SetHaveCount();
            SetData();

            var popup = FlowNavigationHelper.PushPopup<Popup_ItemTradeResult>(ePopupUi.Popup_ItemTradeResult);
            popup.Open(nowItemTradeTabType, itemTradeSuccessType, exchangedItem, exchangedPartnerItem);
        }

        // ==================================================

        public void OnBtnClose()
        {
            FlowNavigationHelper.Pop(this);
        }

        public override void Hide()
        {
            base.Hide();
            UnityExtension.CallSafe(m_didOk);
        }

        // ==================================================

        public bool IsPartnerItem(int _itemType)
        {
            bool isPartnerItem = true;

            switch ((eItemType) _itemType)
            {
                case eItemType.Rod:
                case eItemType.Reel:
                case eItemType.Lure:
                case eItemType.Line:
                case eItemType.Material:
                    isPartnerItem = false;
                    break;
            }

            return isPartnerItem;
        }
    } // end ItemTrade
}
