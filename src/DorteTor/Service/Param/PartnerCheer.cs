namespace DorteTor.Service.Param
{
	/// <summary>
	/// A cheer a partner holds.
	/// </summary>
	[System.Serializable]
	public class PartnerCheer
	{
		public int partner_idx;
		public int cheer_id;
		public int cheer_lv;
		public bool selected;
	}
}
