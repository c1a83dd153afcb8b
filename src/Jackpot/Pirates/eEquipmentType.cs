namespace Jackpot.Pirates
{
	// Compared with tb_Item.ItemType (the same number as BF_Enum.eItemType.Rod).
	public enum eEquipmentType
	{
		Rod = 1
	}
}
