namespace BaseFrame
{
    /// <summary>
    /// One step of a mission story: who talks on which side, with which face and animation, the
    /// extra image, the sound and how long the step waits when played automatically.
    /// </summary>
    public class MissionStoryData
    {
        public int StoryId;
        public int ActivePosition;
        public int LeftNpcId;
        public int LeftNpcFace;
        public string LeftNpcAni;
        public int RightNpcId;
        public int RightNpcFace;
        public string RightNpcAni;
        public int ExtraImageId;
        public int ChatImageId;
        public string ChatImageAni;
        public float AutoProgressWaitTime;
        public string SoundName;
        public float SoundWaitTime;
    }
}
