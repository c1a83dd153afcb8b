namespace BaseFrame
{
    /// <summary>
    /// A mission the player has, with its progress from the server and its target and rewards from
    /// the mission table of its type.
    /// </summary>
    public class MissionDataInfo
    {
        public int missionIndex;
        public int missionType;
        public eMissionStatus missionStatus;
        public int nowCount;
        public int target_count;
        public int[] rewardIndex;
        public int[] rewardCount;
        public int missionStageInfoImageId;
        public int stageIndex;
        public int groupId;
        public int repeatInfo;
    }
}
