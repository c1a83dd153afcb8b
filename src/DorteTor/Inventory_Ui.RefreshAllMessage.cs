namespace DorteTor
{
    public partial class Inventory_Ui
    {
        /// <summary>Sent after the inventory changed: the screen reloads its lists.</summary>
        public class RefreshAllMessage
        {
        }
    }
}
