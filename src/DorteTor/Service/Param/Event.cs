namespace DorteTor.Service.Param
{
	/// <summary>
	/// An event running in the shop.
	/// </summary>
	[System.Serializable]
	public class Event
	{
		public string event_id;
		public string event_end_date;
	}
}
