/*
 * Holds the grade shop state that the popup reads: the purchasable items, the grade-group
 * thresholds, the remaining refresh count and the refresh currency. The groups and currency come
 * from the defined-value table in the constructor. List, refresh and buy requests change the state
 * only in their success callbacks. A list or refresh replaces the items, the sync time and the
 * count. A buy marks one entry sold out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UnityEngine.Assertions;
using BaseFrame;
using UniRx;

namespace DorteTor
{
public class GradeShopViewModel
{
    public List<UserGradeItem> GradeItems { get { return _gradeItems; } }
    /// <summary>
    /// Read-only view of the count; only this class sets it.
    /// </summary>
    public ReadOnlyReactiveProperty<int> RefreshRemainingCount { get { return _refreshRemainingCountReadOnly ?? (_refreshRemainingCountReadOnly = _refreshRemainingCount.ToReadOnlyReactiveProperty()); } }
    public int CurrencyIndex { get; private set; }
    public int CurrencyAmount { get; private set; }

    private List<UserGradeItem> _gradeItems;
    private List<GradeGroupDesc> _gradeGroups;
    private DateTime _lastSyncTime;
    private IntReactiveProperty _refreshRemainingCount;
    private ReadOnlyReactiveProperty<int> _refreshRemainingCountReadOnly;

    public GradeShopViewModel()
    {
        _refreshRemainingCount = new IntReactiveProperty(BF_Define.GRADE_SHOP_REFRESH_MAX);
        _gradeItems = new List<UserGradeItem>();
        _gradeGroups = new List<GradeGroupDesc>();

        // 등급 그룹 dummy 추가
        _gradeGroups = tb_Definedvalue.Objects
            .Where(x => 4 <= x.Index && x.Index <= 7)
            .Select((x, idx) => new GradeGroupDesc
                {
                    Id = idx + 1,
                    LimitGradeLevel = x.Field2
                })
            .ToList();

        // 재화 정보 획득
        var currencyDesc = tb_Definedvalue.Objects.Single(x => x.Index == (int)eDefinedvalue.GradeShopCoin_Type);
        CurrencyIndex = currencyDesc.Field1;
        CurrencyAmount = currencyDesc.Field2;
    }

    public WaitForResponse RequestList()
    {
        var service = ReadGradeItemService.Spawn();
        return service.Request(true).OnSuccess(res =>
        {
            // Clears and refills the same list instance, so GradeItems references held elsewhere
            // stay valid.
            _gradeItems.Clear();
            _gradeItems.AddRange(res.user_grade_item_list);
            _lastSyncTime = BF_Util.GetDateTimeCheck(res.time);
            // The remaining count is the maximum minus the server's reset_count, e.g. 5 − 2 = 3.
            _refreshRemainingCount.Value = BF_Define.GRADE_SHOP_REFRESH_MAX - res.reset_count;
        });
    }

    public WaitForResponse RequestRefresh()
    {
        var service = GradeShopRefreshService.Spawn();
        return service.Request(true).OnSuccess(res =>
            {
                // The refresh response also carries the player, which is pushed to the player view
                // model before the list is replaced.
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);

                _gradeItems.Clear();
                _gradeItems.AddRange(res.user_grade_item_list);
                _lastSyncTime = BF_Util.GetDateTimeCheck(res.time);
                _refreshRemainingCount.Value = BF_Define.GRADE_SHOP_REFRESH_MAX - res.reset_count;
            });
    }

    public WaitForResponse RequestBuyCurrencyItem(int itemKey, int itemIndex)
    {
        var service = BuyGradeCurrencyItemService.Spawn();
        service.Context.gs_purchase_key = itemKey;
        service.Context.grade_shop_idx = itemIndex;
        return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);

                // Single requires exactly one local item with this purchase key and throws
                // otherwise. The flag is set only on success.
                var item = _gradeItems.Single(x => x.gs_purchase_key == itemKey);
                item.is_soldout = true;
            });
    }

    public WaitForResponse RequestBuyItem(int itemKey, int itemIndex)
    {
        var service = BuyGradeItemService.Spawn();
        service.Context.gs_purchase_key = itemKey;
        service.Context.grade_shop_idx = itemIndex;
        return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);

                var item = _gradeItems.Single(x => x.gs_purchase_key == itemKey);
                item.is_soldout = true;
            });
    }

    public WaitForResponse RequestBuyPartnerItem(int itemKey, int itemIndex)
    {
        var service = BuyGradePartnerItemService.Spawn();
        service.Context.gs_purchase_key = itemKey;
        service.Context.grade_shop_idx = itemIndex;
        return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);

                var item = _gradeItems.Single(x => x.gs_purchase_key == itemKey);
                item.is_soldout = true;
            });
    }

    /// <summary>
    /// Takes the first group whose limit is at or above the level, so groups must be in ascending
    /// order. With limits 10, 20, 30 and 40, level 15 gives id 2, and level 50 the last group, id 4.
    /// </summary>
    public int GetGradeGroupId(int gradeLevel)
    {
        // NOTE: 그룹 아이템은 오름차순, limit 보다 작거나 같을 때
        return (_gradeGroups
            .FirstOrDefault(x => gradeLevel <= x.LimitGradeLevel) ?? _gradeGroups.Last())
            .Id;
    }

    public GradeGroupDesc GetGradeGroupDesc(int gradeGroupId)
    {
        return _gradeGroups.SingleOrDefault(x => gradeGroupId == x.Id);
    }

    public bool IsUseableGradeGroup(int gradeGroupId, int userGradeLevel)
    {
        // Picks the first group whose Id is at or above the given id. The group is usable when its
        // limit is at or below the user's level: limit 20 with level 25 gives true.
        var desc = _gradeGroups.FirstOrDefault(x => gradeGroupId <= x.Id);
        return desc.LimitGradeLevel <= userGradeLevel;
    }

    /// <summary>
    /// Returns the server time from the last list or refresh response. The popup subtracts the
    /// current time from it to get the countdown.
    /// </summary>
    public DateTime GetRemainingTime()
    {
        return _lastSyncTime;
    }


    /// <summary>
    /// Id is the 1-based position in table order; LimitGradeLevel comes from Field2.
    /// </summary>
    public class GradeGroupDesc
    {
        public int Id;
        public int LimitGradeLevel;
    }

    public class GradeShopDesc
    {
        public int CostIndex;
        public int CostAmount;
        public int ItemKey;
        public int ItemType;
        public int ItemIndex;
        public int ItemCount;
    }
}
}
