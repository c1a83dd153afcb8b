namespace DorteTor
{
    public partial class AllBuffListViewController
    {
        /// <summary>Published after the partner's cheer buff changed.</summary>
        public class ChangePartnerBuff
        {
        }
    }
}
