namespace DorteTor.Service.Param
{
	/// <summary>
	/// A reward of a partner's fishing.
	/// </summary>
	[System.Serializable]
	public class RewardItem
	{
		public int index;
		public int count;
	}
}
