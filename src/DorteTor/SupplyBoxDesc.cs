using System.Collections.Generic;

namespace DorteTor
{
    /// <summary>
    /// A kind of supply box the player holds: its shop item, how many, and what it may give.
    /// </summary>
    public class SupplyBoxDesc
    {
        public int Idx;
        public int ShopItemIndex;
        public int Count;
        public int Rarity;
        public bool IsNew;
        public List<SupplyBoxPreviewItemDesc> PreviewItemDesc;
    }
}
