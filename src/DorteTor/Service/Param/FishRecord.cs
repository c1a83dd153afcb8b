namespace DorteTor.Service.Param
{
	/// <summary>
	/// A record holder of a fish.
	/// </summary>
	[System.Serializable]
	public class FishRecord
	{
		public string nickname;
		public string lang;
		public string pf_img;
		public float fish_length;
	}
}
