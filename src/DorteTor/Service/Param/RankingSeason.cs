/*
 * Serializable season row; status holds a RankSeasonStateProtocol value stored as int.
 */
namespace DorteTor.Service.Param
{
	/// <summary>
	/// A ranking season.
	/// </summary>
	[System.Serializable]
	public class RankingSeason
	{
		public int idx;
		public int year;
		public int month;
		public int seq;
		public string title;
		public int status;
		public string end_date;
	}
}
