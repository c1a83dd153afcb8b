/*
 * The row type the fish table is stored as, adding ability, level, length and event fields.
 */
namespace DorteTor.Data
{
    public class tb_FishEx : tb_Fish
    {
        /// <summary>
        /// Indexed by BF_Enum.eFishAbilityType.
        /// </summary>
        public float[] Ability;
        public float FishLevel;
        public float MinLength;
        public int GroupEventType;
        public int ResurrectionCount;
    }
}
