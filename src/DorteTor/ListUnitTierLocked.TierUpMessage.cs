namespace DorteTor
{
	public partial class ListUnitTierLocked
	{
		/// <summary>Published after a tier was unlocked: every lock overlay refreshes.</summary>
		public class TierUpMessage
		{
		}
	}
}
