namespace DorteTor.Service.Param
{
	/// <summary>
	/// An aquarium of the player's fish tank.
	/// </summary>
	[System.Serializable]
	public class Aquarium
	{
		public int aquarium_idx;
		public bool is_represent;
		public int slot_count;
		public int slot_extend_count;
	}
}
