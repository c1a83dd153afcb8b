namespace DorteTor
{
	public partial class FishTank_Ui
	{
		/// <summary>Published after fish were sold.</summary>
		public class SuccessSellMessage
		{
		}
	}
}
