namespace BaseFrame
{
	public enum eCurrencyShopListType
	{
		Hook
	}
}
