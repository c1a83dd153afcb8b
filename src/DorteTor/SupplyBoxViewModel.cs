using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.ga.pattern;
using DorteTor.Service;
using DorteTor.Service.Param;
using UniRx;

namespace DorteTor
{
    /// <summary>
    /// The supply boxes the player holds and the rewards of the box last opened. New boxes light
    /// IsNewSupplyBox until the box list is seen.
    /// </summary>
    public class SupplyBoxViewModel
    {
        public readonly BoolReactiveProperty IsNewSupplyBox = new BoolReactiveProperty(false);

        public int CurrentSelectIndex { get; set; }
        public int CurrentSupplyBoxIdx { get; set; }

        /// <summary>
        /// The preview of the box the list has selected; the info popup's rows look themselves up in it.
        /// </summary>
        public List<SupplyBoxPreviewItemDesc> PreviewSupplyDesc = new List<SupplyBoxPreviewItemDesc>();

        private readonly List<SupplyBoxDesc> _supplyBoxes = new List<SupplyBoxDesc>();
        private readonly List<SupplyBoxRewardedItemDesc> _rewardedItems = new List<SupplyBoxRewardedItemDesc>();

        #region 보유 상자
        public void AddSupplyBox(SupplyBox _box, bool _isNew = true)
        {
            SupplyBoxDesc desc = _supplyBoxes.Find(x => x.ShopItemIndex == _box.item_idx);
            if (desc == null)
            {
                desc = CreateSupplyBoxDesc(_box.idx, _box.item_idx);
                _supplyBoxes.Add(desc);
            }

            desc.Count += _box.count;
            desc.IsNew |= _isNew;
        }

        private SupplyBoxDesc CreateSupplyBoxDesc(int _idx, int _itemIndex)
        {
            tb_Item tbItem = TableData.Instance.GetItem(_itemIndex);
            return new SupplyBoxDesc
            {
                Idx = _idx,
                ShopItemIndex = _itemIndex,
                Rarity = tbItem == null ? 0 : tbItem.Rarity,
                PreviewItemDesc = CreateSupplyPreviewItems(_itemIndex)
            };
        }

        public void CheckSupplyBoxNotification()
        {
            IsNewSupplyBox.Value = _supplyBoxes.Exists(x => x.IsNew);
        }

        public List<SupplyBoxDesc> GetHaveSupplyBoxAll()
        {
            return _supplyBoxes;
        }

        public int GetSupplyBoxCount()
        {
            return _supplyBoxes.Count;
        }

        public SupplyBoxDesc GetSupplyBoxInfo(int _arrayIndex)
        {
            return _supplyBoxes[_arrayIndex];
        }

        /// <summary>
        /// Whether another box of the kind just opened is left to open.
        /// </summary>
        public bool IshaveNextSupplyItem()
        {
            SupplyBoxDesc desc = _supplyBoxes.Find(x => x.Idx == CurrentSupplyBoxIdx);
            return desc != null && 0 < desc.Count;
        }
        #endregion

        #region 미리보기
        /// <summary>
        /// The rewards a supply box item may give: the tb_ItemDrop rows of its reward group. Rate
        /// group 0 is always given; the others are drawn.
        /// </summary>
        public List<SupplyBoxPreviewItemDesc> CreateSupplyPreviewItems(int _itemIndex)
        {
            return tb_ItemDrop.Objects
                .Where(x => x.RewardGroupType == _itemIndex)
                .Select(x => new SupplyBoxPreviewItemDesc
                {
                    RewardType = x.RewardGroupType,
                    ItemIndex = x.DropItemIndex,
                    ItemType = GetDropItemType(x.DropItemIndex),
                    MinAmount = x.MinCount,
                    MaxAmount = x.MaxCount,
                    rateGroupType = x.RateGroupType,
                    dropRate = x.DropRateAdd,
                    RateType = x.RateGroupType == 0 ? eSupplyBoxRateType.Confirmation : eSupplyBoxRateType.Random
                })
                .ToList();
        }

        private static int GetDropItemType(int _itemIndex)
        {
            tb_Item tbItem = TableData.Instance.GetItem(_itemIndex);
            if (tbItem != null)
                return tbItem.ItemType;

            tb_PartnerItemEx partnerItem = tb_PartnerItem.Manager.GetItemByIndex(_itemIndex);
            return partnerItem == null ? 0 : (int)partnerItem.ItemType;
        }

        /// <summary>
        /// Item1 counts the resources a box may give, Item2 the fishing gear.
        /// </summary>
        public System.Tuple<int, int> GetCountByGroup(int _itemIndex)
        {
            List<SupplyBoxPreviewItemDesc> items = CreateSupplyPreviewItems(_itemIndex);
            int equipmentCount = items.Count(x => ItemData.IsEquipableItemType(x.ItemType));
            return System.Tuple.Create(items.Count - equipmentCount, equipmentCount);
        }
        #endregion

        #region 개봉 결과
        public List<SupplyBoxRewardedItemDesc> GetRewardedSupplyBoxItemList()
        {
            return _rewardedItems;
        }

        public SupplyBoxRewardedItemDesc GetRewardedSupplyBoxItemInfo(int _arrayIndex)
        {
            return _rewardedItems[_arrayIndex];
        }

        public bool IsAllSupplyBoxItemConfirmation()
        {
            return _rewardedItems.TrueForAll(x => x.IsConfirmation);
        }
        #endregion

        #region 요청
        /// <summary>
        /// Replaces the held boxes with the server's; a kind already held keeps its new mark.
        /// </summary>
        public WaitForResponse RequestSupplyBoxInfo()
        {
            var service = SupplyBoxListService.Spawn();
            return service.Request(true).OnSuccess(res =>
            {
                List<SupplyBoxDesc> before = new List<SupplyBoxDesc>(_supplyBoxes);
                _supplyBoxes.Clear();
                foreach (SupplyBox box in res.supply_boxes)
                {
                    SupplyBoxDesc old = before.Find(x => x.ShopItemIndex == box.item_idx);
                    AddSupplyBox(box, old != null && old.IsNew);
                }

                CheckSupplyBoxNotification();
            });
        }

        /// <summary>
        /// Opens one box: its rewards go to the inventories and to the face-down reward list.
        /// </summary>
        public WaitForResponse RequestSupplyBoxOpen(int _idx)
        {
            var service = SupplyBoxOpenService.Spawn();
            service.Context.supply_box_idx = _idx;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);

                SupplyBoxDesc desc = _supplyBoxes.Find(x => x.Idx == _idx);
                if (desc != null)
                    desc.Count--;

                _rewardedItems.Clear();
                foreach (Item item in res.drop_items)
                {
                    GameIoc.InventoryViewModel.AddItem(item, 1);
                    _rewardedItems.Add(new SupplyBoxRewardedItemDesc { ItemIndex = item.item_idx, ItemType = item.item_type, Count = item.count });
                }

                foreach (PartnerInven item in res.drop_partner_invens)
                {
                    GameIoc.PartnerViewModel.AddItem(item);
                    _rewardedItems.Add(new SupplyBoxRewardedItemDesc { ItemIndex = item.item_idx, ItemType = item.item_type, Count = item.count });
                }
            });
        }
        #endregion
    }
}
