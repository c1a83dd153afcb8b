using System.Collections.Generic;

namespace DorteTor.Data
{
    /// <summary>
    /// Where an item's "go to" button leads (BF_Enum.eConnetContentsType).
    /// </summary>
    public class tb_ContentsConnect : TableRecord
    {
        public int ItemIndex;
        public int ConnectContentsType;
        public int StageConnect;
        public int ShopConnect;
        public int TapConnect;

        public static IEnumerable<tb_ContentsConnect> Objects => TableData.Instance.Table<tb_ContentsConnect>().Values;
    }
}
