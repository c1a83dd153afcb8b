/*
 * Keeps one MissionDataInfo per mission index, built from table rows on first sight and then
 * updated with server state and progress. Stage, sudden, achievement and daily views filter that
 * one list by type and by stage, repeat group or daily group. The badge count of missions ready
 * for reward goes to the player view model.
 */
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service.Param;

namespace DorteTor.Model
{
    /// <summary>
    /// The player's missions of every type. The list getters also leave their result in
    /// tempMissionDataList, which the scroll cells read by position.
    /// </summary>
    public class MissionData
    {
        /// <summary>
        /// Each list getter assigns a new list here instead of filling this one, so a reference
        /// taken earlier keeps the older result.
        /// </summary>
        public List<MissionDataInfo> tempMissionDataList = new List<MissionDataInfo>();
        public bool isAllClearStageMission;

        /// <summary>
        /// Unique by missionIndex while entries come in through SetMissionDataInfo or
        /// SetMockUpData.
        /// </summary>
        private readonly List<MissionDataInfo> _missions = new List<MissionDataInfo>();

        public void ClearAllMissionDataInfo()
        {
            _missions.Clear();
            tempMissionDataList.Clear();
        }

        public void UpdateMissions(IEnumerable<Mission> _missions)
        {
            // The parameter hides the field of the same name in this method, so the check and the
            // loop use the server list.
            if (_missions == null)
                return;

            foreach (Mission mission in _missions)
                SetMissionDataInfo(mission);
        }

        public void SetMissionDataInfo(Mission _mission)
        {
            SetMissionDataInfo(_mission, 0);
        }

        /// <summary>
        /// Adds or replaces the mission; _stageIndex is where a sudden mission opens (0 otherwise).
        /// </summary>
        public void SetMissionDataInfo(Mission _mission, int _stageIndex)
        {
            if (_mission == null)
                return;

            // The mission type is read only when an entry is created; a later update with another
            // type does not change it.
            MissionDataInfo info = _missions.Find(x => x.missionIndex == _mission.mission_idx);
            if (info == null)
            {
                info = CreateMissionDataInfo(_mission.mission_idx, _mission.type);
                _missions.Add(info);
            }

            // Status and count are overwritten on every call. A stage of 0 keeps the stage from
            // the table row.
            info.missionStatus = ToMissionStatus(_mission.state);
            info.nowCount = _mission.count;
            if (0 < _stageIndex)
                info.stageIndex = _stageIndex;
        }

        /// <summary>
        /// Server states: 1 in progress, 2 done (reward ready), 3 rewarded; anything else unknown.
        /// </summary>
        private static eMissionStatus ToMissionStatus(int _state)
        {
            switch (_state)
            {
                case 1: return eMissionStatus.Progress;
                case 2: return eMissionStatus.Reward;
                case 3: return eMissionStatus.Complete;
                default: return eMissionStatus.DontKnow;
            }
        }

        private static MissionDataInfo CreateMissionDataInfo(int _missionIndex, int _missionType)
        {
            MissionDataInfo info = new MissionDataInfo { missionIndex = _missionIndex, missionType = _missionType };
            // A missing table row or an unlisted type leaves the defaults. Story and Sudden fill
            // stageIndex, Daily fills groupId and Normal fills repeatInfo.
            switch ((eMissionType)_missionType)
            {
                case eMissionType.Story:
                    tb_MissionStage stage = TableData.Instance.GetMissionStage(_missionIndex);
                    if (stage != null)
                    {
                        info.target_count = stage.TargetCount;
                        info.rewardIndex = stage.RewardIndex;
                        info.rewardCount = stage.RewardCount;
                        info.stageIndex = stage.StageIndex;
                        info.missionStageInfoImageId = stage.InfoImageId;
                    }
                    break;
                case eMissionType.Daily:
                    tb_MissionDaily daily = TableData.Instance.GetMissionDaily(_missionIndex);
                    if (daily != null)
                    {
                        info.target_count = daily.TargetCount;
                        info.rewardIndex = daily.RewardIndex;
                        info.rewardCount = daily.RewardCount;
                        info.groupId = daily.GroupId;
                    }
                    break;
                case eMissionType.Normal:
                    tb_MissionAchieve achieve = TableData.Instance.GetMissionAchieve(_missionIndex);
                    if (achieve != null)
                    {
                        info.target_count = achieve.TargetCount;
                        info.rewardIndex = achieve.RewardIndex;
                        info.rewardCount = achieve.RewardCount;
                        info.repeatInfo = achieve.RepeatInfo;
                    }
                    break;
                case eMissionType.Sudden:
                    tb_MissionSudden sudden = TableData.Instance.GetMissionSudden(_missionIndex);
                    if (sudden != null)
                    {
                        info.target_count = sudden.TargetCount;
                        info.rewardIndex = sudden.RewardIndex;
                        info.rewardCount = sudden.RewardCount;
                        info.stageIndex = sudden.StageIndex;
                        info.missionStageInfoImageId = sudden.InfoImageId;
                    }
                    break;
            }

            // Null reward arrays are replaced by empty ones, so callers can loop without a null
            // check.
            if (info.rewardIndex == null)
                info.rewardIndex = new int[0];
            if (info.rewardCount == null)
                info.rewardCount = new int[0];
            return info;
        }

        public void RemoveMissionDataInfo(int _missionIndex)
        {
            // Removes every match; an unknown index changes nothing.
            _missions.RemoveAll(x => x.missionIndex == _missionIndex);
        }

        /// <summary>
        /// The missions a fishing advanced: their progress and state, and the lobby's reward badge.
        /// </summary>
        public void SetNotifyCompleteMissionList(List<Mission> _performMissions)
        {
            if (_performMissions == null)
                return;

            foreach (Mission mission in _performMissions)
            {
                // A mission not already held is ignored, not added.
                MissionDataInfo info = _missions.Find(x => x.missionIndex == mission.mission_idx);
                if (info != null)
                {
                    info.nowCount = mission.count;
                    info.missionStatus = ToMissionStatus(mission.state);
                }
            }

            // The badge counts every Reward mission of all types, e.g. 2 stage and 1 daily give 3.
            GameIoc.PlayerViewModel.SetMissionRewardCount(_missions.Count(x => x.missionStatus == eMissionStatus.Reward));
        }

        /// <summary>
        /// The next achievement of a chain replaces the claimed one; the badge follows what is left.
        /// </summary>
        public void CheckPlatformAchievement(Mission _nextMission)
        {
            // Only the badge is recounted here; the list itself is left unchanged.
            GameIoc.PlayerViewModel.SetMissionRewardCount(_missions.Count(x => x.missionStatus == eMissionStatus.Reward));
        }

        /// <summary>
        /// Offline missions: every stage mission in progress from zero.
        /// </summary>
        public void SetMockUpData()
        {
            ClearAllMissionDataInfo();
            foreach (tb_MissionStage stage in tb_MissionStage.Objects)
            {
                // nowCount keeps its default, and every stage row gets a Story entry in progress.
                MissionDataInfo info = CreateMissionDataInfo(stage.Index, (int)eMissionType.Story);
                info.missionStatus = eMissionStatus.Progress;
                _missions.Add(info);
            }
        }

        public string GetMissionName(string _name, MissionDataInfo _missionDataInfo)
        {
            // The name's {0} takes the target count: "Catch {0} fish" with 5 gives "Catch 5 fish".
            return string.Format(_name, _missionDataInfo.target_count);
        }

        #region 스테이지 / 돌발
        public MissionDataInfo GetMissionDataInfoForNowStage(int _stageIndex)
        {
            List<MissionDataInfo> list = _missions.FindAll(x => x.missionType == (int)eMissionType.Story && x.stageIndex == _stageIndex);
            // This is the first unfinished stage mission in list order, or the last one once all
            // are complete; null if the stage has none.
            return list.Find(x => x.missionStatus != eMissionStatus.Complete) ?? list.LastOrDefault();
        }

        public MissionDataInfo GetMissionDataInfoForSudden(int _stageIndex)
        {
            // Only a sudden mission in progress or waiting for its reward counts; the first match
            // in list order is returned.
            return _missions.Find(x => x.missionType == (int)eMissionType.Sudden && x.stageIndex == _stageIndex
                && (x.missionStatus == eMissionStatus.Progress || x.missionStatus == eMissionStatus.Reward));
        }

        public List<MissionDataInfo> GetMissionDataInfolistForStage(int _stageIndex)
        {
            tempMissionDataList = _missions.FindAll(x => x.missionType == (int)eMissionType.Story && x.stageIndex == _stageIndex);
            return tempMissionDataList;
        }

        public bool IsAllClearStageMission(int _stageIndex)
        {
            List<MissionDataInfo> list = _missions.FindAll(x => x.missionType == (int)eMissionType.Story && x.stageIndex == _stageIndex);
            // TrueForAll is true on an empty list, so a stage with no missions counts as cleared.
            return list.TrueForAll(x => x.missionStatus == eMissionStatus.Complete);
        }
        #endregion

        public bool ExistRewardMission(eMissionType _missionType)
        {
            return _missions.Exists(x => x.missionType == (int)_missionType && x.missionStatus == eMissionStatus.Reward);
        }

        #region 업적
        public List<MissionDataInfo> GetMissionDataInfolistForAchieve(int _repeatInfo)
        {
            tempMissionDataList = _missions.FindAll(x => x.missionType == (int)eMissionType.Normal && x.repeatInfo == _repeatInfo);
            return tempMissionDataList;
        }

        /// <summary>
        /// The number of achievement tabs: the highest repeat group held.
        /// </summary>
        public int GetRepeatInfoCountForAchieve()
        {
            List<MissionDataInfo> list = _missions.FindAll(x => x.missionType == (int)eMissionType.Normal);
            // With repeat groups 1, 1 and 3 this gives 3, even though no group 2 is held.
            return list.Count == 0 ? 0 : list.Max(x => x.repeatInfo);
        }
        #endregion

        #region 일일
        public List<tb_DailyMission_Group> GetMissionDailyGroupList()
        {
            // A new sorted list is built from the table on each call.
            return TableData.Instance.GetDailyMissionGroupRaw().Values.OrderBy(x => x.GroupId).ToList();
        }

        public List<MissionDataInfo> GetMissionDataInfoListFromGroup(int _groupId)
        {
            tempMissionDataList = _missions.FindAll(x => x.missionType == (int)eMissionType.Daily && x.groupId == _groupId);
            return tempMissionDataList;
        }

        /// <summary>
        /// The first daily group with a mission not yet rewarded; the last group once all are.
        /// </summary>
        public tb_DailyMission_Group NowDailyMission_Group_Tb_Data()
        {
            List<tb_DailyMission_Group> groups = GetMissionDailyGroupList();
            foreach (tb_DailyMission_Group group in groups)
            {
                // A group with no held missions never matches, so it is skipped.
                if (_missions.Exists(x => x.missionType == (int)eMissionType.Daily && x.groupId == group.GroupId && x.missionStatus != eMissionStatus.Complete))
                    return group;
            }

            // An empty group table gives null.
            return groups.LastOrDefault();
        }
        #endregion
    }
}
