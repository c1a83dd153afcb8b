using System.Collections.Generic;

namespace DorteTor.Service.Param
{
	/// <summary>
	/// A reward tier of a ranking chart.
	/// </summary>
	[System.Serializable]
	public class RankRewardRecord
	{
		public int index;
		public int rank_type;
		public int min_rank;
		public int max_rank;
		public List<int> reward_type;
		public List<int> reward_index;
		public List<int> reward_count;
	}
}
