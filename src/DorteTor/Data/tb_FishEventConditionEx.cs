/*
 * The type that TableData stores the fish event condition table under.
 */
namespace DorteTor.Data
{
    public class tb_FishEventConditionEx : tb_FishEventCondition
    {
    }
}
