namespace DorteTor
{
	public partial class Popup_FishTankChange
	{
		/// <summary>Published on MessageBroker.Default after a tank or a slot was bought.</summary>
		public class ChangedMessage
		{
		}
	}
}
