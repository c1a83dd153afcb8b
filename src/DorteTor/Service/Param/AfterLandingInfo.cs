namespace DorteTor.Service.Param
{
	/// <summary>
	/// The coins and partner experience a landing gave.
	/// </summary>
	[System.Serializable]
	public class AfterLandingInfo
	{
		public int coin;
		public int max_growth_coin;
		public int present_partner_exp;
	}
}
