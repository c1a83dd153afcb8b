namespace DorteTor.Service.Param
{
	/// <summary>
	/// The status of a RankingSeason.
	/// </summary>
	public enum RankSeasonStateProtocol
	{
		NotStarted = 0,
		InSeason = 1,
		BeingSettled = 2,
		End = 3,
	}
}
