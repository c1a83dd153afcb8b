namespace DorteTor
{
	// Inventory_Ui tab index: tab + 1 is the item type of the gear tabs.
	public enum eInventoryListType
	{
		Rod,
		Line,
		Reel,
		Lure,
		Capsule,
		Stack
	}
}
