namespace DorteTor.Service.Param
{
	/// <summary>
	/// A contents tutorial and whether it was seen.
	/// </summary>
	[System.Serializable]
	public class ContentsTutorialType
	{
		public int contents_type;
		public int contents_state;
	}
}
