namespace BaseFrame
{
	// Item indexes, as BF_Enum.eConsumeItem.
	public enum eConsumeItemIndex
	{
		Hook = 6001,
		Coin = 6101,
		Fueltank = 6201,
		Pearl = 6301,
		PlayerExp = 6601
	}
}
