namespace DorteTor.Service.Param
{
	/// <summary>
	/// A supply box of the player.
	/// </summary>
	[System.Serializable]
	public class SupplyBox
	{
		public int idx;
		public int item_idx;
		public int count;
	}
}
