namespace DorteTor.Service.Param
{
	/// <summary>
	/// An item of the player.
	/// </summary>
	[System.Serializable]
	public class Item
	{
		public int idx;
		public int item_idx;
		public int item_type;
		public int count;
		public int reinforce;
		public int durability;
		public bool is_equip;
	}
}
