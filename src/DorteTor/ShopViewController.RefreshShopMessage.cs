namespace DorteTor
{
    public partial class ShopViewController
    {
        /// <summary>Sent after a purchase: the shop reloads its lists.</summary>
        public class RefreshShopMessage
        {
        }
    }
}
