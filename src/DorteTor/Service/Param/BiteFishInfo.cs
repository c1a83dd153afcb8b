namespace DorteTor.Service.Param
{
	/// <summary>
	/// The fish that bites and what landing it gives.
	/// </summary>
	[System.Serializable]
	public class BiteFishInfo
	{
		public int fish_idx;
		public float fish_length;
		public int exp;
		public int coin;
	}
}
