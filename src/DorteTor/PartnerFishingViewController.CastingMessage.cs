namespace DorteTor
{
  public partial class PartnerFishingViewController
  {
    /// <summary>Published after a partner cast.</summary>
    public class CastingMessage
    {
    }
  }
}
