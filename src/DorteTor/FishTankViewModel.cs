/*
 * Keeps the aquarium list and the kept fish in two lists that the server sync calls fill.
 * UpdateFishTanks rebuilds the aquariums from tb_FishTank and then lays the server's over them;
 * UpdateHaveFishes adds fish or replaces them by id. The queries read these lists, and growth
 * compares each fish's catch and max-growth times with BF_Util's current time. Each request spawns
 * a service, fills its context, and in OnSuccess updates the player and the matching entries.
 * GetFishTankInfoList returns the list itself, so callers see later changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;

namespace DorteTor
{
    /// <summary>
    /// The aquariums and the fish kept in them, as the server sends them. A fish's sale price grows
    /// with time from its catch price to its max growth price; the requests change the local state
    /// only on success.
    /// </summary>
    public class FishTankViewModel
    {
        /// <summary>
        /// Rebuilt by UpdateFishTanks; requests then change its entries in place.
        /// </summary>
        private readonly List<FishTankInfo> _fishTanks = new List<FishTankInfo>();
        /// <summary>
        /// Kept fish of all aquariums. AddHaveFish keeps each id unique by removing any old entry
        /// before adding.
        /// </summary>
        private readonly List<HaveFishInfo> _haveFishes = new List<HaveFishInfo>();

        #region 서버 동기화
        /// <summary>
        /// Every aquarium of the table, marked open where the server sent one.
        /// </summary>
        public void UpdateFishTanks(List<Aquarium> _aquariums)
        {
            // Clearing first drops tanks no longer in the table; the server data is applied
            // afterwards.
            _fishTanks.Clear();
            foreach (tb_FishTank record in tb_FishTank.Objects)
            {
                // Each table tank starts closed with its default slot count, and a tank the server
                // does not send keeps these values.
                _fishTanks.Add(new FishTankInfo { index = record.Index, slotCount = record.DefaultSlotCount });
            }

            // With null, every tank stays closed.
            if (_aquariums == null)
                return;

            foreach (Aquarium aquarium in _aquariums)
                UpdateFishTank(aquarium);
        }

        private void UpdateFishTank(Aquarium _aquarium)
        {
            // A server aquarium missing from the table still gets an entry, whose values come only
            // from the server.
            FishTankInfo info = _fishTanks.Find(x => x.index == _aquarium.aquarium_idx);
            if (info == null)
            {
                info = new FishTankInfo { index = _aquarium.aquarium_idx };
                _fishTanks.Add(info);
            }

            // Being sent by the server is what marks a tank open.
            info.isOpen = true;
            info.isRepresent = _aquarium.is_represent;
            info.slotExtendCount = _aquarium.slot_extend_count;
            info.slotCount = _aquarium.slot_count;
        }

        public void ClearHaveFishList()
        {
            _haveFishes.Clear();
        }

        public void UpdateHaveFishes(List<Fish> _fishes)
        {
            if (_fishes == null)
                return;

            foreach (Fish fish in _fishes)
                AddHaveFish(fish);
        }

        public void AddHaveFish(Fish _fish)
        {
            // Re-adding an id replaces the old entry. UpdateHaveFishes only adds, so
            // ClearHaveFishList must run first to drop fish the server no longer sends.
            _haveFishes.RemoveAll(x => x.id == _fish.idx);

            HaveFishInfo info = new HaveFishInfo(_fish.fish_idx, _fish.fish_length, _fish.aquarium_idx);
            info.id = _fish.idx;
            info.isLock = _fish.is_lock;
            info.coin = _fish.coin;
            info.maxGrowthCoin = _fish.max_growth_coin;
            // Both times pass through BF_Util.GetDateTimeCheck; growth compares them with
            // BF_Util.GetNowDateTime(true).
            info.getTime = BF_Util.GetDateTimeCheck(_fish.get_date);
            info.maxGrowthTime = BF_Util.GetDateTimeCheck(_fish.max_growth_date);
            _haveFishes.Add(info);
        }
        #endregion

        #region 어항
        public List<FishTankInfo> GetFishTankInfoList()
        {
            // The live list, not a copy.
            return _fishTanks;
        }

        public int GetFishTankSlotCount(FishTankInfo _fishTankInfo)
        {
            return _fishTankInfo.slotCount;
        }

        /// <summary>
        /// Slots are bought step by step along the table's BuySlotCost; the last step is the max.
        /// </summary>
        public bool IsMaxFishTankSlotCount(FishTankInfo _fishTankInfo)
        {
            tb_FishTank record = TableData.Instance.GetFishTank(_fishTankInfo.index);
            // Example: with 3 BuySlotCost steps, slotExtendCount 2 gives 3 <= 3, so the tank is at
            // its max; slotExtendCount 1 gives 3 <= 2, so it is not.
            return record.BuySlotCost.Length <= _fishTankInfo.slotExtendCount + 1;
        }

        public int GetFishCountForFishTank(int _fishTankIndex)
        {
            // Compared with a tank's slotCount to tell whether it has room.
            return _haveFishes.Count(x => x.fishTankIndex == _fishTankIndex);
        }

        /// <summary>
        /// A new list each call: the view appends its empty and add-slot cells to it.
        /// </summary>
        public List<HaveFishInfo> GetFishListForFishTank(int _fishTankIndex)
        {
            // FindAll builds a new list, but the fish objects in it are the shared ones.
            return _haveFishes.FindAll(x => x.fishTankIndex == _fishTankIndex);
        }

        public bool CheckExistEmptyFishTank()
        {
            // Only open tanks count; the default slots of a closed tank never count as room.
            return _fishTanks.Exists(x => x.isOpen && GetFishCountForFishTank(x.index) < x.slotCount);
        }

        public void SetFishTankUnSelectedSlotAllFish(int _fishTankIndex)
        {
            // Clears the selection flag of every fish in one tank and leaves the other tanks
            // untouched.
            foreach (HaveFishInfo fish in _haveFishes)
            {
                if (fish.fishTankIndex == _fishTankIndex)
                    fish.isSelectedFishTankSlot = false;
            }
        }
        #endregion

        #region 성장
        public bool IsMaxGrowthFish(HaveFishInfo _fishInfo)
        {
            // A fish whose max growth time is now or already past counts as grown.
            return _fishInfo.maxGrowthTime <= BF_Util.GetNowDateTime(true);
        }

        public bool IsExistMaxGrowthFishForFishTank()
        {
            // Checks every kept fish in any tank; the overload below limits the check to one tank.
            return _haveFishes.Exists(IsMaxGrowthFish);
        }

        public bool IsExistMaxGrowthFishForFishTank(int _fishTankIndex)
        {
            return _haveFishes.Exists(x => x.fishTankIndex == _fishTankIndex && IsMaxGrowthFish(x));
        }

        /// <summary>
        /// 0 when caught, 1 at max growth: half the time gives 0.5.
        /// </summary>
        public float GetFishGrowthRate(HaveFishInfo _fishInfo)
        {
            // Example: caught at 10:00 with max growth at 12:00 gives a total of 7200 s; at 11:00,
            // 3600 s have passed and the rate is 0.5.
            double total = (_fishInfo.maxGrowthTime - _fishInfo.getTime).TotalSeconds;
            // A zero or negative span counts as fully grown, which also avoids dividing by zero.
            if (total <= 0)
                return 1f;

            double passed = (BF_Util.GetNowDateTime(true) - _fishInfo.getTime).TotalSeconds;
            // Clamped, so a clock before the catch gives 0 and a time after max growth gives 1.
            return (float)Math.Max(0, Math.Min(1, passed / total));
        }

        public int GetFishMaxGrowthCurrencyType(int _fishIndex)
        {
            // Every fish is priced in coin; the fish index is not used.
            return (int)BF_Enum.eConsumeItem.Coin;
        }

        public int GetFishMaxGrowthCurrencyPrice(int _fishIndex, int _maxGrowthCoin)
        {
            // The max price is the server's max growth coin as given.
            return _maxGrowthCoin;
        }

        /// <summary>
        /// The price at the fish's growth now: catch price plus the grown share of the rest.
        /// </summary>
        public FishSaleProceeds GetFishSaleProceeds(HaveFishInfo _fishInfo)
        {
            float rate = GetFishGrowthRate(_fishInfo);
            int maxPrice = GetFishMaxGrowthCurrencyPrice(_fishInfo.fishIndex, _fishInfo.maxGrowthCoin);
            // Example: coin 100, maxGrowthCoin 300 and rate 0.5 give 100 + (int)(200 * 0.5) = 200;
            // the cast truncates toward zero.
            return new FishSaleProceeds
            {
                CurrencyIndex = GetFishMaxGrowthCurrencyType(_fishInfo.fishIndex),
                CurrencyAmount = _fishInfo.coin + (int)((maxPrice - _fishInfo.coin) * rate)
            };
        }
        #endregion

        #region 요청
        public WaitForResponse RequestBuyAquarium(int _fishTankIndex)
        {
            var service = BuyAquariumService.Spawn();
            service.Context.aquarium_idx = _fishTankIndex;
            // The player and this tank change only on success, and the response's aquarium marks
            // the tank open.
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                UpdateFishTank(res.aquarium);
            });
        }

        public WaitForResponse RequestBuyAquariumSlot(int _fishTankIndex)
        {
            var service = ExtendAquariumService.Spawn();
            service.Context.aquarium_idx = _fishTankIndex;
            return service.Request(true).OnSuccess(res =>
            {
                // The response's aquarium brings the new slotCount and slotExtendCount.
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                UpdateFishTank(res.aquarium);
            });
        }

        public WaitForResponse RequestMoveFish(int _fishId, int _fromFishTankIndex, int _toFishTankIndex)
        {
            var service = MoveAquariumFishService.Spawn();
            service.Context.user_fish_idx = _fishId;
            service.Context.from_aquarium_idx = _fromFishTankIndex;
            service.Context.to_aquarium_idx = _toFishTankIndex;
            return service.Request(true).OnSuccess(res =>
            {
                // Only the local fish's tank index changes; a fish not in the list is ignored.
                HaveFishInfo fish = _haveFishes.Find(x => x.id == _fishId);
                if (fish != null)
                    fish.fishTankIndex = _toFishTankIndex;
            });
        }

        public WaitForResponse RequestSellAquariumFish(int _fishId)
        {
            // All three sell requests share one path and differ only in the ids the caller passes.
            return RequestSellFishes(new List<int> { _fishId });
        }

        public WaitForResponse RequestSellAllFishTank(List<int> _fishIds)
        {
            return RequestSellFishes(_fishIds);
        }

        public WaitForResponse RequestSellMaxFishTank(List<int> _fishIds)
        {
            return RequestSellFishes(_fishIds);
        }

        private WaitForResponse RequestSellFishes(List<int> _fishIds)
        {
            var service = SellAquariumFishService.Spawn();
            // The context gets its own copy of the id list.
            service.Context.user_fish_idxs = new List<int>(_fishIds);
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                // Removal reads the caller's _fishIds at response time, not the copy that was
                // sent.
                _haveFishes.RemoveAll(x => _fishIds.Contains(x.id));
            });
        }
        #endregion
    }
}
