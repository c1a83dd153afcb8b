namespace DorteTor
{
	public partial class FishTank_Ui
	{
		/// <summary>Published when the fish list must reload.</summary>
		public class RefreshFishListMessage
		{
		}
	}
}
