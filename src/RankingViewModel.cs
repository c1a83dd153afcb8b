/*
 * Holds ranking data for the selected season, the season list and the reward chart, refreshing
 * each from a server service and converting the response records into plain description objects.
 * RequestSeasonRankingChart first rebuilds the season list and then builds the selected-season
 * snapshot, which takes its state from that list, so the two updates must run in this order. Most
 * getters dereference the snapshot, so they need a successful season request first.
 * RequestRankingReward reuses the selected season index, and RequestRankingRewardChart replaces
 * the chart rows wholesale.
 */
using System.Collections.Generic;
using DorteTor.Service;
using System.Linq;
using DorteTor.Service.Param;

/// <summary>
/// One reward-chart row, built from a RankRewardRecord, with the protocol rank type mapped to the
/// client enum.
/// </summary>
public class RankingRewardDesc
{
    public RankRewardChartType RankRewardChartType;
    public int RankingRewardIdx;
    public int MinValue;
    public int MaxValue;
    public int[] RewardType;
    public int[] RewardIndex;
    public int[] RewardCount;
}

/// <summary>
/// One ranking row, copied field by field from a server ranking entry; the player's own row uses
/// the same shape.
/// </summary>
public class RankingInfoDesc
{
    public int Rank;
    public string coutryMark;
    public int UserLevel;
    public int UserGrade;
    public string UserNickname;
    public string pf_img;
    public int UserScore;
}

/// <summary>
/// One season entry; SeasonState is mapped from the protocol status, with unknown values falling
/// back to NotStated.
/// </summary>
public class RankingSeasonDesc
{
    public int SeasonIndex;
    public int SeasonYear;
    public int SeasonMonth;
    public int SeasonOrder;
    public string SeasonTitle;
    public RankSeasonState SeasonState;
    public string SeasonEndDate;
}

/// <summary>
/// Snapshot of the selected season; it is replaced as a whole on each successful season request,
/// never patched.
/// </summary>
public class SelectRankingSeasonInfoDesc
{
    public int SeasonIndex;
    public List<RankingInfoDesc> RankingList;
    public RankingInfoDesc MyRankingInfo;
    public bool IsMyRewarded;
    public int NextRank;
    public int RewardIndex;
    public RankSeasonState State;
}


public class RankingViewModel
{
    private List<RankingRewardDesc> _RankingRewardDesc;
    private RankingRewardDesc _rewadedDesc;
    
    private List<RankingSeasonDesc> _rankingSeasonDesc;
    /// <summary>
    /// Stays null until the first successful RequestSeasonRankingChart, so every getter that reads
    /// it throws before then.
    /// </summary>
    private SelectRankingSeasonInfoDesc _selectSeasonRankingDesc;

    public RankingViewModel()
    {
        _RankingRewardDesc = new List<RankingRewardDesc>();
        _rankingSeasonDesc = new List<RankingSeasonDesc>();
    }

    public int GetRankingObjectCount()
    {
        return _selectSeasonRankingDesc.RankingList.Count;
    }

    public RankingInfoDesc GetRankingInfo(int index)
    {
        return _selectSeasonRankingDesc.RankingList[index];
    }

    public RankingSeasonDesc GetRankingSeasonInfo()
    {
        // Returns null if the selected season index is absent from the current season list.
        return _rankingSeasonDesc.Find(x => x.SeasonIndex == _selectSeasonRankingDesc.SeasonIndex);
    }

    public List<RankingSeasonDesc> GetRankingSeasonInfoList()
    {
        return _rankingSeasonDesc;
    }

    public int GetSelectRankingSeasonIndex()
    {
        return _selectSeasonRankingDesc.SeasonIndex;
    }

    public RankSeasonState GetSelectRankingSeasonState()
    {
        return _selectSeasonRankingDesc.State;
    }

    public int GetWiilRecieveRewardIndex()
    {
        return _selectSeasonRankingDesc.RewardIndex;
    }

    public RankingInfoDesc GetMyRankingData()
    {
        return _selectSeasonRankingDesc.MyRankingInfo;
    }

    public bool IsPreviousSeason()
    {
        // True only when at least two seasons are listed, e.g. the current season plus one earlier
        // one.
        return _rankingSeasonDesc.Count > 1 ? true : false;
    }

    public bool IsWhetherRankingReward()
    {
        // A reward is claimable only when all three conditions hold. For example, State End,
        // IsMyRewarded false and RewardIndex 4 gives true, while RewardIndex 0 gives false even
        // after the season has ended.
        var ascending = _selectSeasonRankingDesc.State == RankSeasonState.End ? true : false;
        return (ascending && !_selectSeasonRankingDesc.IsMyRewarded && _selectSeasonRankingDesc.RewardIndex != 0) ? true : false;
    }

    public int GetRankingRewardChartCount()
    {
        return _RankingRewardDesc.Count;
    }

    public RankingRewardDesc GetRankingRewardChart(int index)
    {
        return _RankingRewardDesc[index];
    }

    /// <summary>
    /// The index is sent as season_idx, and on success both cached structures are rebuilt from the
    /// response.
    /// </summary>
    public WaitForResponse RequestSeasonRankingChart(int index = 0)
    {
        var service = RankingSeasonInfoService.Spawn();
        var context = service.Context;
        context.season_idx = index;

        return service.Request()
            .OnSuccess(res =>
            {
                // The season list must be rebuilt first, because UpdateSelectRankingSeasonInfo
                // looks up the selected season's state in it.
                UpdateRankingSeasonList(res.seasons);
                UpdateSelectRankingSeasonInfo(res);
            });
    }

    private void UpdateRankingSeasonList(List<RankingSeason> season)
    {
        // The list is cleared, not merged, so seasons missing from the new response disappear.
        _rankingSeasonDesc.Clear();
        // The projection is lazy; the lambda runs only when AddRange enumerates it below.
        var rankingList = season.Select(x =>
        {
            RankSeasonState seasonState;

            switch (x.status)
            {
                case (int)RankSeasonStateProtocol.NotStarted: seasonState = RankSeasonState.NotStated; break;
                case (int)RankSeasonStateProtocol.InSeason: seasonState = RankSeasonState.Ing; break;
                case (int)RankSeasonStateProtocol.BeingSettled: seasonState = RankSeasonState.BeingSettled; break;
                case (int)RankSeasonStateProtocol.End: seasonState = RankSeasonState.End; break;
                // Any status code outside the four known values is treated as NotStated.
                default: seasonState = RankSeasonState.NotStated; break;
            }

            return new RankingSeasonDesc()
            {
                SeasonIndex = x.idx,
                SeasonYear = x.year,
                SeasonMonth = x.month,
                SeasonOrder = x.seq,
                SeasonState = seasonState,
                SeasonTitle = x.title,
                SeasonEndDate = x.end_date
            };
        });

        _rankingSeasonDesc.AddRange(rankingList);
    }

    private void UpdateSelectRankingSeasonInfo(RankingSeasonInfoService.ResponseContext res)
    {
        var rankingInfo = res.rankings.Select(x =>
        {
            return new RankingInfoDesc()
            {
                Rank = x.rank,
                coutryMark = x.lang,
                UserLevel = x.level,
                UserGrade = x.grade, // . [v0.7.0] 프로필 메달 타입 , 
                UserScore = x.score,
                UserNickname = x.nickname,
                pf_img = x.pf_img
            };
        });

        // Precondition: res.season_idx must appear in the seasons just stored, or Find returns
        // null and reading SeasonState throws before the snapshot is assigned.
        _selectSeasonRankingDesc = new SelectRankingSeasonInfoDesc()
        {
            SeasonIndex = res.season_idx,
            RankingList = new List<RankingInfoDesc>(),

            MyRankingInfo = new RankingInfoDesc()
            {
                Rank = res.player_rank.rank,
                coutryMark = res.player_rank.lang,
                UserLevel = res.player_rank.level,
                UserGrade = res.player_rank.grade, // .v0.7.0 프로필 메달 타입
                UserScore = res.player_rank.score,
                UserNickname = res.player_rank.nickname,
                pf_img = res.player_rank.pf_img
            },

            IsMyRewarded = res.player_reward_received,
            NextRank = res.next_rank,
            RewardIndex = res.player_rank_index,
            State = _rankingSeasonDesc.Find(x => x.SeasonIndex == res.season_idx).SeasonState
        };

        // The ranking rows are added after construction, which is when the lazy projection runs.
        _selectSeasonRankingDesc.RankingList.AddRange(rankingInfo);
    }

    public WaitForResponse RequestRankingReward()
    {
        var service = RankingSeasonRewardService.Spawn();
        var context = service.Context;
        // Targets the selected season, so a season request must have succeeded first.
        context.season_idx = _selectSeasonRankingDesc.SeasonIndex;

        return service.Request()
            .OnSuccess(res =>
            {
                // Only the claimed reward record is cached; the selected-season snapshot,
                // including IsMyRewarded, is not updated here.
                UpdateRewardedInfo(res.rank_reward);
            });
    }

    public WaitForResponse RequestRankingRewardChart()
    {
        var service = RankingSeasonRewardInfoService.Spawn();

        return service.Request()
            .OnSuccess(res =>
            {
                // The reward chart does not depend on the selected season and can be requested on
                // its own.
                UpdateRankingSeasonRewardChart(res.rank_rewards);
            });
    }

    private void UpdateRankingSeasonRewardChart(List<RankRewardRecord> rewardChart)
    {
        // Cleared before refilling, so the chart always mirrors the latest response only.
        _RankingRewardDesc.Clear();
        var rewardList = rewardChart.Select(x => 
        {
            RankRewardChartType chartType;

            switch (x.rank_type)
            {
                case (int)RankRewardChartTypeProtocol.None: chartType = RankRewardChartType.None; break;
                case (int)RankRewardChartTypeProtocol.FixedValue_FixedValue: chartType = RankRewardChartType.FixedValue_FixedValue; break;
                case (int)RankRewardChartTypeProtocol.PercentValue_PercentValue: chartType = RankRewardChartType.PercentValue_PercentValue; break;
                case (int)RankRewardChartTypeProtocol.FixedValue_PercentValue: chartType = RankRewardChartType.FixedValue_PercentValue; break;
                case (int)RankRewardChartTypeProtocol.PercentValue_FixedValue: chartType = RankRewardChartType.PercentValue_FixedValue; break;
                // Unknown rank types fall back to None, matching the mapping in
                // UpdateRewardedInfo.
                default: chartType = RankRewardChartType.None; break;
            }

            return new RankingRewardDesc() {
                RankingRewardIdx = x.index,
                RankRewardChartType = chartType,
                MinValue = x.min_rank,
                MaxValue = x.max_rank,
                RewardIndex = x.reward_index.ToArray(),
                RewardType = x.reward_type.ToArray(),
                RewardCount = x.reward_count.ToArray()
            };
        });

        // AddRange enumerates the lazy projection; ToArray gives each row its own arrays, separate
        // from the response lists.
        _RankingRewardDesc.AddRange(rewardList);
    }

    private void UpdateRewardedInfo(RankRewardRecord rewarded)
    {
        // Uses the same rank-type mapping as the chart rows, so a claimed reward and its chart row
        // share one enum value.
        RankRewardChartType chartType;

        switch (rewarded.rank_type)
        {
            case (int)RankRewardChartTypeProtocol.None: chartType = RankRewardChartType.None; break;
            case (int)RankRewardChartTypeProtocol.FixedValue_FixedValue: chartType = RankRewardChartType.FixedValue_FixedValue; break;
            case (int)RankRewardChartTypeProtocol.PercentValue_PercentValue: chartType = RankRewardChartType.PercentValue_PercentValue; break;
            case (int)RankRewardChartTypeProtocol.FixedValue_PercentValue: chartType = RankRewardChartType.FixedValue_PercentValue; break;
            case (int)RankRewardChartTypeProtocol.PercentValue_FixedValue: chartType = RankRewardChartType.PercentValue_FixedValue; break;
            default: chartType = RankRewardChartType.None; break;
        }

        // Each successful reward claim overwrites the previous cached record.
        _rewadedDesc = new RankingRewardDesc()
        {
            RankingRewardIdx = rewarded.index,
            RankRewardChartType = chartType,
            MinValue = rewarded.min_rank,
            MaxValue = rewarded.max_rank,
            RewardCount = rewarded.reward_count.ToArray(),
            RewardIndex = rewarded.reward_index.ToArray(),
            RewardType = rewarded.reward_type.ToArray()
        };
    }
}
