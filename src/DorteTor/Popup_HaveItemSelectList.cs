/*
 * Lists the player's owned copies of one item, or the partner items for an index, as selectable
 * slots, and hands the chosen one back to the opener. Open stores the item type and index, decides
 * from the type which list to build, creates the slot lists and fills them through SetData. It
 * then sets the title and guide for item trade or reinforce and shows the popup. Each slot is
 * cloned from a hidden template under content and initialized with this popup, so a tap reaches
 * ChoiceFromSlot, which passes the pick to the didOk callback and closes. SetRefresh rebuilds the
 * slots from current data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;
using System;
using BaseFrame;
using System.Linq;

namespace DorteTor
{
    public class Popup_HaveItemSelectList : PopupViewController
    {
        [SerializeField] private GameObject content;
        [SerializeField] private GameObject m_itemSlotPrefeb;
        [SerializeField] private GameObject m_partnerItemSlotPrefeb;

        private List<ItemInfo> itemInfoList;

        private List<HaveItemSelectListUnit> unitList;


        private PartnerItemPair[] partnerItemInfoList = null;


        private List<HavePartnerItemSelectListUnit> unitPartnerItemList;


        /// <summary>
        /// When set, this owned item is left out of the list by its unique id, so the item being
        /// reinforced cannot be picked for itself.
        /// </summary>
        private ItemInfo reinforceItemInfo = null;


        private System.Action<ItemInfo, PartnerItemPair> didOk;

        private int itemType;
        private int itemIndex;
        private bool isPartnerItem;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();

            // Both slot templates sit under content and are cloned per slot; they are hidden so
            // they never appear as a list entry.
            if (m_itemSlotPrefeb.activeInHierarchy)
            {
                m_itemSlotPrefeb.SetActive(false);
            }

            if (m_partnerItemSlotPrefeb.activeInHierarchy)
            {
                m_partnerItemSlotPrefeb.SetActive(false);
            }
        }

        public void Open(PopupHaveItemSelectListUiType _uiType, int _itemType, int _itemIndex, ItemInfo _reinforceItemInfo, System.Action<ItemInfo, PartnerItemPair> _didOk = null)
        {
            itemType = _itemType;
            itemIndex = _itemIndex;
            reinforceItemInfo = _reinforceItemInfo;
            isPartnerItem = IsPartnerItem(itemType);
            didOk = _didOk;

            // Created before SetData because ClearListChild clears them, so SetRefresh needs Open
            // to have run first.
            unitPartnerItemList = new List<HavePartnerItemSelectListUnit>();
            unitList = new List<HaveItemSelectListUnit>();

            SetData();

            string sTitle = string.Empty;
            string sGuide = string.Empty;

            // Any other UI type leaves the title and guide empty.
            if (_uiType == PopupHaveItemSelectListUiType.itemTrade)
            {
                sTitle = BF_Localization.Instance.GetText("Itemtrade_TargetItem", eTextCategory.Itemtrade);
                sGuide = BF_Localization.Instance.GetText("Itemtrade_Guide", eTextCategory.Itemtrade);

            }
            else if (_uiType == PopupHaveItemSelectListUiType.itemReinforce)
            {
                sTitle = BF_Localization.Instance.GetText("Reinforce_Title", eTextCategory.Reinforce);
                sGuide = BF_Localization.Instance.GetText("Reinforce_Guide", eTextCategory.Reinforce);
            }

            Labels["Text_Title"].text = sTitle;
            Labels["Text_Guide"].text = sGuide;

            Show(null);
        }

        /// <summary>
        /// Only Rod, Reel, Lure and Line count as regular items; every other type, including
        /// unknown values, uses the partner item list.
        /// </summary>
        private bool IsPartnerItem(int _itemType)
        {
            bool isPartnerItem = true;

            switch ((BaseFrame.BF_Enum.eItemType)_itemType)
            {
                case BaseFrame.BF_Enum.eItemType.Rod:
                case BaseFrame.BF_Enum.eItemType.Reel:
                case BaseFrame.BF_Enum.eItemType.Lure:
                case BaseFrame.BF_Enum.eItemType.Line:
                    isPartnerItem = false;
                    break;
            }

            return isPartnerItem;
        }


        public void SetRefresh()
        {
            SetData();
        }

        /// <summary>
        /// Moves the content back to its anchored origin so that a rebuilt list does not keep the
        /// old scroll offset, then rebuilds the slots from the list that matches the item type.
        /// </summary>
        private void SetData()
        {
            // 스크롤 위치 초기화
            content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            if (isPartnerItem)
            {
                DictionaryToPartnerItemList();
            }
            else
            {
                DictionaryToList();
            }
        }

        private void DictionaryToList()
        {
            ClearListChild();

            // itemIndex로 유저가 가지고 있는 itemInfo 반환
            itemInfoList = GameIoc.InventoryViewModel.GetHaveItemList(itemIndex);

            if (reinforceItemInfo != null)
            {
                itemInfoList = itemInfoList.FindAll(x=>x.itemUId != reinforceItemInfo.itemUId);
            }

            for (int i = 0; i < itemInfoList.Count; i++)
            {
                SetListObj(itemInfoList[i], i);
            }

            SetActiveNoListInfoText(itemInfoList.Count);
        }

        private void SetListObj(ItemInfo _tbItemTrade, int _slotIndex)
        {
            // The clone is activated because the template is inactive; the slot index goes into
            // the object name and is passed to Init.
            GameObject itemList = IBaseUi.CreateChild(content, m_itemSlotPrefeb);
            itemList.SetActive(true);
            itemList.gameObject.name = "itemList_" + _slotIndex;

            HaveItemSelectListUnit comp = itemList.GetComponent<HaveItemSelectListUnit>();
            comp.Init(this, itemInfoList[_slotIndex], _slotIndex);

            unitList.Add(comp);
        }

        private void DictionaryToPartnerItemList()
        {
            ClearListChild();

            // itemIndex로 유저가 가지고 있는 itemInfo 반환
            partnerItemInfoList = GameIoc.PartnerViewModel.GetPartnerItems(itemIndex);

            for (int i = 0; i < partnerItemInfoList.Length; i++)
            {
                SetPartnerItemListObj(partnerItemInfoList[i], i);
            }

            SetActiveNoListInfoText(partnerItemInfoList.Length);
        }

        private void SetPartnerItemListObj(PartnerItemPair _tbItemTrade, int _slotIndex)
        {
            GameObject itemList = IBaseUi.CreateChild(content, m_partnerItemSlotPrefeb);
            itemList.SetActive(true);
            itemList.gameObject.name = "partnerItemList_" + _slotIndex;

            HavePartnerItemSelectListUnit comp = itemList.GetComponent<HavePartnerItemSelectListUnit>();
            comp.Init(this, partnerItemInfoList[_slotIndex], _slotIndex);

            unitPartnerItemList.Add(comp);
        }


        private void ClearListChild()
        {
            // m_itemSlotPrefeb 제외하고 모두 삭제
            foreach (Transform child in content.transform)
            {
                // Both templates are skipped so they can be cloned again. Unity's Destroy takes
                // effect at the end of the frame, so the old slots are still children while this
                // loop runs.
                if (m_itemSlotPrefeb != child.gameObject && m_partnerItemSlotPrefeb != child.gameObject)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }

            unitList.Clear();
            unitPartnerItemList.Clear();
        }


        /// <summary>
        /// Runs the opener's callback, if any, with the chosen item and partner item, then closes
        /// the list.
        /// </summary>
        public void ChoiceFromSlot(ItemInfo _itemInfo, PartnerItemPair _partnerItemInfo)
        {
            // 오픈한 곳에서 선택한 값을 받아 처리하도록 처리 집중
            if (didOk != null)
                didOk(_itemInfo, _partnerItemInfo);

            FlowNavigationHelper.Pop(this);
        }

        private void SetActiveNoListInfoText(int _listCount)
        {
            // Shows the empty-list message only when no slot was created.
            Labels["Text_NoListInfo"].gameObject.SetActive(_listCount == 0);
        }

        public void OnBtnClose()
        {
            FlowNavigationHelper.Pop(this);
        }
    }
}
