using UniRx;

namespace DorteTor
{
    /// <summary>
    /// A partner item in the bag. GiftAmount is how many of it the gift popup is about to give;
    /// Exp is the affection one gives.
    /// </summary>
    public class PartnerItemSlotDesc : PartnerItemPair
    {
        public int Exp;
        public bool IsNew;
        public readonly IntReactiveProperty GiftAmount = new IntReactiveProperty(0);
    }
}
