namespace DorteTor.Service.Param
{
	/// <summary>
	/// A master cup of a schedule.
	/// </summary>
	[System.Serializable]
	public class MasterCup
	{
		public int index;
		public int mastercup_id;
		public string name;
		public int mastercup_type;
		public int fish_index;
		public int stage;
		public int min_level;
		public int max_level;
		public bool player_joined;
		public Ranking player_rank;
	}
}
