namespace DorteTor.Service.Param
{
	/// <summary>
	/// The retries of a stage.
	/// </summary>
	[System.Serializable]
	public class RetryInfo
	{
		public int count;
		public int remain_hp;
	}
}
