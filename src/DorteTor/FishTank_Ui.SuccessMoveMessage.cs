namespace DorteTor
{
	public partial class FishTank_Ui
	{
		/// <summary>Published after a fish moved to another tank.</summary>
		public class SuccessMoveMessage
		{
		}
	}
}
