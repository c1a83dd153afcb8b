namespace DorteTor.Service.Param
{
	/// <summary>
	/// The bite the server chose for a cast.
	/// </summary>
	[System.Serializable]
	public class BiteFish
	{
		public int bait_fish_idx;
		public BiteFishInfo bite_fish;
		public int is_predator;
	}
}
