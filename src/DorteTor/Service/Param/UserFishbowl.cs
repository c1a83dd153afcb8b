namespace DorteTor.Service.Param
{
	/// <summary>
	/// A partner's fishbowl and its points.
	/// </summary>
	[System.Serializable]
	public class UserFishbowl
	{
		public int fishbowl_id;
		public int partner_idx;
		public int point;
		public int max_point;
	}
}
