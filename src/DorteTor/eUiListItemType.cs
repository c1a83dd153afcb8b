/*
 * Declares a single constant: EQUIP_LIST_MAX, with the value 8.
 */
namespace DorteTor
{
	public enum eUiListItemType
	{
		EQUIP_LIST_MAX = 8
	}
}
