using DorteTor.Data;
using UniRx;

namespace DorteTor
{
    /// <summary>
    /// A partner's fishbowl; Item is its table row, whose DropTypeMatch names its rewards. Presented
    /// fish fill Point; PointNormalize counts the full bowls (the rewards ready), 2.7 meaning two.
    /// </summary>
    public class PartnerFishBowlDesc
    {
        public int FishBowlId;
        public tb_PartnerFishBowl Item;
        public int PartnerIndex;
        public int Point;
        public int MaxPoint;
        public readonly ReactiveProperty<float> PointNormalize = new ReactiveProperty<float>(0f);
        public readonly BoolReactiveProperty Selected = new BoolReactiveProperty(false);
    }
}
