using DorteTor.Data;

namespace DorteTor
{
    /// <summary>
    /// A passive skill of a partner, working once the partner reaches its level.
    /// </summary>
    public class PartnerPassiveSkillDesc
    {
        public tb_PartnerSkillPassiveEx Item;
        public bool Unlocked;
    }
}
