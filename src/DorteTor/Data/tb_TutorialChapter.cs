/*
 * Step of a tutorial chapter: its step group, story, next-step condition, and the NPC, chat image
 * and tutorial object names and animations it uses.
 */
namespace DorteTor.Data
{
    public class tb_TutorialChapter : TableRecord
    {
        public int TutorialChapterIndex;
        public int StepGroupIndex;
        public int StoryId;
        public int LastStory;
        public int NextStepConditionType;
        public string NpcAni;
        public int NpcFace;
        public int ChatImageId;
        public string ChatImageAni;
        public int TutorialObjectType;
        public string TutorialObjectName;
        public string TutorialObjectAni;
    }
}
