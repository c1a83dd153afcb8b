namespace DorteTor.Service.Param
{
	/// <summary>
	/// An active daily supply product and its remaining days.
	/// </summary>
	[System.Serializable]
	public class DSProductInfo
	{
		public int daily_supply_idx;
		public int remain_day;
	}
}
