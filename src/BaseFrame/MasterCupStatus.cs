namespace BaseFrame
{
    /// <summary>
    /// A master cup schedule's state as the server sends it.
    /// </summary>
    public enum MasterCupStatus
    {
        PREPARING,
        IN_PROGRESS,
        WAITING_RESULT,
        IN_SETTLEMENT,
        END
    }
}
