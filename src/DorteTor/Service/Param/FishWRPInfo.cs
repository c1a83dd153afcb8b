namespace DorteTor.Service.Param
{
	/// <summary>
	/// A fish's world record and the player's own best length.
	/// </summary>
	[System.Serializable]
	public class FishWRPInfo
	{
		public int fish_idx;
		public float player_max_length;
		public FishRecord world_record;
	}
}
