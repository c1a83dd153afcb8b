namespace DorteTor
{
  public partial class PartnerFishingViewController
  {
    /// <summary>Published when the partner fishing list must refresh.</summary>
    public class RefreshMessage
    {
    }
  }
}
