/*
 * Plain data holders for partner fishing: one describes a stage with its hook cost, hook multiple
 * and notice flag, the other ties a stage index to biting info and a fight state.
 */
using DorteTor.Data;
using UniRx;
using UnityEngine;

namespace DorteTor
{
    public class PartnerFishingStageDesc
    {
        public tb_Stage Stage;
        public int CostHook;
        public BoolReactiveProperty Notice = new BoolReactiveProperty(false);
        public int HookMaxMultiple;

        public PartnerFishingStageDesc()
        {

        }
    }


    public class PartnerFishingFightingDesc
    {
        public int StageIndex;
        public Service.Param.PartnerBitingInfo BitingInfo;
        public PartnerFishingFightingState State;

        public PartnerFishingFightingDesc()
        {

        }
    }
}
