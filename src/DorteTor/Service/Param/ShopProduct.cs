namespace DorteTor.Service.Param
{
	/// <summary>
	/// A shop product and how often the player bought it.
	/// </summary>
	[System.Serializable]
	public class ShopProduct
	{
		public int product_idx;
		public int buy_cnt;
	}
}
