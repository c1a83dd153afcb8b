/*
 * Row tied to a user grade level through UsergradeLv.
 */
namespace DorteTor.Data
{
    public class tb_UserGradeModelMatch : TableRecord
    {
        public int UsergradeLv;
    }
}
