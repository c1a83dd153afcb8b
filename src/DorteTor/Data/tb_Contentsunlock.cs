namespace DorteTor.Data
{
    /// <summary>
    /// A content opens when the condition (type 1: player level) reaches the count.
    /// </summary>
    public class tb_Contentsunlock : TableRecord
    {
        public int ContentsCode;
        public int ContentsUnlockCondType;
        public int ContentsUnlockCondCount;
    }
}
