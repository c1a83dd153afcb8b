namespace DorteTor.Service.Param
{
	/// <summary>
	/// The player's tutorial progress.
	/// </summary>
	[System.Serializable]
	public class Tutorial
	{
		public int current_step;
	}
}
