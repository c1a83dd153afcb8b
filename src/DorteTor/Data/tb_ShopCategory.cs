namespace DorteTor.Data
{
    /// <summary>
    /// A main tab of the shop; Index is its ShopType.
    /// </summary>
    public class tb_ShopCategory : TableRecord
    {
    }
}
