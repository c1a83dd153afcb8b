/*
 * Caches master cup data for the UI: each Request method spawns a service, sets the schedule index
 * mts_idx where needed, sends the request and, on success, turns the response into desc objects
 * held in private fields that the getters read. The schedule list and reward chart are cleared and
 * refilled on each success, while the selected ranking info is replaced by a new object. Ranking
 * getters depend on RequestMasterCupRankingChart having succeeded, or UpdateSelectMasterCupInfo
 * having been called, because that is what creates _selectMstCupRankDesc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Service;
using UnityEngine;

public class MasterCupViewModel
{
    /// <summary>
    /// Schedule entries from the last successful info request; cleared and refilled as a whole,
    /// never merged.
    /// </summary>
    private List<MasterCupScheduleDesc> _masterCupsDesc;
    private List<RankingRewardDesc> _MstCupRankingRewardDesc;
    /// <summary>
    /// Null until UpdateSelectMasterCupInfo first runs, so every getter that reads it throws
    /// NullReferenceException before then.
    /// </summary>
    private SelectMasterCupRankingInfoDesc _selectMstCupRankDesc;

    /// <summary>
    /// Raw service list, replaced on each successful estimated-ranking request and not converted to
    /// desc objects; null until then.
    /// </summary>
    public List<DorteTor.Service.Param.Ranking> masterCupRankingForInGame;

    /// <summary>
    /// Stored for callers only; nothing in this class reads it.
    /// </summary>
    public BF_Enum.eMasterCupType SelectMstCupType { get; set; }

    public MasterCupViewModel()
    {
        _masterCupsDesc = new List<MasterCupScheduleDesc>();
        _MstCupRankingRewardDesc = new List<RankingRewardDesc>();
    }

    #region 데이터 게터
    public List<MasterCupScheduleDesc> GetMasterCupListDesc()
    {
        return _masterCupsDesc;
    }

    public MasterCupScheduleDesc GetNowMasterCupDesc()
    {
        // First entry whose status is IN_PROGRESS, or null when none is, including before any
        // schedule has loaded.
        return _masterCupsDesc.Find(x => x.Status == MasterCupStatus.IN_PROGRESS);
    }

    public int GetMasterCupRankRewardChartCount()
    {
        return _MstCupRankingRewardDesc.Count;
    }

    public RankingRewardDesc GetMasterCupRankingRewardChart(int index)
    {
        return _MstCupRankingRewardDesc[index];
    }

    public bool IsWhetherRankingReward()
    {
        return _selectMstCupRankDesc.IsMyRewarded;
    }

    public int GetWiilRecieveMasterCupRankRewardIndex()
    {
        return _selectMstCupRankDesc.RewardIndex;
    }

    public int GetMasterCupRankingChartCount()
    {
        return _selectMstCupRankDesc.RankingList.Count;
    }

    public RankingInfoDesc GetMyRankingData()
    {
        return _selectMstCupRankDesc.MyRankingInfo;
    }

    public string GetNextRenewTime()
    {
        return _selectMstCupRankDesc.NextRenewTime;
    }

    public MasterCupStatus GetSelectedMasterCupStatus()
    {
        return _selectMstCupRankDesc.Status;
    }

    public RankingInfoDesc GetRankingInfo(int index)
    {
        // index must be below GetMasterCupRankingChartCount(); entries keep the order of the
        // server's rankings list.
        return _selectMstCupRankDesc.RankingList[index];
    }

    #endregion


    /// <summary>
    /// 현재 진행중인 대회 정보와 대회의 스케쥴을 업데이트함
    /// </summary>
    public WaitForResponse RequestMasterCupInfo()
    {
        var service = MastercupInfoService.Spawn();
        // The schedule is rebuilt only inside the success callback, so on failure the previous
        // list stays.
        return service.Request(true).OnSuccess(res =>
        {
            UpdateMasterCupSchedule(res.mastercup_schedules);
        });
    }

    public WaitForResponse RequestMasterCupRankingChart(int idx)
    {
        var service = MastercupRankingInfoService.Spawn();
        MastercupRankingInfoService.RequestContext context = service.Context;
        context.mts_idx = idx;

        return service.Request(true).OnSuccess(res =>
        {
            // Replaces the whole selected-cup ranking snapshot that the ranking getters read.
            UpdateSelectMasterCupInfo(res);
        });
    }

    public WaitForResponse RequestMasterCupRankingRewardInfo(int idx)
    {
        var service = MastercupRewardInfoService.Spawn();
        service.Context.mts_idx = idx;

        return service.Request(true).OnSuccess(res =>
        {
            UpdateMasterCupRankRewardInfo(res.mastercup_rewards);
        });
    }

    public WaitForResponse RequestMasterCupRecieveReward(int idx)
    {
        var service = MastercupRewardService.Spawn();
        service.Context.mts_idx = idx;

        // Success updates no cached field here, so IsWhetherRankingReward keeps its old value
        // until the ranking chart is fetched again.
        return service.Request().OnSuccess(res =>
        {
        });
    }

    public WaitForResponse RequestMasterCupJoin(int idx)
    {
        var service = MastercupJoinService.Spawn();
        service.Context.mts_idx = idx;

        // Success updates nothing here; IsPlayerJoined in the schedule changes only after
        // RequestMasterCupInfo runs again.
        return service.Request(true).OnSuccess(res =>
        {
        });
    }

    public WaitForResponse RequestMasterCupEstimatedRanking(int idx)
    {
        var service = MastercupRankingInGameInfoService.Spawn();
        service.Context.mts_idx = idx;

        return service.Request(true).OnSuccess(res =>
        {
            masterCupRankingForInGame = res.rankings;
        });
    }

    private void UpdateMasterCupSchedule(List<DorteTor.Service.Param.MasterCupSchedule> res)
    {
        // Clearing first means a response with an empty list leaves no schedule, and
        // GetNowMasterCupDesc then returns null.
        _masterCupsDesc.Clear();

        // A null player_rank yields defaults: rank 0, device country in lower case, level 1, grade
        // 1, score 0, the local nickname and no image. A rank of -1 is also shown as 0 while the
        // other fields still come from player_rank, e.g. rank -1 with level 12 gives Rank 0 and
        // UserLevel 12.
        var items = res.Select(x => new MasterCupScheduleDesc
        {
            Seq = x.mts_seq,
            Status = (MasterCupStatus)x.status,
            BeginDate = x.begin_date,
            EndDate = x.end_date,
            MasterCups = new MasterCupDecs
            {
                MasterCupIndex = x.master_cup.index,
                MasterCupId = x.master_cup.mastercup_id,
                MasterCupName = x.master_cup.name,
                MasterCupType = (BF_Enum.eMasterCupType)x.master_cup.mastercup_type,
                FishIndex = x.master_cup.fish_index,
                MyRankingInfo = new RankingInfoDesc
                {
                    Rank = x.master_cup.player_rank == null || x.master_cup.player_rank.rank == -1 ? 0 : x.master_cup.player_rank.rank,
                    coutryMark = x.master_cup.player_rank == null ? BF_DeviceLocale.GetCountry().ToLower() : x.master_cup.player_rank.lang,
                    UserLevel = x.master_cup.player_rank == null ? 1 : x.master_cup.player_rank.level,
                    UserGrade = x.master_cup.player_rank == null ? 1 : x.master_cup.player_rank.grade,
                    UserScore = x.master_cup.player_rank == null ? 0 : x.master_cup.player_rank.score,
                    UserNickname = x.master_cup.player_rank == null ? BF_Singleton<BF_DataManager>.Instance.playerData.nickName : x.master_cup.player_rank.nickname,
                    pf_img = x.master_cup.player_rank == null ? string.Empty : x.master_cup.player_rank.pf_img
                },
                StageIndex = x.master_cup.stage,
                IsPlayerJoined = x.master_cup.player_joined,
                MinLevel = x.master_cup.min_level,
                MaxLevel = x.master_cup.max_level
            },
            MasterCupType = (BF_Enum.eMasterCupType)x.master_cup.mastercup_type,
            Idx = x.mts_idx,
            MasterCupId = x.mastercup_id
        });

        // AddRange enumerates the lazy Select here, so the mapping runs once, at this point.
        _masterCupsDesc.AddRange(items);
    }

    public void UpdateSelectMasterCupInfo(MastercupRankingInfoService.ResponseContext res)
    {
        var items = res.rankings.Select(x => new RankingInfoDesc
        {
            Rank = x.rank,
            coutryMark = x.lang,
            UserLevel = x.level,
            UserGrade = x.grade,
            UserScore = x.score,
            UserNickname = x.nickname,
            pf_img = x.pf_img
        });

        // Same null player_rank defaults as the schedule mapping, but a present rank is copied as
        // is, with no -1 to 0 mapping.
        _selectMstCupRankDesc = new SelectMasterCupRankingInfoDesc
        {
            RankingList = new List<RankingInfoDesc>(),
            MyRankingInfo = new RankingInfoDesc()
            {
                Rank = res.player_rank == null ? 0 : res.player_rank.rank,
                coutryMark = res.player_rank == null ? BF_DeviceLocale.GetCountry().ToLower() : res.player_rank.lang,
                UserLevel = res.player_rank == null ? 1 : res.player_rank.level,
                UserGrade = res.player_rank == null ? 1 : res.player_rank.grade,
                UserScore = res.player_rank == null ? 0 : res.player_rank.score,
                UserNickname = res.player_rank == null ? BF_Singleton<BF_DataManager>.Instance.playerData.nickName : res.player_rank.nickname,
                pf_img = res.player_rank == null ? string.Empty : res.player_rank.pf_img
            },
            IsMyRewarded = res.player_reward_received,
            NextRank = res.next_rank,
            RewardIndex = res.player_reward_index,
            NextRenewTime = res.next_renew_time,
            Status = (MasterCupStatus)res.mts_status
        };

        _selectMstCupRankDesc.RankingList.AddRange(items);
    }

    private void UpdateMasterCupRankRewardInfo(List<DorteTor.Service.Param.RankRewardRecord> res)
    {
        _MstCupRankingRewardDesc.Clear();

        // rank_type 1 to 4 pick the matching chart type and anything else becomes None, e.g. 3
        // gives FixedValue_PercentValue and 7 gives None; the three reward lists are copied into
        // arrays.
        var items = res.Select(x => new RankingRewardDesc
        {
            RankingRewardIdx = x.index,
            RankRewardChartType = x.rank_type == 0 ? RankRewardChartType.None :
                                  x.rank_type == 1 ? RankRewardChartType.FixedValue_FixedValue :
                                  x.rank_type == 2 ? RankRewardChartType.PercentValue_PercentValue :
                                  x.rank_type == 3 ? RankRewardChartType.FixedValue_PercentValue :
                                  x.rank_type == 4 ? RankRewardChartType.PercentValue_FixedValue :
                                  RankRewardChartType.None,
            MinValue = x.min_rank,
            MaxValue = x.max_rank,
            RewardIndex = x.reward_index.ToArray(),
            RewardType = x.reward_type.ToArray(),
            RewardCount = x.reward_count.ToArray()
        });

        _MstCupRankingRewardDesc.AddRange(items);
    }
}
