namespace DorteTor.Service.Param
{
	/// <summary>
	/// A mission of the player and its progress.
	/// </summary>
	[System.Serializable]
	public class Mission
	{
		public int mission_idx;
		public int type;
		public int group_idx;
		public int state;
		public int count;
	}
}
