/*
 * None 0, Item 1, StackItem 2, and Max 3 after the last kind.
 */
namespace BaseFrame
{
	public enum eItemReinforceNeedItemType
	{
		None,
		Item,
		StackItem,
		Max
	}
}
