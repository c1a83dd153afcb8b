/*
 * Damage increase rate tied to a stack count.
 */
namespace DorteTor.Data
{
    public class tb_StackBoostInfo : TableRecord
    {
        public int StackCount;
        public float DamageIncRate;
    }
}
