/*
 * tb_ItemDrop rate group 0 maps to Confirmation; every other group maps to Random.
 */
namespace DorteTor.ga.pattern
{
	public enum eSupplyBoxRateType
	{
		Random,
		Confirmation
	}
}
