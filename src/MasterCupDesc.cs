/*
 * Plain data holders for a master cup, a schedule entry wrapping one cup, and a selected cup's
 * ranking view, all filled by MasterCupViewModel from service responses.
 */
using System.Collections.Generic;
using BaseFrame;

public class MasterCupDecs
{
    public int MasterCupIndex;
    public BF_Enum.eMasterCupType MasterCupType;
    public int MasterCupId;
    public string MasterCupName;
    public int FishIndex;
    public int StageIndex;
    /// <summary>
    /// Filled from the schedule response's player_joined flag.
    /// </summary>
    public bool IsPlayerJoined;
    public RankingInfoDesc MyRankingInfo;
    public int MinLevel;
    public int MaxLevel;

    public MasterCupDecs()
    {
    }
}

public class MasterCupScheduleDesc
{
    public int Idx;
    public int Seq;
    public MasterCupStatus Status;
    public string BeginDate;
    public string EndDate;
    public BF_Enum.eMasterCupType MasterCupType;
    public int MasterCupId;
    /// <summary>
    /// Nested cup details; the view model fills its type from the same response field as the outer
    /// MasterCupType.
    /// </summary>
    public MasterCupDecs MasterCups;

    public MasterCupScheduleDesc()
    {
    }
}

public class SelectMasterCupRankingInfoDesc
{
    public List<RankingInfoDesc> RankingList;
    public RankingInfoDesc MyRankingInfo;
    public bool IsMyRewarded;
    public int NextRank;
    public int RewardIndex;
    /// <summary>
    /// Kept as the server string; nothing here parses it.
    /// </summary>
    public string NextRenewTime;
    public MasterCupStatus Status;

    public SelectMasterCupRankingInfoDesc()
    {
    }
}
