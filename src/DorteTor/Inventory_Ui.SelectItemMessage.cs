namespace DorteTor
{
    public partial class Inventory_Ui
    {
        /// <summary>Sent after the selected item changed: the screen reopens its info popup.</summary>
        public class SelectItemMessage
        {
        }
    }
}
