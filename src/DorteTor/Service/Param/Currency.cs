namespace DorteTor.Service.Param
{
	/// <summary>
	/// Amounts of the four currencies.
	/// </summary>
	[System.Serializable]
	public class Currency
	{
		public int coin;
		public int coral;
		public int hook;
		public int pearl;
	}
}
