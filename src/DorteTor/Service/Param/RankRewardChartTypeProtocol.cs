namespace DorteTor.Service.Param
{
	/// <summary>
	/// The rank_type of a RankRewardRecord: whether its bounds are ranks or percentages.
	/// </summary>
	public enum RankRewardChartTypeProtocol
	{
		None = 0,
		FixedValue_FixedValue = 1,
		PercentValue_PercentValue = 2,
		FixedValue_PercentValue = 3,
		PercentValue_FixedValue = 4,
	}
}
