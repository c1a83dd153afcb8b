/*
 * Minlevel to Maxlevel range linked to a story id, an NPC animation name and an NPC face.
 */
namespace DorteTor.Data
{
    public class tb_Partnerlevelupnoti : TableRecord
    {
        public int Minlevel;
        public int Maxlevel;
        public int StoryId;
        public string NpcAni;
        public int NpcFace;
    }
}
