/*
 * Intro scene row: story, maker, background and NPC animations, NPC face and a story text delay.
 */
namespace DorteTor.Data
{
    public class tb_TutorialIntro : TableRecord
    {
        public int StoryId;
        public int MakerId;
        public string BgAni;
        public string NpcAni;
        public int NpcFace;
        public float DelayStoryText;
    }
}
