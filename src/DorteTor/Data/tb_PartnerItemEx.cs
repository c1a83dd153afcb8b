/*
 * Extended partner item: ItemStack, the experience it gives, an ability array, and a description
 * read from the Partner category by Index.
 */
using BaseFrame;

namespace DorteTor.Data
{
    public class tb_PartnerItemEx : tb_PartnerItem
    {
        public int ItemStack;
        public int GetExp;
        /// <summary>
        /// Indexed by BF_Enum.eAbilityType.
        /// </summary>
        public float[] Ability;

        public string GetDesc()
        {
            return TableExtension.Text("tb_PartnerItem", "desc", Index, eTextCategory.Partner);
        }
    }
}
