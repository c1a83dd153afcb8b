namespace DorteTor.Service.Param
{
	/// <summary>
	/// A product of the player's grade shop list.
	/// </summary>
	[System.Serializable]
	public class UserGradeItem
	{
		public int grade_shop_idx;
		public int gs_purchase_key;
		public bool is_soldout;
	}
}
