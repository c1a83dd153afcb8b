namespace DorteTor.Service.Param
{
	/// <summary>
	/// A fish kept in the fish tank.
	/// </summary>
	[System.Serializable]
	public class Fish
	{
		public int idx;
		public int fish_idx;
		public float fish_length;
		public int aquarium_idx;
		public bool is_lock;
		public int coin;
		public int max_growth_coin;
		public string get_date;
		public string max_growth_date;
	}
}
