namespace DorteTor.Data
{
    public class tb_MissionGroup : TableRecord
    {
        /// <summary>
        /// For a mission that drops a mission item: the item's index.
        /// </summary>
        public int Attr1Value;
    }
}
