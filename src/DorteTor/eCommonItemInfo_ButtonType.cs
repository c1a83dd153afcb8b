namespace DorteTor
{
	// Index of CommonItemInfo_Buttons' button sets.
	public enum eCommonItemInfo_ButtonType
	{
		Normal,
		Inventory,
		Shop,
		InGame,
		ItemTradeEquippedItem,
		GradeShop,
		None = Normal
	}
}
