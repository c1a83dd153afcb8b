/*
 * Item trade tabs; Max is 2, the count of tabs before it.
 */
namespace DorteTor
{
	public enum eItemTradeTabType
	{
		Rod,
		PartnerItem,
		Max
	}
}
