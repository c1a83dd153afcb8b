/*
 * One gift as the server sends it, with item, sender, title code and dates.
 */
namespace DorteTor.Service.Param
{
	/// <summary>
	/// A mail of the player.
	/// </summary>
	[System.Serializable]
	public class Gift
	{
		public int idx;
		public int gb_type;
		public int sender_idx;
		public int item_idx;
		public int item_type;
		public int item_count;
		public string sender_name;
		public int title_code;
		/// <summary>
		/// Both dates stay strings; nothing here parses them.
		/// </summary>
		public string send_date;
		public string expire_date;
	}
}
