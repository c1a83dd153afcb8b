/*
 * Shop row holding only the fields of TableRecord.
 */
namespace DorteTor.Data
{
    public class tb_Shop : TableRecord
    {
    }
}
