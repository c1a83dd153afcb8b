/*
 * Item trade result type; it declares no members at all.
 */
namespace DorteTor
{
	public enum eItemTradeSuccessType
	{
	}
}
