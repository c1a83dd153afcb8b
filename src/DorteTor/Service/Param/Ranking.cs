namespace DorteTor.Service.Param
{
	/// <summary>
	/// A row of a ranking.
	/// </summary>
	[System.Serializable]
	public class Ranking
	{
		public int rank;
		public int score;
		public string nickname;
		public string lang;
		public int level;
		public int grade;
		public string pf_img;
	}
}
