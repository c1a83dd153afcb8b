/*
 * CheckStageMissionStory takes the mission of the player's current stage and picks a start type
 * from its status. It pushes the story popup when the story table has steps for that mission and
 * type, and otherwise opens the info popup at once. When a story is pushed, the info popup is left
 * to a later OpenPopupInfo call, which uses the stored mission and callback. The story table is
 * read once from Resources and then cached.
 */
using System;
using System.Collections.Generic;
using DorteTor;
using Newtonsoft.Json;
using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// Shows the stage missions (story and sudden): the story of a mission (Resources
    /// "Data/MissionStageStory": mission index → start type → steps) and then its info popup. The
    /// mission last shown is the "now" mission the offline flow updates.
    /// </summary>
    public class MissionStageStoryManager : BF_Singleton_MonoBehaviour<MissionStageStoryManager>
    {
        /// <summary>
        /// Still set after the popup opens, so SetNowStageMissionStatusForOffLine and a later
        /// OpenPopupInfo still reach this mission.
        /// </summary>
        private MissionDataInfo _nowMissionDataInfo;
        /// <summary>
        /// Held from CheckStageMissionStory until OpenPopupInfo passes it on. OpenMissionStageInfo
        /// leaves it unchanged, so a pending callback goes with that popup.
        /// </summary>
        private Action _didOk;
        /// <summary>
        /// Null until the first GetStory, then the whole parsed table for the life of this object.
        /// </summary>
        private Dictionary<int, Dictionary<eStageMissionStoryStartType, List<MissionStoryData>>> _stories;

        /// <summary>
        /// A stage mission not yet seen shows its start story, one that reached its target its
        /// reward story, then its info popup; didOk runs when that popup closes. Otherwise didOk
        /// runs at once.
        /// </summary>
        public void CheckStageMissionStory(Action didOk)
        {
            _didOk = didOk;

            int stageIndex = BF_Singleton<BF_DataManager>.Instance.playerData.GetTbStage().Index;
            MissionDataInfo missionDataInfo = BF_Singleton<BF_DataManager>.Instance.missionData.GetMissionDataInfoForNowStage(stageIndex);
            // Only DontKnow and Reward go on; any other status, or no mission for the stage, skips
            // both story and popup.
            if (missionDataInfo == null || (missionDataInfo.missionStatus != eMissionStatus.DontKnow && missionDataInfo.missionStatus != eMissionStatus.Reward))
            {
                // Cleared before didOk runs, so a later OpenPopupInfo cannot hand the same
                // callback on again.
                _didOk = null;
                didOk.CallSafe();
                return;
            }

            _nowMissionDataInfo = missionDataInfo;
            eStageMissionStoryStartType startType = missionDataInfo.missionStatus == eMissionStatus.Reward ? eStageMissionStoryStartType.Reward : eStageMissionStoryStartType.Wait;
            // When a story was pushed, the info popup waits for a later OpenPopupInfo call.
            if (PushStory(missionDataInfo, startType, false) == false)
                OpenPopupInfo();
        }

        public void OpenMissionStageInfo(MissionDataInfo missionDataInfo)
        {
            _nowMissionDataInfo = missionDataInfo;
            OpenPopupInfo();
        }

        public void OpenPopupInfo()
        {
            // With no mission set, nothing opens and _didOk stays pending.
            if (_nowMissionDataInfo == null)
                return;

            Parameters param = FlowNavigationHelper.SpawnParam();
            param["mission_data"] = _nowMissionDataInfo;
            param["did_ok"] = _didOk;
            // The callback goes to one popup only; a second OpenPopupInfo passes null as did_ok.
            _didOk = null;
            FlowNavigationHelper.PushSystem<Popup_MissionStageInfo>("Popup_MissionStageInfo", param);
        }

        public void ReplayMissionStageStory(MissionDataInfo missionDataInfo, eStageMissionStoryStartType startType)
        {
            // An empty story opens nothing, and the now mission and pending callback are left
            // untouched.
            PushStory(missionDataInfo, startType, true);
        }

        public void SetNowStageMissionStatusForOffLine(eMissionStatus status)
        {
            // Changes the stored instance in place, so any list holding that same object sees the
            // new status.
            if (_nowMissionDataInfo != null)
                _nowMissionDataInfo.missionStatus = status;
        }

        private bool PushStory(MissionDataInfo missionDataInfo, eStageMissionStoryStartType startType, bool isReplay)
        {
            List<MissionStoryData> story = GetStory(missionDataInfo.missionIndex, startType);
            // Empty when the table has no entry for this mission index or start type.
            if (story.Count == 0)
                return false;

            Parameters param = FlowNavigationHelper.SpawnParam();
            param["index"] = missionDataInfo.stageIndex;
            param["list"] = story;
            param["replay"] = isReplay;
            param["stage_mission"] = true;
            FlowNavigationHelper.PushSystem<Popup_MissionStageStory>("Popup_MissionStageStory", param);
            return true;
        }

        private List<MissionStoryData> GetStory(int missionIndex, eStageMissionStoryStartType startType)
        {
            if (_stories == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Data/MissionStageStory");
                // Newtonsoft parses the JSON keys into the int indices and enum start types. A
                // missing asset leaves an empty table that is never reloaded, so every lookup then
                // returns an empty story.
                _stories = asset != null
                    ? JsonConvert.DeserializeObject<Dictionary<int, Dictionary<eStageMissionStoryStartType, List<MissionStoryData>>>>(asset.text)
                    : new Dictionary<int, Dictionary<eStageMissionStoryStartType, List<MissionStoryData>>>();
            }

            Dictionary<eStageMissionStoryStartType, List<MissionStoryData>> byType;
            List<MissionStoryData> story;
            if (_stories.TryGetValue(missionIndex, out byType) && byType.TryGetValue(startType, out story))
                return story;
            // A miss gets a new empty list; a hit returns the cached list itself, so changes to it
            // stay in the table.
            return new List<MissionStoryData>();
        }
    }
}
