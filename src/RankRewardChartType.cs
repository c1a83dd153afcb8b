/// <summary>
/// How a ranking reward row reads its rank bounds: fixed ranks or top percentages, for its lower
/// and upper bound.
/// </summary>
public enum RankRewardChartType
{
    None,
    FixedValue_FixedValue,
    PercentValue_PercentValue,
    FixedValue_PercentValue,
    PercentValue_FixedValue
}
