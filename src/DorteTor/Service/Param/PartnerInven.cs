namespace DorteTor.Service.Param
{
	/// <summary>
	/// An item of the partners' bag.
	/// </summary>
	[System.Serializable]
	public class PartnerInven
	{
		public int idx;
		public int item_idx;
		public int item_type;
		public int count;
	}
}
