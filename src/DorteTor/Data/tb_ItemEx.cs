namespace DorteTor.Data
{
    public class tb_ItemEx : tb_Item
    {
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;
        public int ReinforceType;
    }
}
