using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service.Param;

namespace DorteTor
{
    /// <summary>
    /// The player's items as the server sends them. Gear and capsules are one ItemInfo each (by uid);
    /// a stackable item is one ItemInfo per item index holding the amount in haveCount. ListUp fills
    /// the list that the inventory tabs scroll through.
    /// </summary>
    public class InventoryViewModel
    {
        private readonly List<ItemInfo> _haveItems = new List<ItemInfo>();
        private readonly List<ItemInfo> _listItems = new List<ItemInfo>();
        private readonly List<ItemInfo> _equipItems = new List<ItemInfo>();

        private ItemData itemData
        {
            get { return BF_DataManager.Instance.itemData; }
        }

        #region 서버 동기화
        public void ClearItem()
        {
            _haveItems.Clear();
            _listItems.Clear();
        }

        public void UpdateItems(List<Item> _items)
        {
            UpdateItems(_items, (int)InventoryEvent.Sync);
        }

        /// <summary>
        /// Items of a Get event are new to the player and are added with a new mark; a sync sets them.
        /// </summary>
        public void UpdateItems(List<Item> _items, int _event)
        {
            if (_items == null)
                return;

            foreach (Item item in _items)
            {
                if (_event == (int)InventoryEvent.Get)
                    AddItem(item, 1);
                else
                    UpdateItem(item);
            }
        }

        /// <summary>
        /// Sets the item to the state the server sent: a stack's amount, or a uid item's fields.
        /// </summary>
        public void UpdateItem(Item _item)
        {
            ItemInfo have = FindHaveItem(_item);
            if (have == null)
            {
                _haveItems.Add(CreateItemInfo(_item, 0));
                return;
            }

            have.haveCount = _item.count;
            have.stack = _item.count;
            if (itemData.IsStackItem(_item.item_type) == false)
            {
                have.reinforceCount = _item.reinforce;
                have.durability = _item.durability;
                have.isEquipment = _item.is_equip;
            }

            if (have.haveCount <= 0)
                _haveItems.Remove(have);
        }

        /// <summary>
        /// Adds a gained item: a stack grows by its count, a uid item is added once.
        /// </summary>
        public void AddItem(Item _item, int _newMarkCount = 1)
        {
            if (_item == null)
                return;

            ItemInfo have = FindHaveItem(_item);
            if (have != null && itemData.IsStackItem(_item.item_type))
            {
                have.haveCount += _item.count;
                have.stack = have.haveCount;
                have.newMarkCount += _newMarkCount;
                return;
            }

            if (have == null)
                _haveItems.Add(CreateItemInfo(_item, _newMarkCount));
        }

        private ItemInfo FindHaveItem(Item _item)
        {
            if (itemData.IsStackItem(_item.item_type))
                return _haveItems.Find(x => x.itemIndex == _item.item_idx);

            return _haveItems.Find(x => x.itemUId == _item.idx);
        }

        private ItemInfo CreateItemInfo(Item _item, int _newMarkCount)
        {
            tb_ItemEx tbItem = tb_Item.Manager.GetItemByIndex(_item.item_idx);
            bool isStack = itemData.IsStackItem(_item.item_type);
            ItemInfo info = new ItemInfo();
            info.itemUId = _item.idx;
            info.itemIndex = _item.item_idx;
            info.itemType = _item.item_type;
            info.isEquipment = _item.is_equip;
            info.reinforceCount = _item.reinforce;
            info.durability = _item.durability;
            info.haveCount = isStack ? _item.count : 1;
            info.stack = info.haveCount;
            info.newMarkCount = _newMarkCount;
            info.inventorySlotType = isStack ? 1 : 0;
            if (tbItem != null)
            {
                info.itemRarity = tbItem.Rarity;
                info.itemSetType = tbItem.ItemSetType;
                info.itemLevel = tbItem.ItemLevel;
                info.maxDurability = tbItem.Durability;
                info.reinforceType = tbItem.ReinforceType;
            }

            return info;
        }
        #endregion

        #region 목록
        /// <summary>
        /// Fills the tab's list: the gear of one type (equipped first), the capsules, or the stacks.
        /// </summary>
        public void ListUp(eInventoryListType _listType)
        {
            _listItems.Clear();
            IEnumerable<ItemInfo> items;
            switch (_listType)
            {
                case eInventoryListType.Capsule:
                    items = _haveItems.Where(x => ItemData.IsCapsuleItem(x.itemType));
                    break;
                case eInventoryListType.Stack:
                    items = _haveItems.Where(x => itemData.IsStackItem(x.itemType));
                    break;
                default:
                    int itemType = (int)_listType + 1;
                    items = _haveItems.Where(x => x.itemType == itemType)
                        .OrderByDescending(x => x.isEquipment)
                        .ThenByDescending(x => x.itemRarity);
                    break;
            }

            _listItems.AddRange(items);
        }

        public int GetItemCount()
        {
            return _listItems.Count;
        }

        public ItemInfo GetItemByIndex(int _listIndex)
        {
            return _listItems[_listIndex];
        }

        /// <summary>
        /// Slots used: every uid item takes one, a stack takes one whatever its amount.
        /// </summary>
        public int GetTotalItemCount()
        {
            return _haveItems.Count;
        }

        public int GetItemCount(int _itemIndex, int _itemType)
        {
            if (itemData.IsStackItem(_itemType))
                return GetStackItemCount(_itemIndex);

            return _haveItems.Count(x => x.itemIndex == _itemIndex);
        }

        public List<ItemInfo> GetHaveItemList(int _itemIndex)
        {
            return _haveItems.FindAll(x => x.itemIndex == _itemIndex);
        }

        /// <summary>
        /// The worn items: one list that the equip changes keep up to date, so a screen holding it
        /// (the in-game gear slots) sees them.
        /// </summary>
        public List<ItemInfo> GetEquipItemList()
        {
            _equipItems.Clear();
            _equipItems.AddRange(_haveItems.Where(x => x.isEquipment));
            return _equipItems;
        }

        public ItemInfo GetEquipItemByType(int _itemType)
        {
            return _haveItems.Find(x => x.isEquipment && x.itemType == _itemType);
        }

        /// <summary>
        /// Equipment of the index that can be traded: not worn and not the starting gear.
        /// </summary>
        public int GetTradableHaveItemCount(BF_Enum.eItemType _itemType, int _itemIndex)
        {
            return _haveItems.Count(x => x.itemType == (int)_itemType && x.itemIndex == _itemIndex
                && x.isEquipment == false && ItemData.IsDefaultItem(x.itemType, x.itemIndex) == false);
        }

        public int GetStackItemCount(int _itemIndex)
        {
            ItemInfo have = _haveItems.Find(x => x.itemIndex == _itemIndex && itemData.IsStackItem(x.itemType));
            return have == null ? 0 : have.haveCount;
        }

        /// <summary>
        /// Held amount minus the needed one: below 0 when there is not enough.
        /// </summary>
        public int CompareStackItemCount(int _itemIndex, int _needCount)
        {
            return GetStackItemCount(_itemIndex) - _needCount;
        }

        public void RemoveStackItemCount(int _itemIndex, int _count)
        {
            ItemInfo have = _haveItems.Find(x => x.itemIndex == _itemIndex && itemData.IsStackItem(x.itemType));
            if (have == null)
                return;

            have.haveCount -= _count;
            have.stack = have.haveCount;
            if (have.haveCount <= 0)
                _haveItems.Remove(have);
        }

        public void RemoveHaveItem(int _itemType, int _itemUId)
        {
            _haveItems.RemoveAll(x => x.itemType == _itemType && x.itemUId == _itemUId);
        }

        /// <summary>
        /// A stack loses the count; a uid item is removed.
        /// </summary>
        public void RemoveHaveItem(ItemInfo _itemInfo, int _count)
        {
            if (itemData.IsStackItem(_itemInfo.itemType))
                RemoveStackItemCount(_itemInfo.itemIndex, _count);
            else
                RemoveHaveItem(_itemInfo.itemType, _itemInfo.itemUId);
        }
        #endregion

        #region 새 표시
        public bool IsExistNewHaveItem()
        {
            return _haveItems.Exists(x => 0 < x.newMarkCount);
        }

        public bool IsExistNewHaveItem(int _itemType)
        {
            return _haveItems.Exists(x => 0 < x.newMarkCount && x.itemType == _itemType);
        }

        public bool IsExistNewHaveStackItem()
        {
            return _haveItems.Exists(x => 0 < x.newMarkCount && itemData.IsStackItem(x.itemType));
        }

        public bool IsExistNewHaveCapsuleItem()
        {
            return _haveItems.Exists(x => 0 < x.newMarkCount && ItemData.IsCapsuleItem(x.itemType));
        }

        public void SetHaveStackItemNewMarkOff(int _itemType, int _itemIndex)
        {
            foreach (ItemInfo item in _haveItems.FindAll(x => x.itemType == _itemType && x.itemIndex == _itemIndex))
                item.newMarkCount = 0;
        }
        #endregion

        #region 장착 / 수리 / 강화
        /// <summary>
        /// One item of a type is worn at a time: the one worn before is taken off.
        /// </summary>
        public void SetEquipItem(int _itemType, int _itemUId)
        {
            foreach (ItemInfo item in _haveItems)
            {
                if (item.itemType == _itemType)
                    item.isEquipment = item.itemUId == _itemUId;
            }
            GetEquipItemList();
        }

        public void SetUnEquipItem(int _itemType, int _itemUId)
        {
            ItemInfo item = _haveItems.Find(x => x.itemType == _itemType && x.itemUId == _itemUId);
            if (item != null)
                item.isEquipment = false;
            GetEquipItemList();
        }

        /// <summary>
        /// A cast wears every worn gear that has durability down by one.
        /// </summary>
        public void UseEquipedItem()
        {
            foreach (ItemInfo item in GetEquipItemList())
            {
                if (ItemData.IsRepairableItem(item.itemType, item.itemIndex) && 0 < item.durability)
                    item.durability--;
            }
        }

        public void SetRepairItem(ItemInfo _itemInfo)
        {
            if (_itemInfo == null)
                return;

            ItemInfo have = _haveItems.Find(x => x.itemUId == _itemInfo.itemUId) ?? _itemInfo;
            have.durability = have.maxDurability;
            _itemInfo.durability = have.maxDurability;
        }

        public void SetReinforceItem(ItemInfo _itemInfo)
        {
            ItemInfo have = _haveItems.Find(x => x.itemUId == _itemInfo.itemUId) ?? _itemInfo;
            have.reinforceCount++;
            _itemInfo.reinforceCount = have.reinforceCount;
        }

        public bool IsMaxReinforce(ItemInfo _itemInfo)
        {
            tb_ItemEx tbItem = tb_Item.Manager.GetItemByIndex(_itemInfo.itemIndex);
            if (tbItem == null || tbItem.ReinforceType <= 0)
                return true;

            return tb_ItemReinforce.Manager.GetItemReinforceList(tbItem.ReinforceType).Length <= _itemInfo.reinforceCount;
        }

        /// <summary>
        /// The best unworn gear of the type whose main ability beats the worn one, or null.
        /// </summary>
        public ItemInfo GetItemInfoForQuickEquipment(int _itemType)
        {
            ItemInfo best = null;
            float bestDiff = 0f;
            foreach (ItemInfo item in _haveItems)
            {
                if (item.itemType != _itemType || item.isEquipment)
                    continue;
                if (ItemData.IsRepairableItem(item.itemType, item.itemIndex) && item.durability <= 0)
                    continue;

                float diff = itemData.GetCompareEquipItemMainSubAbility(BF_Enum.eItemAbilityMainSubType.Main, item);
                if (bestDiff < diff)
                {
                    best = item;
                    bestDiff = diff;
                }
            }

            return best;
        }
        #endregion

        #region 능력치
        /// <summary>
        /// The owned item's ability at its reinforce level plus _addReinforce steps (1 previews the
        /// next reinforce).
        /// </summary>
        public float GetHaveItemAbility(ItemInfo _itemInfo, int _abilityType, int _addReinforce)
        {
            return itemData.GetItemAbility(_itemInfo.itemIndex, _abilityType, _itemInfo.reinforceCount + _addReinforce);
        }

        public float GetEquipItemAbility(int _itemType, int _abilityType)
        {
            ItemInfo equip = GetEquipItemByType(_itemType);
            return equip == null ? 0f : GetHaveItemAbility(equip, _abilityType, 0);
        }

        /// <summary>
        /// The value with its difference to the worn gear: "12 (+3)" green when higher, red when lower.
        /// </summary>
        public string GetEquipItemAbilityCompareString(int _abilityType, float _value, float _equipValue)
        {
            string value = itemData.GetDisplayAbility((BF_Enum.eAbilityType)_abilityType, _value);
            float diff = _value - _equipValue;
            if (diff == 0f)
                return value;

            string diffText = itemData.GetDisplayAbility((BF_Enum.eAbilityType)_abilityType, diff < 0f ? -diff : diff);
            return string.Format("{0} <color={1}>({2}{3})</color>", value, diff < 0f ? "#ff0000" : "#00ff00", diff < 0f ? "-" : "+", diffText);
        }
        #endregion
    }
}
