namespace DorteTor.Service
{
    /// <summary>
    /// A ranking season's state as the ranking screens show it.
    /// </summary>
    public enum RankSeasonState
    {
        NotStated,
        Ing,
        BeingSettled,
        End
    }
}
