namespace BaseFrame
{
	public partial class FF_InGame_Ui
	{
		/// <summary>Sent after an equipped item changed in game: the gear panel refreshes.</summary>
		public class SelectItemMessage
		{
		}
	}
}
