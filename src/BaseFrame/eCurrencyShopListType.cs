namespace BaseFrame
{
	// The currency shop's tabs in order (coral, then coins and hooks): the hooks stand on the second.
	public enum eCurrencyShopListType
	{
		Hook = 1
	}
}
