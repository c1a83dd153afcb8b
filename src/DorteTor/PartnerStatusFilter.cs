namespace DorteTor
{
    /// <summary>
    /// Whose abilities the partner status list sums.
    /// </summary>
    public enum PartnerStatusFilter
    {
        SelectedPartner,
        AllPartner
    }
}
