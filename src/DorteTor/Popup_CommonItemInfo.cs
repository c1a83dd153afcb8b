/*
 * Shows the detail popup for either a regular item or a partner item, choosing which info, ability
 * and set panels appear and which action buttons the bottom bar gets. Each public Open overload
 * first clears the table references with ResetTbData. It then stores its own source (item row,
 * owned ItemInfo, shop product, grade shop entry, in-game UI or selection list), the button type
 * and the OK callback, and calls the private Open, which lays out the panels and calls Show. The
 * panels and the button bar receive OnBtnOk, which runs the stored callback and pops the popup.
 */
using System;
using UnityEngine;
using DorteTor.Data;
using BaseFrame;

namespace DorteTor
{
    public class Popup_CommonItemInfo : PopupViewController
    {
        [SerializeField] CommonItemInfo_Info commonItemInfo_Info;
        [SerializeField] CommonItemInfo_Ability commonItemInfo_Ability;
        [SerializeField] CommonItemInfo_Set commonItemInfo_Set;

        [SerializeField] CommonItemInfo_PartnerItemInfo commonItemInfo_PartnerItemInfo;
        [SerializeField] CommonItemInfo_PartnerItemAbility commonItemInfo_PartnerItemAbility;
        [SerializeField] CommonItemInfo_Buttons commonItemInfo_Buttons;

        /// <summary>
        /// Runs when the popup closes through OnBtnOk; each Open overload replaces it.
        /// </summary>
        private Action m_didOk;

        private bool isPartnerItem;
        /// <summary>
        /// Quantity handed to the info panel; it is set by the gain, shop product and currency
        /// overloads and reset to 0 after each layout, so a later opening does not reuse it.
        /// </summary>
        private int gainItemCount;
        private tb_Item tbItem = null;
        private ItemInfo itemInfo = null;
        private tb_ProductList tbShop = null;
        /// <summary>
        /// ResetTbData does not clear this, inGameUi or popupHaveItemSelectList, so they keep
        /// values from an earlier opening; only the matching button type reads each of them.
        /// </summary>
        private GradeShopViewModel.GradeShopDesc gradeShopDesc = null;

        private FF_InGame_Ui inGameUi = null;
        private Popup_HaveItemSelectList popupHaveItemSelectList = null;

        private eCommonItemInfo_ButtonType eButtonType;
        private int reinforce;
        private int durability;

        private tb_PartnerItemEx tbPartnerItem = null;


        /// <summary>
        /// gainItemCount is set after ResetTbData and survives the second reset inside
        /// Open(tb_Item, ...), because that reset leaves counts alone. An index missing from the
        /// item table is treated as a partner item, and the partner panels are not given the count.
        /// </summary>
        public void OpenGainItem(int _itemIndex, int _gainItemCount, eCommonItemInfo_ButtonType _eButtonType = eCommonItemInfo_ButtonType.Normal, Action _didOk = null)
        {
            ResetTbData();

            gainItemCount = _gainItemCount;

            tbItem = TableData.Instance.GetItem(_itemIndex);

            if (tbItem == null)
            {
                OpenPartner(_itemIndex, _eButtonType, _didOk);
            }
            else
            {
                Open(tbItem, _eButtonType, _didOk);
            }
        }

        /// <summary>
        /// Same lookup as OpenGainItem but without a quantity; an index not in the item table falls
        /// back to the partner item table.
        /// </summary>
        public void Open(int _itemIndex, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            tbItem = TableData.Instance.GetItem(_itemIndex);

            if (tbItem == null)
            {
                OpenPartner(_itemIndex, _eButtonType, _didOk);
            }
            else
            {
                Open(tbItem, _eButtonType, _didOk);
            }
        }


        public void Open(tb_Item _tbItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            tbItem = _tbItem;
            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }

        /// <summary>
        /// Owned item: the table row is looked up from the item's index, and the ItemInfo itself
        /// goes to the info, ability and set panels and to the inventory, in-game and trade button
        /// bars.
        /// </summary>
        public void Open(ItemInfo _itemInfo, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            // itemInfo
            tbItem = TableData.Instance.GetItem(_itemInfo.itemIndex);
            itemInfo = _itemInfo;

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }

        public void Open(tb_ProductList _tbProduct, tb_Item _tbItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            // tbProduct
            tbShop = _tbProduct;
            tbItem = _tbItem;

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            // The product's ItemCount becomes the quantity shown for a shop purchase.
            gainItemCount = _tbProduct.ItemCount;

            Open();
        }


        /// <summary>
        /// Like the ItemInfo overload, but also keeps the in-game UI for the InGame button bar.
        /// </summary>
        public void Open(FF_InGame_Ui _inGameUi, ItemInfo _itemInfo, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            inGameUi = _inGameUi;

            // itemInfo
            tbItem = TableData.Instance.GetItem(_itemInfo.itemIndex);
            itemInfo = _itemInfo;

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }


        /// <summary>
        /// Grade shop item: stores the grade shop entry for the GradeShop button bar; no quantity
        /// is set.
        /// </summary>
        public void Open(GradeShopViewModel.GradeShopDesc gradeShopDesc, tb_Item _tbItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            this.gradeShopDesc = gradeShopDesc;
            tbItem = _tbItem;

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }



        /// <summary>
        /// Keeps the selection list so the ItemTradeEquippedItem button bar can refer back to it.
        /// </summary>
        public void Open(Popup_HaveItemSelectList _popupHaveItemSelectList, ItemInfo _itemInfo, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            popupHaveItemSelectList = _popupHaveItemSelectList;

            // itemInfo
            tbItem = TableData.Instance.GetItem(_itemInfo.itemIndex);
            itemInfo = _itemInfo;

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }



        /// <summary>
        /// Resets and loads the partner row, then Open(tb_PartnerItemEx, ...) resets again and
        /// stores that row with the button type and callback.
        /// </summary>
        private void OpenPartner(int _itemIndex, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            // Partner Item
            tbPartnerItem = TableData.Instance.GetPartnerItem(_itemIndex);

            Open(tbPartnerItem, _eButtonType, _didOk);
        }

        /// <summary>
        /// Partner items go through Open(true), which switches the layout to the partner panels.
        /// </summary>
        public void Open(tb_PartnerItemEx _tbPartnerItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            tbPartnerItem = _tbPartnerItem;
            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open(true);
        }

        public void Open(tb_ProductList _tbShop, tb_PartnerItemEx _tbPartnerItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            tbShop = _tbShop;
            tbPartnerItem = _tbPartnerItem;
            eButtonType = _eButtonType;
            m_didOk = _didOk;

            gainItemCount = _tbShop.ItemCount;

            Open(true);
        }

        public void Open(GradeShopViewModel.GradeShopDesc gradeShopDesc, tb_PartnerItemEx _tbPartnerItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            this.gradeShopDesc = gradeShopDesc;
            tbPartnerItem = _tbPartnerItem;
            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open(true);
        }


        /// <summary>
        /// Looks up the item row from the shop record's ItemIndex and uses the record's ItemCount
        /// as the quantity.
        /// </summary>
        public void OpenCurrencyItem(tb_ProductList shopRecord, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            tbShop = shopRecord;
            gainItemCount = shopRecord.ItemCount;
            tbItem = TableData.Instance.GetItem(shopRecord.ItemIndex);

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }

        public void OpenCurrencyItem(GradeShopViewModel.GradeShopDesc gradeShopDesc, tb_Item _tbItem, eCommonItemInfo_ButtonType _eButtonType, Action _didOk = null)
        {
            ResetTbData();

            this.gradeShopDesc = gradeShopDesc;
            tbItem = _tbItem;
            gainItemCount = gradeShopDesc.ItemCount;

            eButtonType = _eButtonType;
            m_didOk = _didOk;

            Open();
        }


        /// <summary>
        /// Clears only the table sources, the owned ItemInfo and the partner flag. Every overload
        /// calls it first so that one opening's item cannot leak into the next.
        /// </summary>
        private void ResetTbData()
        {
            tbShop = null;
            tbItem = null;
            itemInfo = null;         
            tbPartnerItem = null;

            isPartnerItem = false;
        }

        private void Open(bool _isPartnerItem = false)
        {
            isPartnerItem = _isPartnerItem;

            // All content panels are hidden first so that only the ones chosen below are visible,
            // whatever the previous opening showed.
            commonItemInfo_Info.SetActive(false);
            commonItemInfo_Ability.SetActive(false);
            commonItemInfo_Set.SetActive(false);

            commonItemInfo_PartnerItemInfo.SetActive(false);
            commonItemInfo_PartnerItemAbility.SetActive(false);


            // 아이템
            if (isPartnerItem)
            {
                // Wearable partner types (clothes, hair and the accessory slots) get the
                // information and ability panels; every other partner type shows information only.
                switch ((PartnerItemType)tbPartnerItem.ItemType)
                {
                    // 착용 가능 아이템(infomation + ability)
                    case PartnerItemType.Clothes:
                    case PartnerItemType.AccHead:
                    case PartnerItemType.AccFace:
                    case PartnerItemType.AccUpperBody:
                    case PartnerItemType.AccArm:
                    case PartnerItemType.Hair:
                        commonItemInfo_PartnerItemInfo.Open(tbPartnerItem, OnBtnOk);
                        commonItemInfo_PartnerItemAbility.Open(tbPartnerItem);
                        break;

                    // 어빌리티 없는 아이템(infomation)
                    default:
                        commonItemInfo_PartnerItemInfo.Open(tbPartnerItem, OnBtnOk);
                        break;
                }
            }
            else
            {
                // Rod, Reel, Lure and Line show info and ability, plus the set panel when
                // ItemSetType is above 0. Bait, Special, Rare and Special2 show info and ability.
                // Any other type shows info only.
                switch (tbItem.ItemType)
                {
                    // reinforce ability
                    case (int)BaseFrame.BF_Enum.eItemType.Rod:
                    case (int)BaseFrame.BF_Enum.eItemType.Reel:
                    case (int)BaseFrame.BF_Enum.eItemType.Lure:
                    case (int)BaseFrame.BF_Enum.eItemType.Line:
                        {
                            commonItemInfo_Info.Open(tbItem, itemInfo, gainItemCount, OnBtnOk);
                            commonItemInfo_Ability.Open(tbItem, itemInfo);

                            if (tbItem.ItemSetType > 0)
                            {
                                commonItemInfo_Set.Open(tbItem, itemInfo);
                            }
                        }
                        break;

                    // not reinforce ability
                    case (int)BaseFrame.BF_Enum.eItemType.Bait:
                    case (int)BaseFrame.BF_Enum.eItemType.Special:
                    case (int)BaseFrame.BF_Enum.eItemType.Rare:
                    case (int)BaseFrame.BF_Enum.eItemType.Special2:
                        {
                            commonItemInfo_Info.Open(tbItem, itemInfo, gainItemCount, OnBtnOk);
                            commonItemInfo_Ability.Open(tbItem, itemInfo);
                        }
                        break;

                    // don't see ability
                    default:
                        commonItemInfo_Info.Open(tbItem, itemInfo, gainItemCount, OnBtnOk);
                        break;
                }
            }


            // 어떤 버튼이 필요한지
            if (eButtonType == eCommonItemInfo_ButtonType.Shop)
            {
                // Shop buttons get the product record. The chain covers six button types; any
                // other value, such as Normal, makes no call to the button bar.
                commonItemInfo_Buttons.OpenFromShop(tbShop, isPartnerItem, OnBtnOk);
            }
            else if (eButtonType == eCommonItemInfo_ButtonType.None)
            {
                commonItemInfo_Buttons.Open(eButtonType, tbItem, OnBtnOk);
            }
            else if (eButtonType == eCommonItemInfo_ButtonType.InGame)
            {
                commonItemInfo_Buttons.OpenFromInGame(inGameUi, itemInfo, OnBtnOk);
            }
            else if (eButtonType == eCommonItemInfo_ButtonType.Inventory)
            {
                commonItemInfo_Buttons.OpenFromInventory(tbItem, itemInfo, OnBtnOk);
            }
            else if (eButtonType == eCommonItemInfo_ButtonType.GradeShop)
            {
                commonItemInfo_Buttons.OpenFromGradeShop(gradeShopDesc, OnBtnOk);
            }
            else if (eButtonType == eCommonItemInfo_ButtonType.ItemTradeEquippedItem)
            {
                commonItemInfo_Buttons.OpenFromItemTrade(popupHaveItemSelectList, itemInfo, OnBtnOk);
            }


            gainItemCount = 0;

            Show(null);
        }

        /// <summary>
        /// Also given to the panels as their close action; the callback runs before the popup is
        /// popped.
        /// </summary>
        public void OnBtnOk()
        {
            m_didOk.CallSafe();
            FlowNavigationHelper.Pop(this);
        }
    }
}
