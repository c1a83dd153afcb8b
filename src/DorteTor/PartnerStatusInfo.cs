using BaseFrame;

namespace DorteTor
{
    /// <summary>
    /// A row of the partner status list: the partner's own value and the bonus on top of it.
    /// </summary>
    public class PartnerStatusInfo
    {
        public string Name;
        public BF_Enum.eAbilityType Type;
        public float Value;
        public float ExtraValue;
    }
}
